/*
 * Base activity for a page bound to view model T. OnCreate inflates the layout given to the
 * constructor, installs the toolbar as the action bar with a back icon, and routes the toolbar's
 * navigation click to the view model's back command. ViewModel asks the app locator for T on each
 * access.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using GalaSoft.MvvmLight;
using PrineZa.Core.ViewModels;
using SymeFen.Core;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace PrineZa.Droid.Platform.Views
{
	public abstract class RBNavigationActivity<T> : RBActivityBase where T : SymeFen.Core.ViewModels.ViewModelBase
	{
		int _layout;
		public T ViewModel
		{
			get
			{
				return SymeFen.App.Locator.GetViewModel<T>();
			}
		}
		public Toolbar ToolbarControl
        {
            get
            {
                // Looked up by id on every access; FindViewById yields null before the layout is
                // set or if the layout lacks this id.
                return FindViewById<Toolbar>(Resource.Id.toolbar);
            }
        }
		public RBNavigationActivity(int layout)
        {
            _layout = layout;
		}

		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			// Must come before the toolbar calls below, which find the toolbar inside this layout.
			SetContentView(_layout);

            ToolbarControl.SetNavigationIcon(Resource.Mipmap.ic_fb_back);
            SetSupportActionBar(ToolbarControl);
			ToolbarControl.NavigationClick += Toolbar_NavigationClick;
		}

        protected virtual void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ViewModel.NavigationButtonBackClickedCommand.Execute(null);
        }

        internal void SetTextOptionsForSpinner(int spinnerId, int arrayId, string value = null)
        {
            var items = Resources.GetStringArray(arrayId);

            var spinner = FindViewById<Spinner>(spinnerId);

            spinner.Adapter = new ArrayAdapter<string>(this, Resource.Layout.layout_spinner_item, items);

            if(!string.IsNullOrEmpty(value))
            {
                // The selection is the text's index plus one: with items A and B and value B,
                // position 2 is selected, and a value not in the array gives position 0.
                spinner.SetSelection(items.ToList().IndexOf(value) + 1);
            }
        }
	}
}
