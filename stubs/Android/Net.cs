// Stand-in for Xamarin.Android's Xamarin.Android.Net.AndroidClientHandler: the phone's network; Google's maps.googleapis.com goes to the stand-in backend (PRINEZA_API_URL, else http://localhost:5080).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var uri = request.RequestUri;
            if (uri != null && uri.IsAbsoluteUri && string.Equals(uri.Host, "maps.googleapis.com", StringComparison.OrdinalIgnoreCase))
            {
                var root = Environment.GetEnvironmentVariable("PRINEZA_API_URL");
                if (string.IsNullOrWhiteSpace(root)) root = "http://localhost:5080";
                request.RequestUri = new Uri(root.TrimEnd('/') + uri.PathAndQuery);
            }
            var ui = UiThread.Main;
            // Unlike Xamarin's handler, each request here also raises the looper's HttpInFlight
            // count and refreshes its activity time, both undone in the finally block.
            if (ui != null) { Interlocked.Increment(ref ui.HttpInFlight); ui.Touch(); }
            try
            {
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                AppHost.Logcat("http", $"{request.Method} {request.RequestUri} -> {(int)response.StatusCode}");
                return response;
            }
            catch (Exception e)
            {
                AppHost.Logcat("http", $"{request.Method} {request.RequestUri} failed: {e.Message}");
                throw;
            }
            finally
            {
                if (ui != null) { Interlocked.Decrement(ref ui.HttpInFlight); ui.Touch(); }
            }
        }
    }
}
