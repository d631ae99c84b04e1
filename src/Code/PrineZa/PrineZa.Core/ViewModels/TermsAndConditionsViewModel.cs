/*
 * Exposes the location of the terms and conditions page for display, plus a command that records
 * an analytics checkpoint when run.
 */
using SymeFen.Core.ViewModels;
using System.Xml.Schema;
using System.Net.Http;
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;
using PrineZa.Core.ViewModels;
using GalaSoft.MvvmLight.Ioc;

namespace PrineZa.Core.ViewModels
{
    public class TermsAndConditionsViewModel : ViewModelBase
    {

        #region Public properties

        /// <summary>
        /// Always the same fixed address of an HTML file inside the Android app's bundled assets;
        /// the space in the file name is left unencoded.
        /// </summary>
        public string Url
        {
            get
            {
                return "file:///android_asset/Terms and Conditions.html";
            }
        }

        #endregion

        public TermsAndConditionsViewModel(AnalyticsService analytics)
            : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }


        #region Commands

        private RelayCommand navigateBackAfterDismiss;
        public RelayCommand NavigateBackAfterDismiss
        {
            get
            {
                // Created on first access and cached; running it only records the checkpoint.
                return navigateBackAfterDismiss ?? (navigateBackAfterDismiss = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("NavigateBackAfterDismiss");
                }));
            }
        }

        #endregion
    }
}
