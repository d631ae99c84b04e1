/*
 * Base class for support-library fragments bound to a view model of type T, which is fetched from
 * SymeFen.App.Locator on every access. It inflates the layout id passed to the constructor and
 * calls SetBinding after inflation and again after view state is restored. It listens to the view
 * model's PropertyChanged from OnCreate to OnDestroy. IsLoading drives a progress dialog and
 * LoadingText updates that dialog's message. Subclasses hook in through SetBinding,
 * HandleViewModelChanged, HandleLoadedData, GetTitle and SetPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using SymeFen;
using SymeFen.Core;
using Android.Support.V4.App;
using Android.Net;
using Android.Support.V7.App;

namespace PrineZa.Droid.Platform.Views
{
	public interface IRBFragment
	{
		string GetTitle(int page);
		void SetPage(int page);
	}

	public abstract class RBFragment<T> : Android.Support.V4.App.Fragment, IRBFragment where T : SymeFen.Core.ViewModels.ViewModelBase
	{
		int _layout;
		/// <summary>
		/// The field is static in a generic class, so there is one dialog slot per closed type
		/// RBFragment&lt;T&gt;, shared by all fragments that use the same T.
		/// </summary>
		protected static ProgressDialog progressDialog;
		internal View _view;
		public T ViewModel
		{
			get
			{
				// Nothing is cached here, so each access asks the locator again.
				return SymeFen.App.Locator.GetViewModel<T>();
			}
		}

		[global::Android.Runtime.PreserveAttribute()]
		public RBFragment(int layout)
			: base()
		{
			_layout = layout;
		}

		[global::Android.Runtime.PreserveAttribute()]
		public RBFragment()
			: base()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				// Any exception from base creation or from the subscription is swallowed. The
				// fragment then receives no view-model updates.
				this.HasOptionsMenu = true;
				base.OnCreate(savedInstanceState);

				ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			}
			catch (Exception ex)
			{

			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Property changes are ignored while the fragment is detached or its activity is gone,
			// so no dialog is touched without a live host.
			if (Activity == null || Activity.IsDestroyed || !IsAdded)
				return;

			switch (e.PropertyName)
			{
				case "LoadingText":
					if (progressDialog != null && progressDialog.IsShowing)
					{
						progressDialog.SetMessage(ViewModel.LoadingText);
					}
					break;
				case "IsLoading":
					if (ViewModel.IsLoading)
					{
                        // A dialog is created only when none exists, so repeated IsLoading=true
                        // notifications show one dialog. It is attached to
                        // RBActivityBase.CurrentActivity, not to this fragment's Activity.
                        if(progressDialog == null)
                        {
                            progressDialog = new ProgressDialog(SymeFen.Core.RBActivityBase.CurrentActivity);
							
                            progressDialog.Indeterminate = true;
                            progressDialog.SetMessage(ViewModel.LoadingText);
                            progressDialog.SetCancelable(false);
                            progressDialog.SetCanceledOnTouchOutside(false);
                            progressDialog.Show();
                        }
					}
					else
					{
						if (progressDialog != null && progressDialog.IsShowing)
						{
							// Errors from Dismiss are ignored. The field is cleared either way, so
							// the next load creates a new dialog, and HandleLoadedData runs after
							// every IsLoading=false.
							try
							{
								progressDialog.Dismiss();
							}
							catch (Exception) { }
						}
						progressDialog = null;
						HandleLoadedData();
					}
					break;
			}
			// Runs for every property name, after the built-in LoadingText and IsLoading handling.
			HandleViewModelChanged(sender, e);
		}

		public virtual void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
		{

		}

		public virtual void HandleLoadedData()
		{

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(_layout, container, false);
			_view = view;
			this.SetBinding(view);
			return view;
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			// SetBinding may run twice for the same view, once from OnCreateView and once here, so
			// overrides must cope with repeated calls.
			this.SetBinding(_view);
			base.OnViewStateRestored(savedInstanceState);
		}

		public virtual void SetBinding(View v)
		{

		}

		internal void SetTextOptionsForSpinner(View v, int spinnerId, List<string> values, string value = null)
		{
			var spinner = v.FindViewById<Spinner>(spinnerId);

			spinner.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.layout_spinner_item, values);

			if (!string.IsNullOrEmpty(value))
			{
				var index = values.IndexOf(value);
				// Selects the position one past the value's list index. For example, "B" in [A, B,
				// C] has index 1, so position 2 is selected. An empty or missing value leaves the
				// selection unchanged.
				if (index != -1)
					spinner.SetSelection(index + 1);
			}
		}

		internal void SetTextOptionsForSpinner(View v, int spinnerId, int arrayId, string value = null)
		{
			// Converts the string-array resource to a list and reuses the list overload, so the
			// same +1 selection offset applies.
			var items = Resources.GetStringArray(arrayId);
			SetTextOptionsForSpinner(v, spinnerId, items.ToList(), value);
		}

		internal void SetTextOptionsForSpinner(Spinner s, List<string> values, string value = null)
		{
			s.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.layout_spinner_item, values);

			if (!string.IsNullOrEmpty(value))
			{
				var index = values.IndexOf(value);
				// Uses the same +1 offset as the view-and-id overload.
				if (index != -1)
					s.SetSelection(index + 1);
			}
		}

		internal void SetTextOptionsForSpinner(Spinner s, int arrayId, string value = null)
		{
			var items = Resources.GetStringArray(arrayId);
			SetTextOptionsForSpinner(s, items.ToList(), value);
		}

		public virtual string GetTitle(int page)
		{
			// The page argument is ignored, and the view model's title is returned for every page.
			return ViewModel.Title;
		}

		public virtual void SetPage(int page)
		{
			
		}

		protected void TryHideKeyboard()
		{
			try
			{
				// Any failure is swallowed, including the case with no focused view, where
				// CurrentFocus is null.
				var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				inputMethodManager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
			}
			catch(Exception e)
			{
			}
		}
	}
}
