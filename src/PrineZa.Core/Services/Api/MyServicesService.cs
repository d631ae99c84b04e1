/*
 * Calls the backend's MyServices endpoints to list suppliers for a service, assign, unassign,
 * contact and rate a supplier, and add, update or delete a service and its budget. Every call
 * builds a relative path from the base template, opens an analytics entry, awaits the API client
 * and closes the entry in finally. Results are wrapped in EntityResultArgs, with the client error
 * passed through unchanged. Listing suppliers also downloads each supplier's logo into the temp
 * folder, unless it is already there, and records its local path on the item.
 */
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using Newtonsoft.Json;
using SymeFen.Core;
using SymeFen.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PrineZa.Core.Services.Api
{
    public class MyServicesService : TelvoliaApiServiceBase
    {
        #region Urls

        /// <summary>
        /// Example: id 42 gives "api/MyServices/42/", and the suffix templates below append to it,
        /// e.g. "api/MyServices/42/SuppliersForAssign".
        /// </summary>
        private const string BASE_URL_FORMAT = "api/MyServices/{0}/";

        /// <summary>
        /// This is placed where an id would go, giving "api/MyServices/Budget/".
        /// </summary>
        private const string URL_MY_SERVICE_BUDGET = "Budget";
        /// <summary>
        /// Each {0} template takes the already formatted base path, so the base must be formatted
        /// first.
        /// </summary>
        private const string URL_SUPPLIERS_FOR_ASSIGNED = "{0}SuppliersForAssign";

        private const string URL_UNASSIGN_SUPPLIER = "{0}Unassign";
        private const string URL_ASSIGN_SUPPLIER = "{0}Assign";
        private const string URL_ASSIGN_SUPPLIER_RATING = "{0}Rating";
        private const string URL_CONTACT_SUPPLIER = "{0}RequestContact";
        #endregion

        /// <summary>
        /// Deserializes the supplier list, then resolves logo files before returning, so callers
        /// get items whose LogoImageFileLocation is set for every entry that passed the folder
        /// check.
        /// </summary>
        public async Task<EntityResultsArgs<SupplierForAssign>> GetSuppliersForAssign(MyService item)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);
            uri = string.Format(URL_SUPPLIERS_FOR_ASSIGNED, uri);

            var id = TrackAnalyticsApiStart(uri);

            var args = await ApiClient.Get(uri);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "GET");
                    return new EntityResultsArgs<SupplierForAssign>(args.Error);
                }

                var results = JsonConvert.DeserializeObject<List<SupplierForAssign>>(args.Result);
                await DownloadAndAssignImageProperty(results);

                return new EntityResultsArgs<SupplierForAssign>(results);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "GET", args.Result);
            }
        }

        /// <summary>
        /// Sends a rating record and returns the service as the backend sends it back.
        /// </summary>
        public async Task<EntityResultArgs<MyService>> UpdateRatingForAssign(MyService service, SupplierForAssign item, double rating, string comment)
        {
            var uri = string.Format(BASE_URL_FORMAT, service.MyServiceId);
            uri = string.Format(URL_ASSIGN_SUPPLIER_RATING, uri);

            var id = TrackAnalyticsApiStart(uri, "PUT");

            // The int cast truncates the rating, e.g. 4.7 becomes 4. SupplierServiceId comes from
            // the service, not from the supplier item.
            var myServiceRating = new MyServiceRating()
            {
                Comment = comment,
                MyServiceId = service.MyServiceId,
                Rating = (int)rating,
                SupplierId = item.SupplierId,
                SupplierServiceId = service.SupplierServiceId
            };

            var args = await ApiClient.Put(uri, JsonConvert.SerializeObject(myServiceRating));
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "PUT");
                    return new EntityResultArgs<MyService>(args.Error);
                }

                return new EntityResultArgs<MyService>(JsonConvert.DeserializeObject<MyService>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id,uri, "PUT", args.Result);
            }
           }

        /// <summary>
        /// With an empty id the base template gives "api/MyServices//". The body is an anonymous
        /// object with Weight and SupplierServiceId.
        /// </summary>
        public async Task<EntityResultArgs<MyService>> Add(int supplierServiceId, decimal weight)
        {
            var uri = string.Format(BASE_URL_FORMAT, "");

            var id = TrackAnalyticsApiStart(uri, "POST");

            var data = JsonConvert.SerializeObject(new { Weight = weight, SupplierServiceId = supplierServiceId });
            var args = await ApiClient.Post(uri, data);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "POST");
                    return new EntityResultArgs<MyService>(args.Error);
                }

                return new EntityResultArgs<MyService>(JsonConvert.DeserializeObject<MyService>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "POST", args.Result);
            }
        }

        public async Task<EntityResultArgs<MyService>> Update(MyService item)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);

            var id = TrackAnalyticsApiStart(uri, "PUT");

            // The whole item is serialized as the body, and the response is read as the updated
            // service.
            var data = JsonConvert.SerializeObject(item);
            var args = await ApiClient.Put(uri, data);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "PUT");
                    return new EntityResultArgs<MyService>(args.Error);
                }

                return new EntityResultArgs<MyService>(JsonConvert.DeserializeObject<MyService>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "PUT", args.Result);
            }
        }

        /// <summary>
        /// Success is reported as true without reading the response body.
        /// </summary>
        public async Task<EntityResultArgs<bool>> DeleteService(MyService item)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);

            var id = TrackAnalyticsApiStart(uri, "DELETE");

            var args = await ApiClient.Delete(uri);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "DELETE");
                    return new EntityResultArgs<bool>(args.Error);
                }

                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "DELETE", args.Result);
            }
        }

        public async Task<EntityResultArgs<MyServiceBudget>> UpdateBudget(MyServiceBudget item)
        {
            // The budget path carries no service id, so the item's own serialized fields are all
            // the backend receives.
            var uri = string.Format(BASE_URL_FORMAT, URL_MY_SERVICE_BUDGET);

            var id = TrackAnalyticsApiStart(uri, "PUT");

            var data = JsonConvert.SerializeObject(item);
            var args = await ApiClient.Put(uri, data);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "PUT");
                    return new EntityResultArgs<MyServiceBudget>(args.Error);
                }

                return new EntityResultArgs<MyServiceBudget>(JsonConvert.DeserializeObject<MyServiceBudget>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "PUT", args.Result);
            }
        }

        public async Task<EntityResultArgs<bool>> UnassignSupplier(MyService item)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);
            uri = string.Format(URL_UNASSIGN_SUPPLIER, uri);

            var id = TrackAnalyticsApiStart(uri, "PUT");

            // The body is empty; the service is identified only by the id in the path.
            var args = await ApiClient.Put(uri, "");
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "PUT");
                    return new EntityResultArgs<bool>(args.Error);
                }

                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "PUT", args.Result);
            }
        }

        public async Task<EntityResultArgs<MyService>> AssignSupplier(MyService item, SupplierForAssign supplier)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);
            uri = string.Format(URL_ASSIGN_SUPPLIER, uri);

            var id = TrackAnalyticsApiStart(uri, "PUT");

            // The body is the supplier id as plain text, e.g. "17", not a JSON object.
            var args = await ApiClient.Put(uri, supplier.SupplierId.ToString());
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "PUT");
                    return new EntityResultArgs<MyService>(args.Error);
                }

                return new EntityResultArgs<MyService>(JsonConvert.DeserializeObject<MyService>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "PUT", args.Result);
            }
        }

        public async Task<EntityResultArgs<MyService>> ContactSupplier(MyService item, SupplierForAssign supplier)
        {
            var uri = string.Format(BASE_URL_FORMAT, item.MyServiceId);
            uri = string.Format(URL_CONTACT_SUPPLIER, uri);

            var id = TrackAnalyticsApiStart(uri, "POST");

            // The request is posted to the RequestContact path with the supplier id as the
            // plain-text body, and the response is read as the service.
            var args = await ApiClient.Post(uri, supplier.SupplierId.ToString());
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "POST");
                    return new EntityResultArgs<MyService>(args.Error);
                }

                return new EntityResultArgs<MyService>(JsonConvert.DeserializeObject<MyService>(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "POST", args.Result);
            }
        }

        #region Private

        /// <summary>
        /// Files are stored under AppSettings.TempPath using each logo's relative URL as the path,
        /// so repeated listings reuse the files already downloaded.
        /// </summary>
        private async Task DownloadAndAssignImageProperty(List<SupplierForAssign> items)
        {
            var fs = SimpleIoc.Default.GetInstance<IFileStore>();

            foreach (var item in items)
            {
                string filePath;

                // Path.Combine discards TempPath when the second argument is rooted, so a leading
                // slash is removed first: "/logos/a.png" becomes TempPath/logos/a.png.
                if (item.LogoImageUrl.StartsWith("/"))
                    filePath = Path.Combine(AppSettings.TempPath, item.LogoImageUrl.Substring(1));
                else
                    filePath = Path.Combine(AppSettings.TempPath, item.LogoImageUrl);

                // Entries whose path resolves outside TempPath, e.g. through "../", are skipped
                // entirely and keep no file location.
                if (!IsInsideFolder(AppSettings.TempPath, filePath))
                    continue;

                // An existing file is reused without a download.
                if (!fs.Exists(filePath))
                {
                    var url = $"{AppSettings.ApiUrl}/{item.LogoImageUrl}";
                    // On an error nothing is written, but the location below is still assigned.
                    var args = await ApiClient.Get(url, true);

                    if (args.Error == null)
                    {
                        fs.EnsureFolderExists(Path.GetDirectoryName(filePath));

                        // The download result is opened through the file store and copied into
                        // filePath; the using block closes the source stream after the write.
                        using (var s = fs.OpenRead(args.Result))
                        {
                            fs.WriteFile(filePath, newFileStream => { s.CopyTo(newFileStream); return; });
                        }
                    }
                }
                // Path.Combine returns filePath unchanged when it is already rooted, so this
                // prefix only takes effect when TempPath is relative.
                filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config", ".isolated-storage", filePath);
                item.LogoImageFileLocation = filePath;
            }
        }

        /// <summary>
        /// Both paths go through GetFullPath, which resolves ".." segments and makes relative paths
        /// absolute against the current directory; an empty base means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling such as "/tmp/cache2" from matching the root
            // "/tmp/cache".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            // The ordinal comparison is case-sensitive, so the two paths must agree in letter case
            // to match.
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        #endregion
    }
}
