/*
 * Looks up a postal address as coordinates with the Google Geocoding service, then queries Google
 * Places for nearby places of one type, or fills in extra details for a single place. Every
 * request follows the same pattern: build the URL, open an analytics entry, await the API client,
 * then close the entry in a finally block. Geocoding has two attempts, the full address and then a
 * city-level address, and a failed lookup turns into an empty place list rather than an error. The
 * JSON parsers only act when the response status is "OK".
 */
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using Newtonsoft.Json.Linq;
using SymeFen.Core;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrineZa.Core.Services.Api
{
    public class ExploreLocationService : TelvoliaApiServiceBase
    {
        /// <summary>
        /// The five slots are filled in this order: latitude, longitude, radius, a single place
        /// type and the API key.
        /// </summary>
        private const string URL_FORMAT = "https://maps.googleapis.com/maps/api/place/nearbysearch/json?location={0},{1}&radius={2}&types={3}&key={4}";
        /// <summary>
        /// This is kept as a string and inserted unchanged into the query; the nearby search reads
        /// it as meters.
        /// </summary>
        private const string RADIUS = "10000";
        private const string URL_DETAILS_FORMAT = "https://maps.googleapis.com/maps/api/place/details/json?placeid={0}&key={1}";
        /// <summary>
        /// This template takes only the escaped address text that GeocodeAddress builds.
        /// </summary>
        private const string URL_GEOCODE = "https://maps.googleapis.com/maps/api/geocode/json?address={0}";

        private string _GoogleApiKey;
        private string GoogleApiKey
        {
            // The key is read from the settings manager in the IoC container on first use and then
            // cached; because of ??, a null key is looked up again on every read.
            get { return _GoogleApiKey ?? (_GoogleApiKey = SimpleIoc.Default.GetInstance<TelvoliaAppSettingsManager>().GooglePlacesApiKey);}
        }

        /// <summary>
        /// The four category methods differ only in the place type string they pass to
        /// GetNearbyPlaces.
        /// </summary>
        public Task<EntityResultsArgs<ExploreLocationItem>> GetRestaurants(Address address)
        {
            return GetNearbyPlaces(address, "restaurant");
        }

        public Task<EntityResultsArgs<ExploreLocationItem>> GetStores(Address address)
        {
            return GetNearbyPlaces(address, "store");
        }

        public Task<EntityResultsArgs<ExploreLocationItem>> GetSchools(Address address)
        {
            return GetNearbyPlaces(address, "school");
        }

        public Task<EntityResultsArgs<ExploreLocationItem>> GetHospitals(Address address)
        {
            return GetNearbyPlaces(address, "hospital");
        }

        /// <summary>
        /// Geocodes the address first, then searches around that point. A geocoding error is passed
        /// on unchanged, while an address that cannot be located yields an empty list, not an
        /// error.
        /// </summary>
        public async Task<EntityResultsArgs<ExploreLocationItem>> GetNearbyPlaces(Address address, string placeType)
        {
            var location = await GeocodeAddress(address);
            if(location.Error != null) return new EntityResultsArgs<ExploreLocationItem>(location.Error);
            if (location.Result == null) return new EntityResultsArgs<ExploreLocationItem>(new List<ExploreLocationItem>());

            // InvariantCulture keeps a dot as the decimal point, e.g. 52.37 rather than 52,37
            // under a comma-decimal culture, which would corrupt the query string.
            var uri = string.Format(System.Globalization.CultureInfo.InvariantCulture, URL_FORMAT, location.Result.Latitude, location.Result.Longitude, RADIUS, placeType, GoogleApiKey);

            // The id returned here pairs with the end call in finally, which runs on both the
            // error return and the success return.
            var id = TrackAnalyticsApiStart(uri);

            var args = await ApiClient.Get(uri);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri,"GET");
                    return new EntityResultsArgs<ExploreLocationItem>(args.Error);
                }

                // ParseResults returns an empty list for any status other than "OK", such as a
                // search with no matches.
                return new EntityResultsArgs<ExploreLocationItem>(ParseResults(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "GET", args.Result);
            }
        }

        /// <summary>
        /// Updates the given item in place from the details response and returns that same
        /// instance; PlaceId must already be set, normally by a prior nearby search.
        /// </summary>
        public async Task<EntityResultArgs<ExploreLocationItem>> GetItemDetails(ExploreLocationItem item)
        {
            var uri = string.Format(URL_DETAILS_FORMAT, item.PlaceId, GoogleApiKey);

            var id = TrackAnalyticsApiStart(uri);

            var args = await ApiClient.Get(uri);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "GET");
                    return new EntityResultArgs<ExploreLocationItem>(args.Error);
                }

                return new EntityResultArgs<ExploreLocationItem>(ParseDetails(item, args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "GET", args.Result);
            }                  
        }

        /// <summary>
        /// Tries the full street address first. If that gives no coordinate, it retries once with
        /// only city, region, country and postal code, and returns the second result whatever it
        /// is.
        /// </summary>
        public async Task<EntityResultArgs<Coordinate>> GeocodeAddress(Address address)
        {
            // Example: "12 Main St Springfield, IL USA 62701"; empty parts leave extra spaces,
            // which the escaping keeps.
            var fullAddress = string.Format("{0} {1}, {2} {3} {4}", address.StreetAddress, address.CityName, address.RegionName, address.CountryName, address.PostalCode);
            var uri = string.Format(URL_GEOCODE, System.Uri.EscapeDataString(fullAddress));
            var result = await InternalGeocode(uri);

            // Result is null when the status is not "OK" or the results array is empty, so an
            // unknown street falls back to the coarser query.
            if (result.Result == null)
            {
                fullAddress = string.Format("{0} {1}, {2} {3}", address.CityName, address.RegionName, address.CountryName, address.PostalCode);
                uri = string.Format(URL_GEOCODE, System.Uri.EscapeDataString(fullAddress));
                return await InternalGeocode(uri);
            }

            return result;
        }

        private async Task<EntityResultArgs<Coordinate>> InternalGeocode(string uri)
        {
            var id = TrackAnalyticsApiStart(uri);

            var args = await ApiClient.Get(uri);
            try
            {
                if (args.Error != null)
                {
                    TrackAnalyticsException(args.Error, uri, "GET");
                    return new EntityResultArgs<Coordinate>(args.Error);
                }

                return new EntityResultArgs<Coordinate>(ParseGeocodeResult(args.Result));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, uri, "GET", args.Result);
            }

        }

        /// <summary>
        /// Only the first geocoding match is used; null means the status was not "OK" or there were
        /// no results.
        /// </summary>
        private Coordinate ParseGeocodeResult(string data)
        {
            Coordinate coordinate = null;
            var jResponse = JObject.Parse(data);
            if (jResponse["status"].Value<string>() == "OK")
            {
                var jResult = JArray.Parse(jResponse["results"].ToString());
                if (jResult.Count > 0)
                {
                    var entry = jResult[0];
                    coordinate = new Coordinate()
                    {
                        Latitude = entry["geometry"]["location"]["lat"].Value<double>(),
                        Longitude = entry["geometry"]["location"]["lng"].Value<double>()
                    };
                }
            }

            return coordinate;
        }

        /// <summary>
        /// Builds one item per result. Vicinity, id, name, place id and rating are optional, but
        /// geometry.location is read without any check.
        /// </summary>
        private List<ExploreLocationItem> ParseResults(string data)
        {
            var items = new List<ExploreLocationItem>();
            var jResponse = JObject.Parse(data);
            if (jResponse["status"].Value<string>() == "OK")
            {
                var jResult = JArray.Parse(jResponse["results"].ToString());
                foreach (var entry in jResult)
                {
                    ExploreLocationItem item = new ExploreLocationItem();
                    if (entry["vicinity"] != null) item.Address = entry["vicinity"].Value<string>();
                    if (entry["id"] != null) item.Id = entry["id"].Value<string>();
                    item.Location = new Coordinate()
                    {
                        Latitude = entry["geometry"]["location"]["lat"].Value<double>(),
                        Longitude = entry["geometry"]["location"]["lng"].Value<double>()
                    };
                    if (entry["name"] != null) item.Name = entry["name"].Value<string>();
                    if (entry["place_id"] != null) item.PlaceId = entry["place_id"].Value<string>();
                    // The rating is kept as text rather than as a number.
                    if (entry["rating"] != null) item.Rating = entry["rating"].Value<string>();
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Overwrites address, phone, rating, hours, open-now and website only when the response
        /// contains them; every other field on item is left as it was.
        /// </summary>
        private ExploreLocationItem ParseDetails(ExploreLocationItem item, string data)
        {
            var jResponse = JObject.Parse(data);
            if (jResponse["status"].Value<string>() == "OK")
            {
                var jResult = JObject.Parse(jResponse["result"].ToString());
                if (jResult["formatted_address"] != null) item.Address = jResult["formatted_address"].Value<string>();
                if (jResult["formatted_phone_number"] != null) item.Phone = jResult["formatted_phone_number"].Value<string>();
                if (jResult["rating"] != null) item.Rating = jResult["rating"].Value<string>();
                if (jResult["opening_hours"] != null && jResult["opening_hours"]["weekday_text"] != null)
                {
                    var hours = jResult["opening_hours"]["weekday_text"];
                    // weekday_text is a JSON array, and its indented text form is flattened by
                    // stripping the brackets, the indentation-plus-quote runs, the quote-commas
                    // and any remaining quotes, leaving one day per line.
                    item.HoursText = hours.ToString().Replace("[", "").Replace("]", "").Replace("  \"", "").Replace("\",", "").Replace("\"", "");
                    // Drops the first character left where the opening bracket's line break began,
                    // so the text starts with the first day.
                    item.HoursText = item.HoursText.Remove(0, 1);
                }

                if (jResult["opening_hours"] != null && jResult["opening_hours"]["open_now"] != null)
                    item.OpenNow = jResult["opening_hours"]["open_now"].Value<bool>();

                if (jResult["website"] != null) item.Website = jResult["website"].Value<string>();
            }

            return item;
        }
    }
}
