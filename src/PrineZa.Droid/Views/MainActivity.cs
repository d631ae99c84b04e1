/*
 * The main drawer screen, whose view model is fetched from Locator on every access. OnCreate lets
 * the base class subscribe to the view model first. It then starts App Center and reports any
 * crash from the previous session on a background task. Next it inflates nav_layout before
 * SetupNavLayoutMenu and SetupFragments, both of which look up views inside it, and finally fills
 * the drawer header from the view model. The add button and Back are routed through the fragment
 * now on screen and an optional AllowBackPress check.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.Design.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using SymeFen.Core;
using Microsoft.AppCenter;
using Fragment = Android.Support.V4.App.Fragment;
using Microsoft.AppCenter.Crashes;
using SymeFen.App;
using PrineZa.Core.ViewModels;
using PrineZa.Core.Models;
using PrineZa.Droid.Views.Profile;
using PrineZa.Core.Services;
using PrineZa.Droid.Views.ValdaZaner;
using PrineZa.Droid.Views;
using PrineZa.Droid.Views.Help;
using PrineZa.Droid.Views.Location;
using PrineZa.Droid.Views.Services;
using PrineZa.Droid.Views.Navigation;


namespace PrineZa.Droid.Views
{
    [Activity(Label = "My Move Planner", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : RBNavLayoutActivity<MyValdaZanerViewModel>
    {
        public override MyValdaZanerViewModel ViewModel => Locator.GetViewModel<MyValdaZanerViewModel>();

        /// <summary>
        /// Optional veto on Back. When it is set and returns false, the press is swallowed. When it
        /// is null, Back falls through to the base class's drawer and history handling.
        /// </summary>
        public Func<bool> AllowBackPress { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AppCenter.Start("<appcenter-app-secret>", typeof(Analytics), typeof(Crashes));

            // the last session's crash report is read off the UI thread, which must not wait for it
            Task.Run(async () =>
            {
                if (await Crashes.HasCrashedInLastSessionAsync())
                {
                    var crashReport = await Crashes.GetLastSessionCrashReportAsync();

                    // A report without an exception still logs an event, but with no properties.
                    // Otherwise the exception is tracked, its message becomes part of the event
                    // name, and the report id and stack trace are attached as properties.
                    if (crashReport.Exception == null)
                    {
                        Analytics.TrackEvent("AppCrashedInLastLaunch: Crash Report Exception is Null", null);
                    }
                    else
                    {
                        Crashes.TrackError(crashReport.Exception);

                        Dictionary<string, string> crashProperties = new Dictionary<string, string>();
                        crashProperties.Add("CrashId", crashReport.Id);
                        crashProperties.Add("StackTrace", crashReport.Exception.StackTrace);

                        Analytics.TrackEvent($"AppCrashedInLastLaunch: {crashReport.Exception.Message}", crashProperties);
                    }
                }
            });

            // This must come before the two setup calls, which find the toolbar, the drawer and
            // MainFrame inside this layout.
            SetContentView(Resource.Layout.nav_layout);

            SetupNavLayoutMenu();
            SetupFragments();

            var profile = ViewModel.CustomerProfile;

            SetTextViewText(Resource.Id.profile_name, $"{profile.FirstName} {profile.LastName}");
            // "C" formats with the current culture's currency symbol and decimals. A missing move
            // date leaves the date field empty rather than showing a default date.
            SetTextViewText(Resource.Id.menu_total, $"{ViewModel.MoveSummary.Total:C}");
            SetTextViewText(Resource.Id.menu_remaining, $"{ViewModel.MoveSummary.Remaining:C}");
            SetTextViewText(Resource.Id.menu_movedate, ViewModel.MoveSummary.MoveDate.HasValue ? ViewModel.MoveSummary.MoveDate.Value.ToString("dd MMM yyyy") : "");

            //also save to this
            Locator.GetViewModel<CustomerProfileViewModel>().CustomerProfile = profile;
        }

        public void SetTextViewText(int id, string text)
        {
            FindViewById<TextView>(id).Text = text;
        }

        /// <summary>
        /// Only the planner fragment reacts. Because the comparison is on the exact type, any other
        /// fragment, including a subclass, ignores the add button.
        /// </summary>
        public override void AddButtonClicked()
        {
            if (mCurrentFragment.Fragment.GetType() == typeof(ValdaZanerFragment))
            {
                ((ValdaZanerFragment)mCurrentFragment.Fragment).AddButtonClicked();
            }
        }


        public override void OnBackPressed()
        {
            if (AllowBackPress == null || AllowBackPress())
                base.OnBackPressed();
        }
    }
}
