/*
 * Runs the sign-in screen: it keeps the typed user name and password, signs in through
 * LoginService and then prepares the app for that user. After a successful sign-in it loads the
 * customer profile and fetches the policies the user has not yet accepted. It then registers the
 * device to the user in analytics and resets the MyValdaZaner and explore-location view models
 * before navigating. The other commands only log a checkpoint and navigate to the password help,
 * privacy policy or terms pages by page key.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace PrineZa.Core.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        public LoginViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        // <PropertyResource name="Username" type="string">
        public const string UsernamePropertyName = "Username";
        private string _Username = string.Empty;
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                // Set raises a change notice only when the value differs.
                Set(() => Username, ref _Username, value);
            }
        }

        // <PropertyResource name="Password" type="string">
        public const string PasswordPropertyName = "Password";
        private string _Password = string.Empty;
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                Set(() => Password, ref _Password, value);
            }
        }

        #region Commands

        private RelayCommand _LoginCommand;
        public RelayCommand LoginCommand
        {
            get
            {
                return _LoginCommand ?? (_LoginCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("LoginCommand");
                    // Uses the container's LoginService and leaves the current page in place.
                    await AttemptLogin(SimpleIoc.Default.GetInstance<LoginService>(), false);
                }));
            }
        }

        private RelayCommand _ForgotPasswordCommand;
        public RelayCommand ForgotPasswordCommand
        {
            get
            {
                return _ForgotPasswordCommand ?? (_ForgotPasswordCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("ForgotPasswordCommand");
                    NavigationService.NavigateTo("ForgotPasswordView");
                }));
            }
        }

        private RelayCommand _ForgotUsernameCommand;
        public RelayCommand ForgotUsernameCommand
        {
            get
            {
                return _ForgotUsernameCommand ?? (_ForgotUsernameCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("ForgotUsernameCommand");
                    NavigationService.NavigateTo("ForgotUsernameView");
                }));
            }
        }

        private RelayCommand _PrivacyPolicyCommand;
        public RelayCommand PrivacyPolicyCommand
        {
            get
            {
                return _PrivacyPolicyCommand ?? (_PrivacyPolicyCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("PrivacyPolicyCommand");
                    NavigationService.NavigateTo("PrivacyPolicyView");
                }));
            }
        }

        private RelayCommand _TermsAndConditionsCommand;
        public RelayCommand TermsAndConditionsCommand
        {
            get
            {
                return _TermsAndConditionsCommand ?? (_TermsAndConditionsCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("TermsAndConditionsCommand");
                    NavigationService.NavigateTo("TermsAndConditionsPolicyView");
                }));
            }
        }

        #endregion

        /// <summary>
        /// Signs in with <see cref="Username"/> and <see cref="Password"/>, loads the profile and goes to the policies
        /// still to accept or to the move planner; an expired password goes to its change.
        /// </summary>
        /// <param name="closeCurrentPage">the page in front of the login (the expired password's) is closed first</param>
        public async Task AttemptLogin(LoginService loginService, bool closeCurrentPage)
        {
            // The user name may not be blank, but a password made only of spaces passes and is
            // sent untrimmed, while the user name is trimmed.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password))
            {
                await ShowOk(1);
                return;
            }

            IsLoading = true;
            LoadingText = GetResourceString("lblSigningIn");
            try
            {
                var login = await loginService.Login(Username.Trim(), Password);
                if (login.Error != null)
                {
                    var ex = login.Error as ApiException;
                    // The expired-password case is recognized by comparing the server's exception
                    // type with the enum member's name. Any other login error, or one that is not
                    // an ApiException, shows message 2.
                    if (ex?.ApiError.ExceptionType == AccountStatus.PasswordExpired.ToString())
                    {
                        var passwordExpired = SimpleIoc.Default.GetInstance<PasswordExpiredViewModel>();
                        // The expired-password view model receives the trimmed user name and the
                        // password as typed before its page is opened.
                        passwordExpired.Username = Username.Trim();
                        passwordExpired.OldPassword = Password;
                        NavigationService.NavigateTo("PasswordExpiredView");
                        return;
                    }
                    ShowDialogError(2, ex);
                    return;
                }

                LoadingText = GetResourceString("lblLoadingProfile");
                // Besides returning the profile, this call caches it, along with the move summary,
                // in CustomerProfileService.
                var profile = await SimpleIoc.Default.GetInstance<CustomerProfileService>().GetCustomerProfile();
                if (profile.Error != null)
                {
                    ShowDialogError(3, profile.Error as ApiException);
                    return;
                }

                // Looked up by the user id from the profile just loaded, so the profile must load
                // first; a failure here shows the same message 3 as a profile failure.
                var policies = await SimpleIoc.Default.GetInstance<UserPolicyAcceptanceService>().GetNotAcceptedPolicies(profile.Result.UserId);
                if (policies.Error != null)
                {
                    ShowDialogError(3, policies.Error as ApiException);
                    return;
                }

                Analytics.RegisterDeviceToUser(profile.Result.Email, string.Format("{0} {1}", profile.Result.FirstName, profile.Result.LastName));
                // Cleared only after every call has succeeded, so on any failure the password
                // stays filled in for another attempt.
                Password = string.Empty;
                // Both view models are reset on each successful sign-in, before any navigation.
                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().ResetViewModel();
                SimpleIoc.Default.GetInstance<ExploreLocationViewModel>().ResetViewModel();

                if (closeCurrentPage)
                {
                    // The page in front is closed before the forward navigation, so the next page
                    // does not open on top of it.
                    NavigationService.GoBack();
                }

                // Policies meant only for the web portal are dropped; if none remain the user goes
                // straight to the planner, e.g. a list with one web-portal policy leads to
                // MyValdaZanerView.
                var toAccept = policies.Results.Where(p => p.ApplicableFor != ClientAppType.WebPortal).ToList();
                if (toAccept.Any())
                {
                    SimpleIoc.Default.GetInstance<UserAcceptancePolicyViewModel>().Policies = toAccept;
                    NavigationService.NavigateTo("UserAcceptancePolicyView");
                }
                else
                {
                    NavigationService.NavigateTo("MyValdaZanerView");
                }
            }
            finally
            {
                // Runs on every path, including the early returns for errors and for the expired
                // password.
                IsLoading = false;
            }
        }
    }
}
