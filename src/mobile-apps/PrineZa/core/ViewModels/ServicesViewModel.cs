using GalaSoft.MvvmLight.Command;
using PrineZa.Core.Models.Financial;
using Xamarin.Forms;
using Xamarin;
using SymeFen.Core;
using SymeFen.Core.Authentication;
using Refit;
using PrineZa.Core.Models;
using PrineZa.Core.Services;
using PrineZa.Core.ViewModels.Base;
using PrineZa.Core.Models.Services;
using Microsoft.AppCenter.Crashes;
using SymeFen.SDK;

namespace PrineZa.Core.ViewModels
{
    public enum ServicesTab
    {
        Services,
        SpecialOffers
    }

    public enum ServiceListOrders
    {
        OrderByName,
        OrderBySupplier
    }
}
