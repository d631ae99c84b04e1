using System.ComponentModel;
using Android.App;
using Android.OS;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace PrineZa.Droid.Platform.Views
{
    /// <summary>
    /// A page activity that shows its view model's loading text while it loads and its error messages
    /// </summary>
    public abstract class RBLoadingNavigationActivity<T> : RBNavigationActivity<T> where T : SymeFen.Core.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Non-null only while a loading dialog is showing. It is set when IsLoading turns true and
        /// cleared when it turns false.
        /// </summary>
        ProgressDialog progressDialog;

        protected RBLoadingNavigationActivity(int layout) : base(layout) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Title;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnDestroy()
        {
            // Unsubscribe first so later view model changes no longer reach this destroyed
            // activity. Then close any loading dialog still open on its window.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            progressDialog?.Dismiss();
            base.OnDestroy();
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LoadingText":
                    // Only an open dialog is updated. A dialog created later picks up the current
                    // text when it is built.
                    progressDialog?.SetMessage(ViewModel.LoadingText);
                    break;
                case "IsLoading":
                    // The null check keeps repeated IsLoading=true notifications from stacking a
                    // second dialog over the first.
                    if (ViewModel.IsLoading && progressDialog == null)
                    {
                        progressDialog = new ProgressDialog(this);
                        progressDialog.Indeterminate = true;
                        progressDialog.SetMessage(ViewModel.LoadingText);
                        // The user cannot dismiss it. Only IsLoading turning false closes it.
                        progressDialog.SetCancelable(false);
                        progressDialog.Show();
                    }
                    else if (!ViewModel.IsLoading && progressDialog != null)
                    {
                        progressDialog.Dismiss();
                        progressDialog = null;
                    }
                    break;
                case "ErrorMessage":
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle(ViewModel.ErrorMessage.Title);
                    builder.SetMessage(ViewModel.ErrorMessage.Message);
                    builder.SetPositiveButton("OK", (a, b) => { });
                    builder.Create().Show();
                    break;
                case "Title":
                    SupportActionBar.Title = ViewModel.Title;
                    break;
            }
            // Subclasses are called for every property, including the four above, after the
            // built-in handling.
            HandleViewModelChanged(e.PropertyName);
        }

        protected virtual void HandleViewModelChanged(string propertyName)
        {
        }
    }
}
