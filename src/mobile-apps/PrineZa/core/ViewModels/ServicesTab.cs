/*
 * ServicesTab switches between services and special offers, and ServiceListOrders sorts services
 * by name or by supplier.
 */
using GalaSoft.MvvmLight.Command;
using Xamarin;
using SymeFen.Core;
using PrineZa.Core.Models;
using PrineZa.Core.Services;
using Microsoft.AppCenter.Crashes;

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
