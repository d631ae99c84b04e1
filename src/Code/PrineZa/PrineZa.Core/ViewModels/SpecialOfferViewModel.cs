/*
 * Shows a single deal and, when allowed, opens the supplier behind it. Tapping the supplier copies
 * its id and name from the deal into the shared SupplierDetailsViewModel and then navigates to the
 * supplier details view. A flag controls whether that tap does anything, and a reset clears both
 * the deal and the flag.
 */
using SymeFen.Core.ViewModels;
using System.Xml.Schema;
using System.Net.Http;
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;
using PrineZa.Core.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;

namespace PrineZa.Core.ViewModels
{
    public class SpecialOfferViewModel : MenuViewModelBase
    {

        public SpecialOfferViewModel(AnalyticsService analytics)
            : base(analytics)
        {

        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        public override void ResetViewModel()
        {
            // Writes the backing fields directly, so no property-change notifications are raised
            // for the cleared deal or the flag. After a reset the flag is false, unlike its
            // initial true, so supplier taps do nothing until it is set again.
            _SpecialOffer = null;
            _SupplierInListViewTappable= false;

            base.ResetViewModel();
        }


        // <PropertyResource name="SupplierInListViewTappable" type="bool">
        public const string SupplierInListViewTappablePropertyName = "SupplierInListViewTappable";
        private bool _SupplierInListViewTappable = true;
        public bool SupplierInListViewTappable
        {
            get
            {
                return _SupplierInListViewTappable;
            }
            set
            {
                // Raises the change notification on every assignment, even when the value is
                // unchanged.
                _SupplierInListViewTappable = value;
                RaisePropertyChanged(SupplierInListViewTappablePropertyName);
            }
        }

        // <PropertyResource name="SpecialOffer" type="Deal">
        public const string SpecialOfferPropertyName = "SpecialOffer";
        private Deal _SpecialOffer = null;
        public Deal SpecialOffer
        {
            get
            {
                return _SpecialOffer;
            }
            set
            {
                Set(() => SpecialOffer, ref _SpecialOffer, value);
            }
        }

        #region Commands

        private RelayCommand _SupplierTappedCommand;
        public RelayCommand SupplierTappedCommand
        {
            get
            {
                return _SupplierTappedCommand ?? (_SupplierTappedCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("SupplierTappedCommand");

                    // SpecialOffer is dereferenced below, so it must be set whenever this flag is
                    // true.
                    if(SupplierInListViewTappable)
                    {
                        // Both values are assigned before NavigateTo, so the details view model
                        // already holds the supplier when the view opens.
                        SimpleIoc.Default.GetInstance<SupplierDetailsViewModel>().SupplierId = this.SpecialOffer.SupplierId;
                        SimpleIoc.Default.GetInstance<SupplierDetailsViewModel>().SupplierName = this.SpecialOffer.SupplierName;
                        this.NavigationService.NavigateTo("SupplierDetailsView");
                    }
                }));
            }
        }

        #endregion
    }
}
