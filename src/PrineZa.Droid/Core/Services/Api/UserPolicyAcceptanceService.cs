/*
 * Reads and records which policies a user has accepted. GetNotAcceptedPolicies and GetAll fetch
 * the user's acceptance records and then call MergeUserPoliciesWithPublishedPolicies. That method
 * makes a second request for the published policies and copies each policy's ApplicableFor onto
 * the matching record. AcceptPolicies posts a batch of records, and AcceptPolicy sends a batch of
 * one. Every request logs an analytics start, logs errors, and closes its record in a finally
 * block.
 */
using PrineZa.Core.Models;
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using SymeFen.Core;
using GalaSoft.MvvmLight.Ioc;

namespace PrineZa.Core.Services.Api
{
    public class UserPolicyAcceptanceService : TelvoliaApiServiceBase
    {
        /// <summary>
        /// Every acceptance URL is built in two steps: a suffix is formatted first and then dropped
        /// into this base, so userId 42 gives api/UserPolicyAcceptance/NotAccepted?userId=42.
        /// </summary>
        const string BASE_URL_FORMAT = "api/UserPolicyAcceptance/{0}";
        const string URL_NOT_ACCEPTED = "NotAccepted?userId={0}";
        /// <summary>
        /// With no path segment before the query, userId 42 yields
        /// api/UserPolicyAcceptance/?userId=42.
        /// </summary>
        const string URL_ALL = "?userId={0}";
        const string URL_ACCEPT = "Accept";
        const string URL_POLICIES = "api/policies/published";

        public async Task<EntityResultsArgs<UserPolicyAcceptance>> GetNotAcceptedPolicies(int userId)
        {
            var urlBase = string.Format(URL_NOT_ACCEPTED, userId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<UserPolicyAcceptance>(result.Error);

                }

                var deserializedResult = JsonConvert.DeserializeObject<List<UserPolicyAcceptance>>(result.Result);
                // The merge runs inside the try, so its nested published-policies request starts
                // and ends its own analytics record before this call's end record is written.
                await MergeUserPoliciesWithPublishedPolicies(deserializedResult);
                return new EntityResultsArgs<UserPolicyAcceptance>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        public async Task<EntityResultsArgs<UserPolicyAcceptance>> GetAll(int userId)
        {
            var urlBase = string.Format(URL_ALL, userId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<UserPolicyAcceptance>(result.Error);

                }

                var deserializedResult = JsonConvert.DeserializeObject<List<UserPolicyAcceptance>>(result.Result);
                await MergeUserPoliciesWithPublishedPolicies(deserializedResult);
                return new EntityResultsArgs<UserPolicyAcceptance>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }
        
        public async Task<EntityResultArgs<bool>> AcceptPolicies(List<UserPolicyAcceptance> items)
        {
            string url = string.Format(BASE_URL_FORMAT, URL_ACCEPT);
            var id = TrackAnalyticsApiStart(url, "POST");
            var body = JsonConvert.SerializeObject(items);
            var result = await ApiClient.Post(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "POST");
                    return new EntityResultArgs<bool>(result.Error);
                }
                // Success carries only true; the response body is not read.
                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "POST", result.Result);
            }
        }

        public async Task<EntityResultArgs<bool>> AcceptPolicy(UserPolicyAcceptance item)
        {
            // Wraps the single record in a list so it goes through the same batch endpoint and
            // analytics tracking as AcceptPolicies.
            var items = new List<UserPolicyAcceptance>();
            items.Add(item);

            return await AcceptPolicies(items);
        }

        public async Task<EntityResultsArgs<Policy>> GetPublishedPolicies()
        {
            string url = URL_POLICIES;
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<Policy>(result.Error);
                }
                var deserializedResults = JsonConvert.DeserializeObject<List<Policy>>(result.Result);
                return new EntityResultsArgs<Policy>(deserializedResults);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        private async Task MergeUserPoliciesWithPublishedPolicies(List<UserPolicyAcceptance> items)
        {
            // An empty list needs no merge, so the published-policies request is skipped entirely.
            if (items.Count <= 0)
            {
                return;
            }

            var publishedPolicies = await GetPublishedPolicies();
            // If the published policies cannot be loaded, the records are left unchanged and no
            // error reaches the caller.
            if (publishedPolicies.Error != null)
            {
                return;
            }
            foreach(var policy in publishedPolicies.Results)
            {
                foreach(var userPolicy in items)
                {
                    if(userPolicy.PolicyId == policy.PolicyId)
                    {
                        userPolicy.ApplicableFor = policy.ApplicableFor;
                        // The break stops at the first record with that PolicyId, so if two
                        // records share a PolicyId only the first is updated. Records that match
                        // no published policy keep their existing ApplicableFor.
                        break;
                    }
                }
            }
        }
    }
}
