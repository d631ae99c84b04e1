using Android.OS;
using Android.Views;
using Android.Webkit;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using NativeWebView = Android.Webkit.WebView;
using Android.Graphics;

namespace PrineZa.Droid.Views.Help
{
	class FaqFragment : RBFragment<HelpViewModel>
	{


		public FaqFragment () : base (Resource.Layout.faq_tab)
		{
		}

		public override void SetBinding ( View v )
		{
			// add checks here because this is called every time fragment visiblity changes
			if (string.IsNullOrEmpty (ViewModel.FAQHtml)) {
				ViewModel.GetFaqCommand.Execute (null);
				return; // return because this method is called again once Items are updated in the viewmodel
			}

			HandleLoadedData ();
		}

		public override void HandleLoadedData ()
		{
			var webview = _view.FindViewById<NativeWebView> (Resource.Id.webview);
			// JavaScript is enabled, so scripts inside the FAQ HTML run.
			webview.Settings.JavaScriptEnabled = true;

			webview.SetLayerType (LayerType.Hardware, null);

			// With a null base URL, relative links in the HTML have no origin to resolve against.
			webview.LoadDataWithBaseURL (null, ViewModel.FAQHtml, "text/html", "UTF-8", null);
		}
	}
}
