/*
 * Launcher entry point. If the app's task is already running, it hands control back to it.
 * Otherwise it builds the navigation service's map from string keys to screen types, registers
 * that service and a dialog service in SimpleIoc, and opens the login screen. NoHistory drops the
 * splash from the back stack once it moves on.
 */
using Android.OS;
using Android.App;
using Android.Content;
using SymeFen.Platform;
using SymeFen.Core;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using PrineZa.Droid.Platform.MvvmLight;

namespace PrineZa.Droid.Views
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round", Label = "PrineZa", NoHistory = true)]
    public class SplashScreenActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the launcher starts this activity into a task that already has other activities
            // below it, finishing at once returns the user to where they were instead of
            // restarting at login.
            if (!IsTaskRoot
                && Intent.HasCategory(Intent.CategoryLauncher)
                && Intent.Action != null && Intent.Action.Equals(Intent.ActionMain))
            {
                Finish();
                return;
            }

            // Registration is skipped whenever Initializer already reports initialization, so the
            // SimpleIoc registrations in the callback are not repeated; when the callback itself
            // runs is decided by Initializer.
            if (!Initializer.IsInitialized())
            {
                Initializer.Initialize(this, () =>
                {
                    var nav = new RBNavigationService();

                    // Each string key is paired with one Android type; the targets include
                    // activities, fragments and a dialog.
                    nav.Configure("LoginView", typeof(Login.LoginActivity));
                    nav.Configure("ForgotPasswordView", typeof(Login.ForgotPasswordActivity));
                    nav.Configure("ForgotUsernameView", typeof(Login.ForgotUsernameActivity));
                    nav.Configure("PrivacyPolicyView", typeof(Login.PrivacyPolicyActivity));
                    nav.Configure("TermsAndConditionsPolicyView", typeof(TermsAndConditionsActivity));
                    nav.Configure("MyValdaZanerView", typeof(MainActivity));
                    nav.Configure("CustomerProfileView", typeof(Views.Profile.ProfileFragment));
                    nav.Configure("TaskItemDetailView", typeof(Views.ValdaZaner.TaskDetailsFragment));
                    nav.Configure("MilestoneItemDetailsView", typeof(Views.ValdaZaner.MilestoneDetailsFragment));
                    nav.Configure("BudgetDetailsView", typeof(Views.ValdaZaner.BudgetDetailsActivity));
                    nav.Configure("BudgetDetailItemView", typeof(Views.ValdaZaner.NewBudgetItemActivity));
                    nav.Configure("UserAcceptancePolicyView", typeof(Views.Login.UserAcceptanceActivity));
                    nav.Configure("UserAcceptancePolicyDetailsView", typeof(Views.Login.UserAcceptanceDetailsActivity));
                    nav.Configure("PersonalBudgetView", typeof(Views.ValdaZaner.PersonalBudgetActivity));
                    nav.Configure("BankDetailsItemView", typeof(Views.Profile.BankingDetailsActivity));
                    nav.Configure("MyServiceItemView", typeof(Views.ValdaZaner.MyServicesDetailsFragment));
                    nav.Configure("RecommendedServicesView", typeof(Views.ValdaZaner.RecommendedServiceActivity));
                    nav.Configure("SpecialOfferView", typeof(Views.Services.SpecialOfferDetailsActivity));
                    nav.Configure("SupplierDetailsView", typeof(Views.SupplierDetailsActivity));
                    nav.Configure("CheckImageView", typeof(Views.Profile.CheckImageDialog));
                    nav.Configure("RateSupplierView", typeof(Views.ValdaZaner.MyServicesSuppliersRateSupplierActivity));
                    nav.Configure("ChangePasswordView", typeof(Views.Login.ChangePasswordActivity));
                    nav.Configure("PasswordExpiredView", typeof(Views.Login.PasswordExpiredActivity));

                    // The factory returns the single configured instance, so every resolution
                    // through it yields the map built above.
                    SimpleIoc.Default.Register<IRBNavigationService>(() => nav);
                    SimpleIoc.Default.Register<IDialogService>(() => new RBDialogService());
                });
            }

            // Runs on every start that was not finished early, whether or not initialization
            // happened during this call.
            StartActivity(typeof(Views.Login.LoginActivity));
        }
    }
}
