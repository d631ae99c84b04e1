using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using com.refractored;

namespace PrineZa.Droid.Views.Help
{
	public class HelpFragment : RBFragment<HelpViewModel>
	{
		public HelpFragment () : base (Resource.Layout.Help)
		{
		}

		public override View OnCreateView ( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
		{
			return base.OnCreateView (inflater, container, savedInstanceState);
		}

		public override void HandleLoadedData ()
		{
			this.SetupPage ();
		}

		public override void SetBinding ( View v )
		{
			// add checks here because this is called every time fragment visiblity changes
			if (string.IsNullOrEmpty (ViewModel.FAQHtml)) {
				ViewModel.GetFaqCommand.Execute (null);
				return; // return because this method is called again once Items are updated in the viewmodel
			}

			SetupPage ();
		}

		public void SetupPage ()
		{

			var adapter = new SimplePageAdapter (ChildFragmentManager);
			adapter.AddFragment ("Customer Support", new CustomerSupportFragment ());
			adapter.AddFragment ("FAQs", new FaqFragment ());

			var viewpager = _view.FindViewById<ViewPager> (Resource.Id.viewpager);

			viewpager.Adapter = adapter;
			
			// hook the tabs up to the viewpager
			_view.FindViewById<PagerSlidingTabStrip> (Resource.Id.tabs).SetViewPager (viewpager);
			

		}
	}
}
