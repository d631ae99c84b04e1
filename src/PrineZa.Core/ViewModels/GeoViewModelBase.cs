/*
 * Fetches countries, a country's regions and a region's cities from GeoService for address
 * pickers. Each method follows the same steps: an optional loading state, the service call, then a
 * list or null. An error from the service is added to the error message list and turns into a null
 * result, so callers must check for null before they use the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;

namespace PrineZa.Core.ViewModels
{
	/// <summary>
	/// Base of the view models that pick addresses: countries, their regions and the regions' cities
	/// </summary>
	public abstract class GeoViewModelBase : ViewModelBase
	{
		protected GeoViewModelBase(AnalyticsService analytics)
			: base(analytics)
		{
		}

		#region Location Methods
		public async Task<List<Country>> GetCountries(bool showLoading = true)
		{
            Analytics.Checkpoint("GetCountries");
			// With showLoading false, a caller can run several lookups under its own loading state
			// without this method clearing IsLoading when it finishes.
			if (showLoading)
			{
				IsLoading = true;
				LoadingText = GetResourceString("lblCountriesLoading");
			}
			try
			{
				var response = await SimpleIoc.Default.GetInstance<GeoService>().GetCountries();

				if (response.Error != null)
				{
					// An error that is not an ApiException is passed on as null.
					AddToErrorMessageList(response.Error as ApiException);
					return null;
				}

				return response.Results.ToList();
			}
			finally
			{
				if (showLoading)
				{
					IsLoading = false;
				}
			}
		}

		public async Task<List<Region>> GetRegionsForCountry(int countryId, bool showLoading = true)
		{
            Analytics.Checkpoint("GetRegionsForCountry");
			if (showLoading)
			{
				IsLoading = true;
			}

			// Set even when showLoading is false, unlike in GetCountries, so it changes the text
			// of a loading state the caller owns.
			LoadingText = GetResourceString("lblRegionsLoading");
			try
			{
				var response = await SimpleIoc.Default.GetInstance<GeoService>().GetRegionsForCountry(countryId);

				if (response.Error != null)
				{
					AddToErrorMessageList(response.Error as ApiException);
					return null;
				}

				return response.Results.ToList();
			}
			finally
			{
				if (showLoading)
				{
					IsLoading = false;
				}
			}
		}

		public async Task<List<City>> GetCitiesForRegion(int regionId, bool showLoading = true)
		{
            Analytics.Checkpoint("GetCitiesForRegion");
			if (showLoading)
			{
				IsLoading = true;
			}

			LoadingText = GetResourceString("lblCitiesLoading");
			try
			{
				var response = await SimpleIoc.Default.GetInstance<GeoService>().GetCitiesForRegion(regionId);

				if (response.Error != null)
				{
					AddToErrorMessageList(response.Error as ApiException);
					return null;
				}

				return response.Results.ToList();
			}
			finally
			{
				if (showLoading)
				{
					IsLoading = false;
				}
			}
		}
		#endregion
	}
}
