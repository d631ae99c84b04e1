/*
 * Drives a change-password screen. A button click copies the old, new and confirm password fields
 * into the view model and executes its change command. Pressing Enter or the keyboard's Done
 * action on the confirm field hides the keyboard and performs that same click, so both paths
 * submit the same way. Results come back through the view model's PropertyChanged event: an error
 * becomes an alert, and the loading flag shows or dismisses a progress dialog that is kept in a
 * field between events.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using SymeFen.Core;
using Android.Support.V7.App;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace PrineZa.Droid.Views.Login
{
    /// <summary>
    /// Declaring ScreenSize and Orientation as handled configuration changes stops Android from
    /// recreating the activity on those changes. The view model subscription and any open progress
    /// dialog therefore carry over.
    /// </summary>
    [Activity(Label = "Change Password", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ChangePasswordActivity : RBNavigationActivity<ChangePasswordViewModel>
    {
        /// <summary>
        /// Set when IsLoading turns true and cleared when it turns false, so it is null whenever no
        /// progress dialog is showing.
        /// </summary>
        ProgressDialog progressDialog;
        /// <summary>
        /// The FindViewById calls in OnCreate expect this layout to be the content view once
        /// base.OnCreate returns.
        /// </summary>
        public ChangePasswordActivity() : base(Resource.Layout.ChangePasswordScreen) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Title;
            // The fields are read only when the button is clicked, not bound, so the view model
            // sees the typed values only at submission time.
            FindViewById<Button>(Resource.Id.buttonChangePassword).Click += (a, b) =>
            {
                ViewModel.OldPassword = FindViewById<EditText>(Resource.Id.editTextUserOldPassword).Text;
                ViewModel.NewPassword = FindViewById<EditText>(Resource.Id.editTextUserNewPassword).Text;
                ViewModel.ConfirmPassword = FindViewById<EditText>(Resource.Id.editTextUserConfirmPassword).Text;
                // The command gets no parameter; it works from the three properties assigned just
                // above.
                ViewModel.ChangePasswordCommandTappedCommand.Execute(null);
            };
            FindViewById<TextView>(Resource.Id.ChangePasswordHeaderTextView).Text = ViewModel.GetResourceString("lblHeaderText");
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Removing before adding keeps a single subscription if this runs again on the same
            // instance. Removing a handler that was never attached does nothing.
            FindViewById<EditText>(Resource.Id.editTextUserConfirmPassword).EditorAction -= ChangePasswordActivity_EditorAction;
            FindViewById<EditText>(Resource.Id.editTextUserConfirmPassword).EditorAction += ChangePasswordActivity_EditorAction;
        }

        /// <summary>
        /// Fires on a hardware Enter key-down with repeat count 0, or on the IME Done action. The
        /// key-up of the same press and auto-repeats while Enter is held fail the check, so one
        /// press submits once.
        /// </summary>
        void ChangePasswordActivity_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (((e != null) && (e.Event != null) && ((e.Event.KeyCode == Keycode.Enter) && (e.Event.Action == KeyEventActions.Down) && (0 == e.Event.RepeatCount))) || (e.ActionId == ImeAction.Done))
            {
                ((InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService)).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                // Goes through the button's Click handler, so keyboard submission reads the fields
                // exactly as a tap would.
                FindViewById<Button>(Resource.Id.buttonChangePassword).PerformClick();
            }
        }

        /// <summary>
        /// The case labels must match the view model's property names exactly; any other name is
        /// logged and ignored.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            Console.WriteLine(string.Format("****** Property Changed for {0} in {1}", e.PropertyName, this.GetType().Name));
            switch (e.PropertyName)
            {
                case "ErrorMessage":
                    {
                        var alert = new AlertDialog.Builder(this);
                        alert.SetTitle(ViewModel.ErrorMessage.Title);
                        // The OK handler is empty, so tapping it only closes the alert.
                        alert.SetPositiveButton("OK", (a, b) => { });
                        alert.SetMessage(ViewModel.ErrorMessage.Message);
                        alert.Create().Show();
                        break;
                    }
                case "LoadingText":
                    {
                        // Text that changes before a dialog exists is not lost: the dialog picks
                        // up the current LoadingText when it is created.
                        if (progressDialog != null)
                        {
                            progressDialog.SetMessage(ViewModel.LoadingText);
                        }
                        break;
                    }
                case "IsLoading":
                    if (ViewModel.IsLoading)
                    {
                        // Hosted on the activity the base class reports as current, not on this
                        // instance. It cannot be cancelled with Back or an outside touch, so only
                        // IsLoading turning false closes it.
                        progressDialog = new Android.App.ProgressDialog(RBActivityBase.CurrentActivity);
                        progressDialog.Indeterminate = true;
                        progressDialog.SetMessage(ViewModel.LoadingText);
                        progressDialog.SetCancelable(false);
                        progressDialog.SetCanceledOnTouchOutside(false);
                        progressDialog.Show();
                    }
                    else
                    {
                        // Guards against IsLoading turning false without an earlier true.
                        if (progressDialog != null)
                        {
                            progressDialog.Dismiss();
                            // Clearing the field stops later LoadingText changes from touching the
                            // dismissed dialog.
                            progressDialog = null;
                        }
                    }
                    break;
            }
        }
    }
}
