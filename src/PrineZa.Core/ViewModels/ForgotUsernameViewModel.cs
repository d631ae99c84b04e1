/*
 * Sends a forgot-user-name request for an email address through the shared account-request base
 * and exposes whether it succeeded.
 */
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;

namespace PrineZa.Core.ViewModels
{
    public class ForgotUsernameViewModel : AccountRequestViewModelBase
    {
        public ForgotUsernameViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        // <PropertyResource name="IsUsernameReminderSuccessfull" type="bool">
        public const string IsUsernameReminderSuccessfullPropertyName = "IsUsernameReminderSuccessfull";
        private bool _IsUsernameReminderSuccessfull = false;
        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool IsUsernameReminderSuccessfull
        {
            get
            {
                return _IsUsernameReminderSuccessfull;
            }
            set
            {
                _IsUsernameReminderSuccessfull = value;
                RaisePropertyChanged(IsUsernameReminderSuccessfullPropertyName);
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
                    // Only the email address is required; blank or whitespace text shows message 1
                    // without calling the server and keeps the earlier result.
                    if (string.IsNullOrWhiteSpace(EmailAddress))
                    {
                        ErrorMessage = GetErrorMessage(1);
                        return;
                    }
                    // Sends the trimmed address; SendRequest returns true when no error came back,
                    // and any server reason is left in NotSuccessMessage.
                    IsUsernameReminderSuccessfull = await SendRequest(service => service.ForgotUsername(EmailAddress.Trim()));
                }));
            }
        }
    }
}
