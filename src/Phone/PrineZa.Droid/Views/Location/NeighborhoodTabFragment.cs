/*
 * Shows one neighborhood category in a WebView. Each instance listens for view model changes, but
 * it loads NeighbourhoodDetails as a URL only when its own Type matches the selected tab. This
 * keeps every other tab's page unchanged.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using PrineZa.Core.Models;
using PrineZa.Core.Services;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Location
{
    public class NeighborhoodTabFragment : RBFragment<ExploreLocationViewModel>
	{
		public NeighbourhoodTabId Type { get; set; }


		public WebView WebViewControl { 
			get {
				// Looks the view up on every access, so it can only be used after _view has been
				// inflated.
				return _view.FindViewById<WebView> (Resource.Id.webview);
			}
		}

		public NeighborhoodTabFragment (NeighbourhoodTabId type) : base (Resource.Layout.neighborhood_tab)
		{
			Type = type;
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
		}

		void ViewModel_PropertyChanged ( object sender, PropertyChangedEventArgs e )
		{
			// The view model can change before this tab's view exists. The _view check skips
			// loading until the view is there.
			if (e.PropertyName == "NeighbourhoodDetails" && _view != null) {
				HandleLoadedData ();
			}
		}

		public override void HandleLoadedData ()
		{
			// Every tab receives the same notification, so only the tab matching the selection
			// goes on to load.
			if (ViewModel.NeighbourhoodTabIdSelected != Type) {
				return;
			}

			WebViewControl.Settings.UseWideViewPort = true;
			WebViewControl.Settings.LoadWithOverviewMode = true;
			WebViewControl.Settings.JavaScriptEnabled = true;
			WebViewControl.LoadUrl (ViewModel.NeighbourhoodDetails);
		}
	}
}
