/*
 * Fetches supplier services, categories, deals and suppliers from a REST API, deserializes the
 * JSON with Newtonsoft, and caches each item's image locally before returning. Every public method
 * has the same shape: record an analytics start, await ApiClient.Get, return the error if one came
 * back, otherwise deserialize and download images, and record the analytics end in a finally
 * block. The list overloads of DownloadAndAssignImageProperty each route to the string overload.
 * That overload maps an image URL into AppSettings.TempPath, downloads the image only when the
 * file is not already stored, and returns a path. GetSupplierServices combines two requests by
 * grouping services under categories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using Newtonsoft.Json;
using SymeFen.Core;
using SymeFen.Core.Interfaces;

namespace PrineZa.Core.Services.Api
{
	// PrineZa
	public class SupplierServiceService : TelvoliaApiServiceBase
	{
		// ENDPOINTS
		const string BASE_URL_FORMAT = "api/SupplierServices/{0}/";
		const string URL_SERVICES = "WithMyService";

		const string URL_CATEGORIES = "api/SupplierServiceCategories";
		const string URL_DEALS = "api/Deals/My";
		const string URL_SUPPLIERS = "api/Suppliers";
		const string URL_SUPPLIER_DETAILS = "api/Suppliers/{0}/WithHtml";

		/// <summary>
		/// Returns categories that each carry their services, so both the services request and the
		/// categories request must succeed.
		/// </summary>
		public async Task<EntityResultsArgs<SupplierServiceCategory>> GetSupplierServices()
		{
			var uri = string.Format(BASE_URL_FORMAT, URL_SERVICES);
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			// The request is awaited before the try, so an exception thrown by Get skips the end
			// tracking in the finally.
			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");
					return new EntityResultsArgs<SupplierServiceCategory>(result.Error);
				}

				List<SupplierService> items = JsonConvert.DeserializeObject<List<SupplierService>>(result.Result);

				// Images are downloaded before grouping, so the services attached to categories
				// already carry LogoImageFileLocation.
				await DownloadAndAssignImageProperty(items);

				var categories = await GetSupplierServiceCategories();

				// If the categories request fails, the services already fetched are dropped and
				// only the category error is returned.
				if (categories.Error != null)
					return new EntityResultsArgs<SupplierServiceCategory> (categories.Error);

				foreach (SupplierServiceCategory cat in categories.Results) {
					// A service is matched on its first category only; one with no categories gets
					// -1. For example, a service whose first category id is 3 lands under category
					// 3 and under no other.
					cat.SupplierServices = items.Where (service => (service.Categories.FirstOrDefault()?.SupplierServiceCategoryId ?? -1) == cat.SupplierServiceCategoryId).ToList();
				}

				return new EntityResultsArgs<SupplierServiceCategory> (categories.Results);
			}
			finally
			{
				// Runs on the error return, on the success return and on any exception from
				// deserialization or image downloads.
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}

		}

		/// <summary>
		/// Makes the same request as GetSupplierServices but returns the flat list without
		/// grouping.
		/// </summary>
		public async Task<EntityResultsArgs<SupplierService>> GetSupplierServicesOnly()
		{
			var uri = string.Format(BASE_URL_FORMAT, URL_SERVICES);
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<SupplierService>(result.Error);
				}

				List<SupplierService> items = JsonConvert.DeserializeObject<List<SupplierService>>(result.Result);

				await DownloadAndAssignImageProperty(items);

				return new EntityResultsArgs<SupplierService>(items);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}

		}

		public async Task<EntityResultsArgs<SupplierServiceCategory>> GetSupplierServiceCategories()
		{
			var uri = URL_CATEGORIES;
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<SupplierServiceCategory>(result.Error);
				}

				List<SupplierServiceCategory> items = JsonConvert.DeserializeObject<List<SupplierServiceCategory>>(result.Result);

				await DownloadAndAssignImageProperty(items);

				return new EntityResultsArgs<SupplierServiceCategory>(items);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}

		}

		public async Task<EntityResultsArgs<Deal>> GetSpecialOffers()
		{
			var uri = URL_DEALS;
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<Deal>(result.Error);
				}

				List<Deal> items = JsonConvert.DeserializeObject<List<Deal>>(result.Result);

				await DownloadAndAssignImageProperty(items);

				return new EntityResultsArgs<Deal>(items);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}

		}

		public async Task<EntityResultsArgs<Supplier>> GetSuppliers()
		{
			var uri = URL_SUPPLIERS;
			var analyticsId = TrackAnalyticsApiStart(uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException(result.Error, uri, "GET");		
					return new EntityResultsArgs<Supplier>(result.Error);
				}

				List<Supplier> items = JsonConvert.DeserializeObject<List<Supplier>>(result.Result);

				await DownloadAndAssignImageProperty(items);

				return new EntityResultsArgs<Supplier>(items);
			}
			finally
			{
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}

		}

		public async Task<EntityResultArgs<Supplier>> GetSupplierDetails(int supplierId)
		{
			// A supplierId of 42 gives "api/Suppliers/42/WithHtml".
			var uri = string.Format(URL_SUPPLIER_DETAILS, supplierId);
			var analyticsId = TrackAnalyticsApiStart (uri, "GET");

			var result = await ApiClient.Get(uri, false);

			try
			{
				if (result.Error != null) {
					TrackAnalyticsException (result.Error, uri, "GET");		
					return new EntityResultArgs<Supplier> (result.Error);
				}
					
				Supplier item = JsonConvert.DeserializeObject<Supplier>(result.Result);
				// The supplier's own logo is fetched first, then the images of its nested deals
				// and services.
				item.LogoImageFileLocation = await DownloadAndAssignImageProperty(item.LogoImageUrl);

				await DownloadAndAssignImageProperty(item.Deals);
				await DownloadAndAssignImageProperty(item.SupplierServices);

				// Wraps the returned fragment in a full HTML document, with inline CSS setting the
				// body font and colour and the h1 to h4 colour, size and margin; the fragment
				// itself is inserted unchanged.
				var finalHtml = "<html>\n<style>\n\tbody {\n\t\tfont-family: Helvetica Neue, Helvetica, Arial, sans-serif;\n\t\t\n\t\tcolor: #4b4b4b;\n\t}\n\t\n\th1, h2, h3, h4 {\n\t\tcolor: #231f20;\n\t\tfont-size: 11pt;\n\t\t\n\t\tmargin-bottom:  5px;\n\t}\n</style>\n<body>";
				finalHtml += item.ProfilePageHtml;
				finalHtml += "</body>\n</html>";
				
				// Overwrites ProfilePageHtml, so callers receive the wrapped document rather than
				// the raw fragment.
				item.ProfilePageHtml = finalHtml;

				return new EntityResultArgs<Supplier>(item);
			} finally {
				TrackAnalyticsApiEnd(analyticsId, uri, "GET", result.Result);
			}
		}


		// HELPERS
		private async Task DownloadAndAssignImageProperty(List<Supplier> items)
		{
			// Downloads run one at a time in list order, because each await finishes before the
			// next item starts.
			foreach (var item in items) {
				item.LogoImageFileLocation = await DownloadAndAssignImageProperty(item.LogoImageUrl);
			}
		}

		private async Task DownloadAndAssignImageProperty(List<Deal> items)
		{
			foreach (var item in items) {
				item.LogoImageFileLocation = await DownloadAndAssignImageProperty(item.LogoImageUrl);
			}
		}

		private async Task DownloadAndAssignImageProperty(List<SupplierServiceCategory> items)
		{
			foreach (var item in items) {
				// Categories take their image from Icon rather than LogoImageUrl, but store the
				// result in the same LogoImageFileLocation property.
				item.LogoImageFileLocation = await DownloadAndAssignImageProperty(item.Icon);
			}
		}

		private async Task DownloadAndAssignImageProperty(List<SupplierService> items)
		{
			foreach (var item in items) {
				item.LogoImageFileLocation = await DownloadAndAssignImageProperty(item.LogoImageUrl);
			}
		}

		private async Task<string> DownloadAndAssignImageProperty(String imageUrl)
		{
			// The file store is resolved from the MvvmLight container on every call.
			var fs = SimpleIoc.Default.GetInstance<IFileStore>();
			string filePath;
			// A leading slash is stripped so Path.Combine does not treat the URL as rooted and
			// drop TempPath; "/img/a.png" becomes TempPath/img/a.png.
			if (imageUrl.StartsWith("/", StringComparison.Ordinal)) {
				filePath = Path.Combine(AppSettings.TempPath, imageUrl.Substring(1));
			} else {
				filePath = Path.Combine(AppSettings.TempPath, imageUrl);
			}

			// A URL that resolves outside TempPath, such as "../a.png", yields null, so the item
			// gets no image location.
			if (!IsInsideFolder(AppSettings.TempPath, filePath)) {
				return null;
			}

			// An existing file counts as cached and is never refreshed.
			if (!fs.Exists(filePath)) {
				var uri = string.Format("{0}/{1}", AppSettings.ApiUrl, imageUrl);
				AddCustomHeader(new KeyValuePair<string, string>("Accept", "*/*"));
				var result = await ApiClient.Get(uri, true);

				// When the download fails nothing is written, but the method still goes on to
				// return a path.
				if (result.Error == null) {
					fs.EnsureFolderExists(Path.GetDirectoryName(filePath));
					using (var s = fs.OpenRead(result.Result)) {
						fs.WriteFile(filePath, newFileStream => s.CopyTo(newFileStream));
					}
				}
			}

			filePath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), ".config", ".isolated-storage", filePath);

			return filePath;
		}

		private static bool IsInsideFolder(string baseFolder, string path)
		{
			// An empty base or path resolves against the current directory.
			var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			var full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
			// The trailing separator stops a sibling such as "/tmp/cache2" from matching the root
			// "/tmp/cache".
			root = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.Ordinal);
		}


	}
}
