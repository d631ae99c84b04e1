using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;

namespace PrineZa.Core.ViewModels
{
    /// <summary>
    /// Base of the pages that send a request about the account before sign-in (forgot password, forgot user name)
    /// </summary>
    public abstract class AccountRequestViewModelBase : ViewModelBase
    {
        protected AccountRequestViewModelBase(AnalyticsService analytics)
            : base(analytics)
        {
        }

        public string EmailAddress { get; set; }

        public string SuccessMessage => GetResourceString("lblSuccess");

        /// <summary>
        /// The server's reason when the request failed
        /// </summary>
        public string NotSuccessMessage { get; private set; }

        protected async Task<bool> SendRequest(Func<LoginService, Task<EntityResultArgs<string>>> request)
        {
            IsLoading = true;
            LoadingText = GetResourceString("lblSending");
            try
            {
                var result = await request(SimpleIoc.Default.GetInstance<LoginService>());
                NotSuccessMessage = (result.Error as ApiException)?.ApiError.Message;
                return result.Error == null;
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
