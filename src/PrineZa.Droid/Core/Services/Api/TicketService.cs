/*
 * Wraps the support-ticket endpoints: GetCategories loads the categories a ticket can be filed
 * under, SubmitTicket posts a new ticket built from one of those categories and a comment, and
 * GetFaqData downloads the help page. Each call records an analytics start before its request and
 * reports any transport error through TrackAnalyticsException. That error comes back as an error
 * result. The analytics record is closed in a finally block.
 */
using PrineZa.Core.Models;
using Newtonsoft.Json;
using SymeFen.Core;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace PrineZa.Core.Services.Api
{
    public class TicketService : TelvoliaApiServiceBase
    {
        const string URL_SUPPORT_TICKETS = "api/SupportTickets/";
        const string URL_CATEGORIES = "api/SupportTickets/Categories";
		const string URL_FAQ = "Media/Help/FAQ.html";

        public async Task<EntityResultsArgs<SupportTicketCategory>> GetCategories()
        {
            string url = URL_CATEGORIES;
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<SupportTicketCategory>(result.Error);
                }

				// Categories are returned in the order the server sends them; no sorting is
				// applied.
				var deserializedResult = JsonConvert.DeserializeObject<List<SupportTicketCategory>>(result.Result);
                return new EntityResultsArgs<SupportTicketCategory>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        public async Task<EntityResultArgs<SupportTicket>> SubmitTicket(SupportTicketCategory category, string comment)
        {
            string url = URL_SUPPORT_TICKETS;
            var id = TrackAnalyticsApiStart(url, "POST");
            // category must not be null: its id and name are copied into the ticket, and a null
            // category throws here, before any request is sent.
            var ticket = new SupportTicket()
            {
                SupportTicketCategoryId = category.SupportTicketCategoryId,
                CategoryName = category.Name,
                Comment = comment
            };
            var result = await ApiClient.Post(url, JsonConvert.SerializeObject(ticket));
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "POST");
                    return new EntityResultArgs<SupportTicket>(result.Error);
                }
                // The response body is deserialized as a single SupportTicket and returned in
                // place of the locally built one.
                var deserializedResult = JsonConvert.DeserializeObject<SupportTicket>(result.Result);
                return new EntityResultArgs<SupportTicket>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "POST", result.Result);
            }
        }

		public async Task<EntityResultArgs<string>> GetFaqData()
		{
			string url = URL_FAQ;
			var id = TrackAnalyticsApiStart(url, "GET");
			var result = await ApiClient.Get(url);
			try
			{
				if (result.Error != null)
				{
					TrackAnalyticsException(result.Error, url, "GET");
					return new EntityResultArgs<string>(result.Error);
				}

				// The FAQ page is returned as the raw response text, with no JSON parsing.
				return new EntityResultArgs<string>(result.Result);
			}
			finally
			{
				TrackAnalyticsApiEnd(id, url, "GET", result.Result);
			}
		}
    }
}
