/*
 * Fragment showing the placeholder layout, optionally writing a caller's text into its txt1 view;
 * its base is RBFragment typed to MyValdaZanerViewModel.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using PrineZa.Core.ViewModels;
using SymeFen.Core;

namespace PrineZa.Droid.Platform.Views
{
	class RBPlaceholderFragment : RBFragment<MyValdaZanerViewModel>
    {
        string _textToDisplay = "";
        
		[global::Android.Runtime.PreserveAttribute()]
        public RBPlaceholderFragment(string text = "")
			: base(Resource.Layout.fragment_placeholder)
        {
            _textToDisplay = text;
        }
        
		/// <summary>
		/// Parameterless constructor, kept from linker removal by Preserve, for creating the
		/// fragment without arguments; it passes empty text.
		/// </summary>
		[global::Android.Runtime.PreserveAttribute()]
        public RBPlaceholderFragment()
            : this("")
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // Empty text leaves txt1 as the layout defines it.
            if(!string.IsNullOrEmpty(_textToDisplay))
            {
                view.FindViewById<TextView>(Resource.Id.txt1).Text = _textToDisplay;
            }

            return view;
        }
	}
}
