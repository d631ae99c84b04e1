/*
 * Shows a portrait-only screen that decodes a JPEG embedded in the assembly holding App and puts
 * it in its image view; the toolbar's navigation button closes it as a modal dialog through the
 * view model.
 */
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using SymeFen;

namespace PrineZa.Droid.Views.Profile
{
    /// <summary>
    /// Listing orientation and screen-size changes keeps Android from recreating the activity on
    /// those changes.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    class CheckImageDialog : RBNavigationActivity<BankDetailItemViewModel>
    {
        public CheckImageDialog() : base(Resource.Layout.check_image_dialog)
        {
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            var imageStreamReference = @"PrineZa.Droid.Resources.Telvolia.check-image.jpg";
            // The stream stays open until the asynchronous decode finishes, then the using block
            // disposes it.
            using (var imageStream = Assembly.GetAssembly(typeof(App)).GetManifestResourceStream(imageStreamReference))
            {
                var img = await BitmapFactory.DecodeStreamAsync(imageStream);
                var imageControl = FindViewById<ImageView>(Resource.Id.imageCtrl);
                imageControl.SetImageBitmap(img);
            }
        }

        protected override void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Closing goes through the view model's navigation service.
            ViewModel.NavigationService.DismissModalDialog();
        }
    }
}
