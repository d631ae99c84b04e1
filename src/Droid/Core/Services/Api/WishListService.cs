/*
 * Wraps the wish-list endpoints of a remote API: counting items, fetching the current list, adding
 * an item and deleting one. Each method formats a relative URI from URL_BASE, opens an analytics
 * record tagged with the HTTP verb and awaits ApiClient. It then returns either the call's error
 * or a result built from the JSON response. Once the awaited request has returned, a finally block
 * ends the analytics record with the raw response, whichever return is taken, so start and end
 * calls stay paired for each request.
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
	public class WishListService : TelvoliaApiServiceBase
	{
		// ENDPOINTS
		const string URL_BASE = "api/WishList/{0}";
		const string URL_CURRENT = "Current";
		const string URL_COUNT = "Count";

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
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}
		}

		public async Task<EntityResultsArgs<WishListItem>> GetCurrentList()
		{
			var uri = string.Format(URL_BASE, URL_CURRENT);
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<WishListItem>(result.Error);
				}

				List<WishListItem> list = JsonConvert.DeserializeObject<List<WishListItem>>(result.Result);
				return new EntityResultsArgs<WishListItem>(list);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}
		}

		public async Task<EntityResultArgs<WishListItem>> AddWishList(WishListItem item) 
		{
			// Formatting with an empty string leaves a trailing slash, so the POST goes to
			// api/WishList/ with no id segment.
			var uri = string.Format (URL_BASE, "");
			var analyticsId = TrackAnalyticsApiStart (uri, "POST");

			// The item is sent as JSON, and the reply is read back as a WishListItem, so the
			// caller receives the item as returned in the response rather than the instance passed
			// in.
			var result = await ApiClient.Post (uri, JsonConvert.SerializeObject (item), false);

			try {
				if (result.Error != null) {
					TrackAnalyticsException (result.Error, uri, "POST");		
					return new EntityResultArgs<WishListItem> (result.Error);
				}

				var newItem = JsonConvert.DeserializeObject<WishListItem> (result.Result);
				return new EntityResultArgs<WishListItem> (newItem);
			} finally {
				TrackAnalyticsApiEnd(analyticsId, uri, "POST", result.Result);
			}

		}

		public async Task<EntityResultArgs<bool>> DeleteWishList(WishListItem item) 
		{
			// Items are addressed by SupplierServiceId rather than by a separate wish-list id, so
			// an id of 7 gives api/WishList/7.
			var uri = string.Format (URL_BASE, item.SupplierServiceId);
			var analyticsId = TrackAnalyticsApiStart (uri, "DELETE");

			var result = await ApiClient.Delete (uri, "", false);

			try {
				if (result.Error != null) {
					TrackAnalyticsException (result.Error, uri, "DELETE");		
					return new EntityResultArgs<bool> (result.Error);
				}

				return new EntityResultArgs<bool> (true);
			} finally {
				TrackAnalyticsApiEnd(analyticsId, uri, "DELETE", result.Result);
			}
		}


	}
}
