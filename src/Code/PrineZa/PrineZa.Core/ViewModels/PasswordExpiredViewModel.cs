/*
 * Replaces a password that has expired at sign-in. The screen collects the old password, new
 * password and confirmation, validates them locally, and asks the login service to replace the
 * expired password for Username. Failures are classified with the static check on
 * ChangePasswordViewModel, so both screens show the same dialogs for the same server replies. On
 * success it hands the new password to the shared LoginViewModel and has it sign in again with the
 * same login service instance, so the user goes straight from the change to a login attempt.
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
using PrineZa.Core.Models;

namespace PrineZa.Core.ViewModels
{
    public class PasswordExpiredViewModel : ViewModelBase
    {

        public PasswordExpiredViewModel(AnalyticsService analytics)
            : base(analytics)
        {

        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }


        // <PropertyResource name="Username" type="string">
        public const string UsernamePropertyName = "Username";
        /// <summary>
        /// Starts as an empty string rather than null, unlike the password fields. This view model
        /// never assigns it; its value comes from outside and is sent unchanged with the request.
        /// </summary>
        private string _Username = string.Empty;
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                Set(() => Username, ref _Username, value);
            }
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

        private RelayCommand _ChangePasswordCommandTappedCommand;
        public RelayCommand ChangePasswordCommandTappedCommand
        {
            get
            {
                // Created once on first access and reused by every binding.
                return _ChangePasswordCommandTappedCommand ?? (_ChangePasswordCommandTappedCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("ChangePasswordCommandTappedCommand");

                    // Same ordered checks as the regular change screen. The first empty field or a
                    // case-sensitive mismatch shows one message and returns before the busy state
                    // is turned on.
                    if (string.IsNullOrEmpty(OldPassword))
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

                    if (NewPassword != ConfirmPassword)
                    {
                        await ShowOk("Your new password and confirmation password must match.", "Change Password");
                        return;
                    }

                    // Raised before the try so the finally resets it on whichever path leaves the
                    // try, including returns after dialogs and the follow-up login.
                    this.IsLoading = true;
                    LoadingText = GetResourceString("lblChangingProgress");
                    try
                    {
                        // Kept in a local so the same service instance both changes the password
                        // and is passed to the login attempt below.
                        var loginService = SimpleIoc.Default.GetInstance<LoginService>();
                        // Unlike the regular change, the request identifies the account by
                        // Username and does not send the confirmation.
                        var result = await loginService.ChangeExpiredPassword(this.Username, this.OldPassword, this.NewPassword); 
                        if(result.Error != null)
                        {
                            // Code 4 for a recognised policy message, code 3 when the API error
                            // has neither ExceptionMessage nor ExceptionType, otherwise
                            // ShowDialogError2 with code 1.
                            var ex = result.Error as ApiException;

                            if (ChangePasswordViewModel.ErrorIsPasswordPolicyError(ex.Message))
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

                        // Result text is read in three steps: policy wording gets code 4, a null
                        // or empty Result means success, and any other text is shown as an error
                        // with code 3.
                        if (ChangePasswordViewModel.ErrorIsPasswordPolicyError(result.Result))
                        {
                            this.ShowDialogError(4, result.Result);
                            return;
                        }

                        if (string.IsNullOrEmpty(result.Result))
                        {
                            // Updates the busy text while IsLoading is still true, since the
                            // finally runs only after the login attempt below has finished.
                            LoadingText = GetResourceString("lblPasswordChanged");
                            await this.ShowOk(2);

                            //now attempt login
                            SimpleIoc.Default.GetInstance<LoginViewModel>().Password = this.NewPassword;
                            await SimpleIoc.Default.GetInstance<LoginViewModel>().AttemptLogin(loginService, true);

                            return;
                        }
                        else
                        {
                            ShowDialogError(3, result.Result);
                        }
                    }
                    finally
                    {
                        this.IsLoading = false;
                    }
                }));
            }
        }
        #endregion
    }
}
