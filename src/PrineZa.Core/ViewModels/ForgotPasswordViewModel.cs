/*
 * Sends a forgot-password request for a user name and email address through the shared
 * account-request base and exposes whether it succeeded.
 */
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;

namespace PrineZa.Core.ViewModels
{
    public class ForgotPasswordViewModel : AccountRequestViewModelBase
    {
        public ForgotPasswordViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        public string Username { get; set; }

        // <PropertyResource name="IsPasswordResetSuccessfull" type="bool">
        public const string IsPasswordResetSuccessfullPropertyName = "IsPasswordResetSuccessfull";
        private bool _IsPasswordResetSuccessfull = false;
        /// <summary>
        /// Raises its change notice on every assignment, so a binding also sees a repeated result.
        /// </summary>
        public bool IsPasswordResetSuccessfull
        {
            get
            {
                return _IsPasswordResetSuccessfull;
            }
            set
            {
                _IsPasswordResetSuccessfull = value;
                RaisePropertyChanged(IsPasswordResetSuccessfullPropertyName);
            }
        }

        private RelayCommand _SubmitClickedCommand;
        public RelayCommand SubmitClickedCommand
        {
            get
            {
                return _SubmitClickedCommand ?? (_SubmitClickedCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("SubmitClickedCommand");
                    // Both fields must hold non-blank text; otherwise message 1 is shown, no
                    // request is sent, and the previous success flag stays as it was.
                    if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(EmailAddress))
                    {
                        ErrorMessage = GetErrorMessage(1);
                        return;
                    }
                    // Both values are trimmed before sending; the flag is true only when the login
                    // service reported no error.
                    IsPasswordResetSuccessfull = await SendRequest(service => service.ForgotPassword(Username.Trim(), EmailAddress.Trim()));
                }));
            }
        }
    }
}
