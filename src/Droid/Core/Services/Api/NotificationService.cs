/*
 * Wraps the notification endpoints of a remote API: counting new notifications, fetching the new
 * ones and marking one as read. Each method builds a relative URI from URL_BASE, starts an
 * analytics record and awaits ApiClient. It then returns either the call's error or the parsed
 * JSON body, wrapped in a result object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SymeFen.Core;
using PrineZa.Core.Models;
using Newtonsoft.Json;

namespace PrineZa.Core.Services.Api
{
	// PrineZa
	public class NotificationService : TelvoliaApiServiceBase
	{
		// ENDPOINTS
		const string URL_BASE = "api/Notifications/{0}";
		const string URL_NEW = "New";
		const string URL_COUNT = "CountOfNew";
		/// <summary>
		/// Applied after URL_BASE has been filled in, so notification 42 yields
		/// api/Notifications/42/Read.
		/// </summary>
		const string URL_MARK_AS_READ = "{0}/Read";

		public async Task<EntityResultArgs<Int32>> GetCount()
		{
			var uri = string.Format(URL_BASE, URL_COUNT);
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try {
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultArgs<Int32>(result.Error);
				}

				int count = JsonConvert.DeserializeObject<Int32>(result.Result);
				return new EntityResultArgs<Int32>(count);
			} finally {
				// Runs on the error return, on the success return and when deserialization throws,
				// so each started analytics record gets an end entry with the raw response.
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}
		}

		public async Task<EntityResultsArgs<Notification>> GetCurrentList()
		{
			var uri = string.Format(URL_BASE, URL_NEW);
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<Notification>(result.Error);
				}

				List<Notification> list = JsonConvert.DeserializeObject<List<Notification>>(result.Result);
				return new EntityResultsArgs<Notification>(list);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}
		}

		public async Task<EntityResultArgs<bool>> MarkAsRead(Notification item) 
		{
			var uri = string.Format (URL_BASE, item.NotificationId);
			uri = string.Format (URL_MARK_AS_READ, uri);
			var analyticsId = TrackAnalyticsApiStart (uri, "PUT");

			// The request body is empty, and any reply without an error counts as success, so the
			// response content is never parsed.
			var result = await ApiClient.Put (uri, "", false);

			try {
				if (result.Error != null) {
					TrackAnalyticsException (result.Error, uri, "PUT");		
					return new EntityResultArgs<bool> (result.Error);
				}

				return new EntityResultArgs<bool> (true);
			} finally {
				TrackAnalyticsApiEnd(analyticsId, uri, "PUT", result.Result);
			}
		}
	}
}
