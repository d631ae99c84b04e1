using Xamarin.Forms;
using SymeFen.Core;
using GalaSoft.MvvmLight.Command;
using PrineZa.Core.Models.ExploreLocation;
using PrineZa.Core.ViewModels.Tabs;

namespace PrineZa.Core.ViewModels
{
    public enum ExploreLocationViewTabs
    {
        Restaurants,
        Stores,
        Schools,
        Hospitals
    }

    public enum ExploreLocationTabs
    {
        ExploreLocation,
        NeighbourhoodFinder
    }
}
