/*
 * Loads and saves the signed-in customer's profile through the Telvolia API and caches the latest
 * profile and move summary. Both public calls store the profile first and then fetch the move
 * summary, returning the profile only once that second call succeeds; an error from either call is
 * returned instead. Each request is timed through the analytics hooks, and the end event is sent
 * from a finally block so it also fires on error returns.
 */
using Newtonsoft.Json;
using PrineZa.Core.Models;
using SymeFen.Core;
using System.Threading.Tasks;

namespace PrineZa.Core.Services.Api
{
    public class CustomerProfileService : TelvoliaApiServiceBase
    {
        const string URL_CUSTOMER_PROFILE = "api/CustomerProfile";
        const string URL_MOVE_SUMMARY = "api/CustomerProfile/MoveSummary";

        /// <summary>
        /// The profile last loaded or saved; null before sign-in
        /// </summary>
        public CustomerProfile LastCustomerProfile { get; private set; }

        public MoveSummary LastMoveSummary { get; private set; }

        /// <summary>
        /// Loads the signed-in customer's profile and move summary
        /// </summary>
        public async Task<EntityResultArgs<CustomerProfile>> GetCustomerProfile()
        {
            string url = URL_CUSTOMER_PROFILE;
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultArgs<CustomerProfile>(result.Error);
                }
                // Stored before the summary is loaded because LoadMoveSummary returns this cached
                // profile; it stays updated even if the summary call then fails.
                LastCustomerProfile = JsonConvert.DeserializeObject<CustomerProfile>(result.Result);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
            return await LoadMoveSummary();
        }

        public async Task<EntityResultArgs<CustomerProfile>> UpdateCustomerProfile(CustomerProfile profile)
        {
            string url = URL_CUSTOMER_PROFILE;
            var id = TrackAnalyticsApiStart(url, "PUT");
            // JsonIgnore members such as ValidateSsn and ShouldValidateSsn are left out of the
            // body, and the server's reply, not the argument, becomes the cached profile.
            var result = await ApiClient.Put(url, JsonConvert.SerializeObject(profile));
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "PUT");
                    return new EntityResultArgs<CustomerProfile>(result.Error);
                }
                LastCustomerProfile = JsonConvert.DeserializeObject<CustomerProfile>(result.Result);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "PUT", result.Result);
            }
            return await LoadMoveSummary();
        }

        async Task<EntityResultArgs<CustomerProfile>> LoadMoveSummary()
        {
            string url = URL_MOVE_SUMMARY;
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultArgs<CustomerProfile>(result.Error);
                }
                LastMoveSummary = JsonConvert.DeserializeObject<MoveSummary>(result.Result);
                // The summary is kept only in LastMoveSummary; the result carries the profile the
                // caller cached just before.
                return new EntityResultArgs<CustomerProfile>(LastCustomerProfile);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }
    }
}
