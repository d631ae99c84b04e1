/*
 * ExploreLocationViewTabs lists four kinds of place, and ExploreLocationTabs switches between
 * exploring a location and finding a neighbourhood.
 */
using SymeFen.Core;
using GalaSoft.MvvmLight.Command;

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
