/*
 * Lets a signed-in user change their password. Three bound text properties hold the old, new and
 * confirmation entries. A lazily built command checks them locally and then calls the login
 * service. While the call runs it shows a busy state, sorts any failure into one of three dialogs,
 * and on success shows a confirmation and navigates back. The static policy-message check is
 * shared with the expired-password screen, which classifies server replies the same way.
 */
using System;
using SymeFen.Core.ViewModels;
using System.Xml.Schema;
using System.Net.Http;
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;
using PrineZa.Core.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Services.Api;
using PrineZa.Core;
using SymeFen.Core;

namespace PrineZa.Core.ViewModels
{
    public class ChangePasswordViewModel : MenuViewModelBase
    {

        public ChangePasswordViewModel(AnalyticsService analytics)
            : base(analytics)
        {

        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }


        // <PropertyResource name="OldPassword" type="string">
        public const string OldPasswordPropertyName = "OldPassword";
        private string _OldPassword = null;
        public string OldPassword
        {
            get
            {
                return _OldPassword;
            }
            set
            {
                // MvvmLight's Set stores the value and raises the change notification only when
                // the value differs, so assigning the same text again raises no event.
                Set(() => OldPassword, ref _OldPassword, value);
            }
        }


        // <PropertyResource name="NewPassword" type="string">
        public const string NewPasswordPropertyName = "NewPassword";
        private string _NewPassword = null;
        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                Set(() => NewPassword, ref _NewPassword, value);
            }
        }


        // <PropertyResource name="ConfirmPassword" type="string">
        public const string ConfirmPasswordPropertyName = "ConfirmPassword";
        private string _ConfirmPassword = null;
        public string ConfirmPassword
        {
            get
            {
                return _ConfirmPassword;
            }
            set
            {
                Set(() => ConfirmPassword, ref _ConfirmPassword, value);
            }
        }

        #region Commands

        /// <summary>
        /// Built on first read of the property and then cached, so every binding shares one command
        /// instance.
        /// </summary>
        private RelayCommand _ChangePasswordCommandTappedCommand;
        public RelayCommand ChangePasswordCommandTappedCommand
        {
            get
            {
                return _ChangePasswordCommandTappedCommand ?? (_ChangePasswordCommandTappedCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("ChangePasswordCommandTappedCommand");

                    // Checks run in a fixed order: old, new, confirmation, then match. Each
                    // failure shows a single message and stops, so the user sees at most one
                    // problem per tap and no busy state appears.
                    if(string.IsNullOrEmpty(OldPassword))
                    {
                        await base.ShowOk("You have not entered your old password.", "Change Password");
                        return;
                    }

                    if (string.IsNullOrEmpty(NewPassword))
                    {
                        await base.ShowOk("You have not entered a new password.", "Change Password");
                        return;
                    }

                    if (string.IsNullOrEmpty(ConfirmPassword))
                    {
                        await base.ShowOk("You have not entered a password confirmation.", "Change Password");
                        return;
                    }

                    // Ordinal, case-sensitive comparison: "Secret1" and "secret1" count as
                    // different and are rejected here.
                    if(NewPassword != ConfirmPassword)
                    {
                        await ShowOk("Your new password and confirmation password must match.", "Change Password");
                        return;
                    }
                            
                    // Set before the try so the finally below clears it on every exit from the
                    // try, including the early returns after error dialogs.
                    this.IsLoading = true;
                    LoadingText = GetResourceString("lblChangingProgress");
                    try
                    {
                        // The confirmation is sent along with the old and new values, even though
                        // it has already been checked to equal the new one.
                        var result = await SimpleIoc.Default.GetInstance<LoginService>().ChangePassword(this.OldPassword, this.NewPassword, this.ConfirmPassword);
                        if(result.Error != null)
                        {
                            // Dialog choice: a message the policy check recognises gets code 4. An
                            // API error whose ExceptionMessage and ExceptionType are both empty
                            // gets code 3. Anything else goes to ShowDialogError2 with code 1.
                            var ex = result.Error as ApiException;

                            if (ErrorIsPasswordPolicyError(ex.Message))
                            {
                                this.ShowDialogError(4, ex);
                            }
                            else if (string.IsNullOrEmpty(ex.ApiError.ExceptionMessage) && string.IsNullOrEmpty(ex.ApiError.ExceptionType))
                            {
                                this.ShowDialogError(3, ex);
                            }
                            else
                            {
                                this.ShowDialogError2(1, ex);
                            }
                            
                            return;
                        }

                        // A reply without an Error can still carry policy text in Result; that
                        // text is shown with code 4 instead of reporting success.
                        if (ErrorIsPasswordPolicyError(result.Result))
                        {
                            this.ShowDialogError(4, result.Result);
                            return;
                        }

                        // Navigation back waits until the confirmation dialog's task completes.
                        await this.ShowOk(2);
                        this.NavigationService.GoBack();
                    }
                    finally
                    {
                        this.IsLoading = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Lowercases the text and looks for "policy" or either of two fixed lowercase phrases, so
        /// the match ignores case. For example, "Password Policy violated" becomes "password policy
        /// violated" and returns true. Null or empty input returns false.
        /// </summary>
        public static bool ErrorIsPasswordPolicyError(string error)
        {
            if(!string.IsNullOrEmpty(error))
            {
                var message = error.ToLower();
                if (message.Contains("policy") || message.Contains("password should not match one of your last 5 passwords") || message.Contains("password does not meet all requirements"))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
