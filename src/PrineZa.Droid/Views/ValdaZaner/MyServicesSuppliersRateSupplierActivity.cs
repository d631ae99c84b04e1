/*
 * Lets the user rate an assigned supplier with one to five stars and a comment. The spinner and
 * the comment box are filled from the view model on creation and write back on every change. The
 * save menu item runs the save command, and the shared menu's delete item is hidden.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MyServicesSuppliersRateSupplierActivity : RBLoadingNavigationActivity<RateSupplierViewModel>
    {
        public MyServicesSuppliersRateSupplierActivity() : base(Resource.Layout.MyServicesSuppliersRateSuppliers) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            FindViewById<TextView>(Resource.Id.my_services_suppliers_rate_suppliers_supplier_name).Text = ViewModel.SupplierForAssign.Name;
            var rating = FindViewById<Spinner>(Resource.Id.my_services_suppliers_rate_suppliers_rating);
            rating.Adapter = new ArrayAdapter<string>(this, Resource.Layout.layout_spinner_item, new[] { "1 star", "2 stars", "3 stars", "4 stars", "5 stars" });
            rating.SetSelection((int)ViewModel.Rating);
            // Spinner positions 0 to 4 map to ratings 1 to 5; for example, position 2, shown as 3
            // stars, stores 3.
            rating.ItemSelected += (sender, e) => ViewModel.Rating = e.Position + 1;
            var comment = FindViewById<EditText>(Resource.Id.my_services_suppliers_rate_suppliers_comment);
            comment.Text = ViewModel.Comment;
            // The handler is attached after the initial text is set, so loading the comment does
            // not write it back.
            comment.TextChanged += (sender, e) => ViewModel.Comment = comment.Text;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.task_detail_menu, menu);
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.task_detail_save)
                ViewModel.SaveRatingTappedCommand.Execute(null);
            // The base implementation is called for every item, including after save has been
            // handled.
            return base.OnOptionsItemSelected(item);
        }
    }
}
