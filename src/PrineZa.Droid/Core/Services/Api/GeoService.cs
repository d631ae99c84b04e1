/*
 * Fetches the country, region and city lists from the geo endpoints one level at a time: a country
 * id from GetCountries feeds GetRegionsForCountry, and a region id from that feeds
 * GetCitiesForRegion. Each method follows the same shape. It starts an analytics record, GETs the
 * URL, and turns a transport error into an error result. Otherwise it deserializes the JSON array
 * and sorts it by name. The finally block closes the analytics record with the raw response on
 * both the error and success paths.
 */
using PrineZa.Core.Models;
using Newtonsoft.Json;
using SymeFen.Core;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace PrineZa.Core.Services.Api
{
    public class GeoService : TelvoliaApiServiceBase
    {
        const string URL_COUNTRY = "api/geo/countries";
        /// <summary>
        /// {0} is the country id, so countryId 5 gives the request path
        /// api/geo/countries/5/regions.
        /// </summary>
        const string URL_REGION = "api/geo/countries/{0}/regions";
        const string URL_CITIES = "api/geo/Regions/{0}/cities";

        public async Task<EntityResultsArgs<Country>> GetCountries()
        {
            string url = URL_COUNTRY;
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<Country>(result.Error);
                }

				var deserializedResult = JsonConvert.DeserializeObject<List<Country>>(result.Result);
                // The list is sorted alphabetically by CountryName, so callers can show it as
                // received; the server's order is not kept.
                return new EntityResultsArgs<Country>(deserializedResult.OrderBy(p => p.CountryName));
            }
            finally
            {
                // This runs after either return, so the end record is written with the response
                // body even when the error branch was taken.
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        public async Task<EntityResultsArgs<Region>> GetRegionsForCountry(int countryId)
        {
            string url = String.Format(URL_REGION, countryId);
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<Region>(result.Error);
                }

                var deserializedResult = JsonConvert.DeserializeObject<List<Region>>(result.Result);
                return new EntityResultsArgs<Region>(deserializedResult.OrderBy(p => p.RegionName));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        public async Task<EntityResultsArgs<City>> GetCitiesForRegion(int regionId)
        {
            string url = String.Format(URL_CITIES, regionId);
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultsArgs<City>(result.Error);
                }

                var deserializedResult = JsonConvert.DeserializeObject<List<City>>(result.Result);
                return new EntityResultsArgs<City>(deserializedResult.OrderBy(p => p.CityName));
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }
    }
}
