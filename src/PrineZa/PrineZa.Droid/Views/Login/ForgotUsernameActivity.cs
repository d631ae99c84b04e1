/*
 * Drives a forgot-username screen. Clicking the submit button, or pressing Enter or Done on the
 * email field, copies the email into the view model and runs its submit command. Changes raised by
 * the view model drive a progress dialog while loading and alerts for errors and for the reminder
 * result. Unlike the password reset screen, the result alert's OK leaves the user on this screen.
 * The subscription is removed in OnDestroy.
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
    [Activity(Label = "Forgot Username", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ForgotUsernameActivity : RBNavigationActivity<ForgotUsernameViewModel>
    {
        /// <summary>
        /// Created when IsLoading turns true and set back to null on dismissal, so a non-null value
        /// means a dialog is showing.
        /// </summary>
        ProgressDialog progressDialog;
        /// <summary>
        /// Reused by both alert cases; each notification replaces it with a new builder, so it
        /// holds only the last alert built.
        /// </summary>
        AlertDialog.Builder builder;
        public ForgotUsernameActivity() : base(Resource.Layout.ForgotUsernameScreen) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Title;

            // The email text is read at click time only, just before the command runs.
            FindViewById<Button>(Resource.Id.buttonForgotUsername).Click += (a, b) =>
            {
                ViewModel.EmailAddress = FindViewById<EditText>(Resource.Id.editTextUserFUEmailAddress).Text;
                ViewModel.SubmitClickedCommand.Execute(null);
            };
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // Removing before adding leaves exactly one handler on the email field even if
            // OnCreate runs twice.
            FindViewById<EditText>(Resource.Id.editTextUserFUEmailAddress).EditorAction -= ForgotUsernameActivity_EditorAction;
            FindViewById<EditText>(Resource.Id.editTextUserFUEmailAddress).EditorAction += ForgotUsernameActivity_EditorAction;
        }

        void ForgotUsernameActivity_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // True for the first Enter key-down (not its key-up or auto-repeats) or for the IME
            // Done action, so one press submits once.
            if (((e != null) && (e.Event != null) && ((e.Event.KeyCode == Keycode.Enter) && (e.Event.Action == KeyEventActions.Down) && (0 == e.Event.RepeatCount))) || (e.ActionId == ImeAction.Done))
            {
                ((InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService)).HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
                // Performing the click reuses the button handler, so keyboard and tap submissions
                // take the same path.
                FindViewById<Button>(Resource.Id.buttonForgotUsername).PerformClick();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing keeps the view model from calling into, and holding on to, this
            // destroyed activity.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        void ViewModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            Console.WriteLine(string.Format("****** Property Changed for {0} in {1}", e.PropertyName, this.GetType().Name));
            switch(e.PropertyName)
            {

                case "LoadingText":
                    {
                        // With no dialog open, the new text is applied when the next dialog is
                        // created from LoadingText.
                        if (progressDialog != null)
                        {
                            progressDialog.SetMessage(ViewModel.LoadingText);
                        }
                        break;
                    }
                case "IsLoading":
                    if (ViewModel.IsLoading)
                    {
                        // Uses the base class's current activity as host. It is non-cancelable, so
                        // only IsLoading turning false can remove it.
                        progressDialog = new Android.App.ProgressDialog(RBActivityBase.CurrentActivity);
                        progressDialog.Indeterminate = true;
                        progressDialog.SetMessage(ViewModel.LoadingText);
                        progressDialog.SetCancelable(false);
                        progressDialog.SetCanceledOnTouchOutside(false);
                        progressDialog.Show();
                    }
                    else
                    {
                        // Handles IsLoading going false without an earlier true.
                        if (progressDialog != null)
                        {
                            progressDialog.Dismiss();
                            progressDialog = null;
                        }
                    }
                    break;
                case "ErrorMessage":
                    {
                        builder = new AlertDialog.Builder(this);
                        builder.SetTitle(ViewModel.ErrorMessage.Title);
                        builder.SetPositiveButton("OK", (a, b) => { });
                        builder.SetMessage(ViewModel.ErrorMessage.Message);
                        builder.Create().Show();
                    }
                    break;
                // The flag picks between SuccessMessage and NotSuccessMessage. OK only closes the
                // alert and navigates nowhere.
                case "IsUsernameReminderSuccessfull":
                    {
                        var message = ViewModel.IsUsernameReminderSuccessfull ? ViewModel.SuccessMessage : ViewModel.NotSuccessMessage;
                        builder = new AlertDialog.Builder(this);
                        builder.SetTitle(ViewModel.Title);
                        builder.SetPositiveButton("OK", (a, b) => { });
                        builder.SetMessage(message);
                        builder.Create().Show();
                        break;
                    }
            }
        }
    }
}
