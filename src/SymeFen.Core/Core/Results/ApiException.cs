using System;

namespace SymeFen.Core
{
    /// <summary>
    /// The error body of the API (ASP.NET Web API's HttpError)
    /// </summary>
    public class ApiError
    {
        public string Message { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
    }

    public class ApiException : Exception
    {
        public ApiException(ApiError apiError) : base(apiError.Message)
        {
            ApiError = apiError;
        }

        public ApiError ApiError { get; }
    }
}
