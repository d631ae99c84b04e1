/*
 * Builds links to hosted neighbourhood reports for an address instead of calling an API. Each
 * public method picks a report name and passes it to GetReport, which fills the URL template and
 * returns the URL wrapped in a result. No request is made here; the caller loads the returned URL.
 */
using PrineZa.Core.Models;
using System;
using System.Threading.Tasks;
using SymeFen.Core;
using System.Web;

namespace PrineZa.Core.Services.Api
{
	public class NeighbourhoodService : TelvoliaApiServiceBase
	{
        /// <summary>
        /// The placeholders are filled out of order: {0} is the report name, {1} the city, {2} the
        /// region short form used as the state code, {3} the postal code and {4} the street.
        /// </summary>
        const string URL_FORMAT = "http://www.rdesk.com/communityinfo/CommunityReports.aspx?ReportName={0}&StateCode={2}&City={1}&ZipCode={3}&Street={4}&CssFile=https%3A%2F%2Fqa-sso.example%2Fapi%2FContent%2Fcustom-styles.css&appname=DEMO&showreportheader=1";

		public Task<EntityResultArgs<string>> GetHouseReport(Address address)
        {
            return GetReport(address, "HomeValues2");
        }

        public Task<EntityResultArgs<string>> GetPeopleReport(Address address)
        {
            return GetReport(address, "Demographics2");
        }

        public Task<EntityResultArgs<string>> GetEconomyReport(Address address)
        {
            return GetReport(address, "Economy2");
        }

        public Task<EntityResultArgs<string>> GetSchoolsReport(Address address)
        {
            return GetReport(address, "SchoolsEducation");
        }

        public Task<EntityResultArgs<string>> GetEnvironmentReport(Address address)
        {
            return GetReport(address, "Environment");
        }

        public Task<EntityResultArgs<string>> GetQualityOfLifeReport(Address address)
        {
            return GetReport(address, "Commute");
        }

        public Task<EntityResultArgs<string>> GetReport(Address address, string reportType)
        {
            // Every address part is URL-encoded so that spaces or ampersands in, say, a street
            // name cannot break the query string.
            var url = String.Format(URL_FORMAT, reportType, HttpUtility.UrlEncode(address.CityName), HttpUtility.UrlEncode(address.RegionShortForm), HttpUtility.UrlEncode(address.PostalCode), HttpUtility.UrlEncode(address.StreetAddress));

            return Task.Factory.StartNew(() =>
            {
                return new EntityResultArgs<string>(url);
            });
        }
	}
}
