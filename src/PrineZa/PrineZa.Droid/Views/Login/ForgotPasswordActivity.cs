/*
 * Drives a forgot-password screen. A button click copies the email and username fields into the
 * view model and runs its submit command. Enter or Done on the username field triggers the same
 * click. The view model reports back through PropertyChanged: loading state drives a
 * non-cancelable progress dialog, errors show an alert, and the reset result shows an alert whose
 * OK navigates back. The subscription is removed in OnDestroy.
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
    [Activity(Label = "Fogot Password", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ForgotPasswordActivity : RBNavigationActivity<ForgotPasswordViewModel>
    {
        /// <summary>
        /// Non-null only between IsLoading turning true and turning false; LoadingText updates are
        /// applied only while it is set.
        /// </summary>
        ProgressDialog progressDialog;
        public ForgotPasswordActivity() : base(Resource.Layout.ForgotPasswordScreen) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Title;

            // Both fields are sampled only at click time; the view model is not updated as the
            // user types.
            FindViewById<Button>(Resource.Id.buttonForgotPassword).Click += (a, b) =>
            {
                ViewModel.EmailAddress = FindViewById<EditText>(Resource.Id.editTextUserEmailAddress).Text;
                ViewModel.Username = FindViewById<EditText>(Resource.Id.editTextUserSLEXUserName).Text;
                // The submit command takes no parameter and relies on the EmailAddress and
                // Username just assigned.
                ViewModel.SubmitClickedCommand.Execute(null);
            };
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Removing first keeps a single handler attached if OnCreate runs again on this
            // instance.
            FindViewById<EditText>(Resource.Id.editTextUserSLEXUserName).EditorAction -= ForgotPasswordActivity_EditorAction;
            FindViewById<EditText>(Resource.Id.editTextUserSLEXUserName).EditorAction += ForgotPasswordActivity_EditorAction;
            // Makes the keyboard offer a Done action on the username field, which the editor
            // handler treats as submit.
            FindViewById<EditText>(Resource.Id.editTextUserSLEXUserName).ImeOptions = ImeAction.Done;
        }
        void ForgotPasswordActivity_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Accepts either the first key-down of a hardware Enter (repeat count 0, so holding
            // the key does not resubmit) or the IME Done action.
            if (((e != null) && (e.Event != null) && ((e.Event.KeyCode == Keycode.Enter) && (e.Event.Action == KeyEventActions.Down) && (0 == e.Event.RepeatCount))) || (e.ActionId == ImeAction.Done))
            {
                ((InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService)).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                // Routes through the button's Click handler so the fields are read the same way as
                // on a tap.
                FindViewById<Button>(Resource.Id.buttonForgotPassword).PerformClick();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaching stops view model changes from reaching this destroyed activity and stops
            // the view model's event from holding a reference to it.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        void ViewModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each notification is logged with the property name and the activity's type name
            // before being dispatched below.
            Console.WriteLine(string.Format("****** Property Changed for {0} in {1}", e.PropertyName, this.GetType().Name));
            switch (e.PropertyName)
            {
                
                case "LoadingText":
                    {
                        if (progressDialog != null)
                        {
                            progressDialog.SetMessage(ViewModel.LoadingText);
                        }
                        break;
                    }
                case "IsLoading":
                    if (ViewModel.IsLoading)
                    {
                        // Shown on the activity the base class reports as current. The dialog
                        // cannot be cancelled by Back or an outside touch, so it stays until
                        // IsLoading becomes false.
                        progressDialog = new Android.App.ProgressDialog(RBActivityBase.CurrentActivity);
                        progressDialog.Indeterminate = true;
                        progressDialog.SetMessage(ViewModel.LoadingText);
                        progressDialog.SetCancelable(false);
                        progressDialog.SetCanceledOnTouchOutside(false);
                        progressDialog.Show();
                    }
                    else
                    {
                        // A false IsLoading with no dialog open is ignored.
                        if (progressDialog != null)
                        {
                            progressDialog.Dismiss();
                            progressDialog = null;
                        }
                    }
                    break;
                case "ErrorMessage":
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetTitle(ViewModel.ErrorMessage.Title);
                        // The empty handler means OK only closes the error alert; the screen stays
                        // open for another attempt.
                        builder.SetPositiveButton("OK", (a, b) => { });
                        builder.SetMessage(ViewModel.ErrorMessage.Message);
                        builder.Create().Show();
                    }
                    break;
                // Success and failure share one alert, with only the message chosen by the flag.
                // For example, a false flag shows NotSuccessMessage, yet OK still navigates back.
                // Either outcome leaves the screen after OK.
                case "IsPasswordResetSuccessfull":
                    {
                        var builder = new AlertDialog.Builder(this);
                        builder.SetTitle(ViewModel.Title);
                        builder.SetPositiveButton("OK", (a, b) => { ViewModel.NavigationService.GoBack();});
                        var message = ViewModel.IsPasswordResetSuccessfull ? ViewModel.SuccessMessage : ViewModel.NotSuccessMessage;
                        builder.SetMessage(message);
                        builder.Create().Show();
                        break;
                    }
            }
        }
    }
}
