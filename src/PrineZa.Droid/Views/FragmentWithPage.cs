/*
 * Pairs a support-library fragment with an integer page, so one fragment can stand for several
 * navigation destinations.
 */
namespace PrineZa.Droid.Views
{
    public class FragmentWithPage
    {
        public FragmentWithPage(Android.Support.V4.App.Fragment fragment, int page)
        {
            Fragment = fragment;
            Page = page;
        }

        public Android.Support.V4.App.Fragment Fragment { get; set; }

        public int Page { get; set; }
    }
}
