/*
 * Serves as the base for view models. It keeps the analytics service it is given and looks up
 * navigation, dialogs and settings in SimpleIoc.Default on every access. Texts, titles and
 * messages come from the ResourceTable named after the concrete type, falling back to the COMMON
 * table and then to the key itself. The page hooks refresh Title and report page changes to
 * analytics. The dialog helpers turn a message id plus arguments into DialogService calls.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using SymeFen.Analytics;
using SymeFen.Core.Configuration;
using SymeFen.Core.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SymeFen.Core.ViewModels
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Holds the texts of the load errors received since the last error dialog closed.
        /// AddToErrorMessageList reads its count to tell whether that dialog is already up, and
        /// every access to it locks on the list.
        /// </summary>
        readonly List<string> _ErrorMessageList = new List<string>();

        protected ViewModelBase(AnalyticsService analytics)
        {
            Analytics = analytics;
        }

        #region Services

        public AnalyticsService Analytics { get; }

        /// <summary>
        /// There is no cached field, so each read asks the container again, and the service has to
        /// be registered there before it is first used.
        /// </summary>
        public IRBNavigationService NavigationService => SimpleIoc.Default.GetInstance<IRBNavigationService>();

        public IDialogService DialogService => SimpleIoc.Default.GetInstance<IDialogService>();

        public AppSettingsManager AppSettings => SimpleIoc.Default.GetInstance<AppSettingsManager>();

        #endregion

        #region Properties

        // <PropertyResource name="IsLoading" type="bool">
        public const string IsLoadingPropertyName = "IsLoading";
        private bool _IsLoading = false;
        public bool IsLoading
        {
            get { return _IsLoading; }
            // MvvmLight's Set raises PropertyChanged only when the new value differs from the
            // stored one.
            set { Set(() => IsLoading, ref _IsLoading, value); }
        }

        // <PropertyResource name="LoadingText" type="string">
        public const string LoadingTextPropertyName = "LoadingText";
        private string _LoadingText = null;
        public string LoadingText
        {
            get { return _LoadingText; }
            set { Set(() => LoadingText, ref _LoadingText, value); }
        }

        // <PropertyResource name="Title" type="string">
        public const string TitlePropertyName = "Title";
        private string _Title = null;
        public string Title
        {
            // A null field is filled from the resource title on read. Because GetViewModelTitle
            // never returns null, the lookup runs again only after Title is set back to null.
            get { return _Title ?? (_Title = GetViewModelTitle()); }
            set { Set(() => Title, ref _Title, value); }
        }

        // <PropertyResource name="ErrorMessage" type="ResourceMessage">
        public const string ErrorMessagePropertyName = "ErrorMessage";
        private ResourceMessage _ErrorMessage = null;
        public ResourceMessage ErrorMessage
        {
            get { return _ErrorMessage; }
            // This setter does not compare values, unlike the others, so PropertyChanged fires
            // even when the same message object is assigned again.
            set { _ErrorMessage = value; RaisePropertyChanged(ErrorMessagePropertyName); }
        }

        #endregion

        #region Page life

        public virtual void ViewWillAppear(string pageName)
        {
            // The title is reloaded from resources on every appearance, which replaces any value a
            // caller set earlier.
            Title = GetViewModelTitle();
            Analytics.NavigatinToPage(pageName);
        }

        public virtual void ViewDidDisappear(string pageName, bool inPageStack)
        {
            Analytics.NavigatinFromPage(pageName);
        }

        public virtual void ResetViewModel()
        {
            IsLoading = false;
        }

        private RelayCommand _NavigationButtonBackClickedCommand;
        public RelayCommand NavigationButtonBackClickedCommand
        {
            get
            {
                // The command is built on first read and then reused. The analytics checkpoint is
                // logged before the handler runs, and subclasses can change the handler, which is
                // virtual.
                return _NavigationButtonBackClickedCommand ?? (_NavigationButtonBackClickedCommand = new RelayCommand(() =>
                {
                    Analytics.Checkpoint("NavigationButtonBackClickedCommand");
                    NavigationButtonBackClickedHandler();
                }));
            }
        }

        internal virtual void NavigationButtonBackClickedHandler()
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Ends the session: the tokens and the counts of the signed-in user are forgotten
        /// </summary>
        public void LogoutFromSystem()
        {
            Analytics.Checkpoint("LogoutFromSystem");
            AppSettings.AccessToken = null;
            AppSettings.RefreshToken = null;
            AppSettings.WishListCount = 0;
            AppSettings.NotificationsCount = 0;
        }

        /// <summary>
        /// The old value, the new value and the broadcast flag are all ignored; only a plain change
        /// notification for the name is raised.
        /// </summary>
        public void RaisePropertyChanged<T>(string propertyName, T oldValue, T newValue, bool broadcast)
        {
            RaisePropertyChanged(propertyName);
        }

        #endregion

        #region Resources

        /// <summary>
        /// The table is keyed by the runtime type's name, so a subclass reads its own table and not
        /// ViewModelBase's. It is looked up again on each use.
        /// </summary>
        ResourceTable Resources => ResourceTable.Get(GetType().Name);

        public string GetResourceString(string key)
        {
            string value;
            // The lookup order is the own table, then COMMON, then the key itself. For example, a
            // key found in neither table comes back unchanged as its own text.
            return Resources.Strings.TryGetValue(key, out value) ? value : GetCommonResourceString(key);
        }

        public string GetCommonResourceString(string key)
        {
            string value;
            return ResourceTable.Get(ResourceTable.COMMON).Strings.TryGetValue(key, out value) ? value : key;
        }

        public string GetViewModelTitle()
        {
            return Resources.Title ?? "";
        }

        public ResourceMessage GetErrorMessage(int id)
        {
            return GetMessage(Resources, id);
        }

        static ResourceMessage GetMessage(ResourceTable table, int id)
        {
            string[] message;
            // An id missing from the table falls back to message 0 of COMMON. Each entry is a
            // pair: element 0 is the title and element 1 is the text.
            if (!table.Messages.TryGetValue(id, out message))
            {
                message = ResourceTable.Get(ResourceTable.COMMON).Messages[0];
            }
            return new ResourceMessage { Title = message[0], Message = message[1] };
        }

        #endregion

        #region Dialogs

        public Task ShowOk(string message, string title)
        {
            return DialogService.ShowMessage(message, title, "OK", null);
        }

        public Task ShowOk(int id, params string[] args)
        {
            var message = GetErrorMessage(id);
            // Only the text is used as a format string. For example, the text "Cannot load {0}"
            // with the argument "news" becomes "Cannot load news", and the title stays as stored.
            return ShowOk(string.Format(message.Message, args), message.Title);
        }

        public Task<bool> ShowYesNo(string message, string title, string yes = "Yes", string no = "No")
        {
            return DialogService.ShowMessage(message, title, yes, no, null);
        }

        public Task<bool> ShowYesNo(int id, params string[] args)
        {
            var message = GetErrorMessage(id);
            return ShowYesNo(string.Format(message.Message, args), message.Title);
        }

        public Task<bool> ShowYesNoCommon(int id)
        {
            // This reads the COMMON table directly, skipping the view model's own table, and it
            // does no formatting.
            var message = GetMessage(ResourceTable.Get(ResourceTable.COMMON), id);
            return ShowYesNo(message.Message, message.Title);
        }

        /// <summary>
        /// Shows the message <paramref name="id"/>; its {0} is the API's error message
        /// </summary>
        public void ShowDialogError(int id, ApiException ex)
        {
            ShowDialogError(id, ApiErrorText(ex));
        }

        public void ShowDialogError(int id, params string[] args)
        {
            var message = GetErrorMessage(id);
            DialogService.ShowError(string.Format(message.Message, args), message.Title, "OK", null);
        }

        /// <summary>
        /// Shows the message <paramref name="id"/> with the error's detail: {0} the API's message, {1} the exception's message
        /// </summary>
        public void ShowDialogError2(int id, ApiException ex)
        {
            // When ex is null, {0} gets the unknown-error text and {1} gets an empty string.
            ShowDialogError(id, ApiErrorText(ex), ex?.ApiError.ExceptionMessage ?? "");
        }

        /// <summary>
        /// Shows an error of a load; one that comes while another is shown is not shown on its own
        /// </summary>
        public void AddToErrorMessageList(ApiException ex)
        {
            // Only the call that finds the list empty goes on to show a dialog. For example, if
            // three errors arrive together, the first text is shown, the other two are only
            // stored, and closing the dialog clears all three, so the next error opens a new
            // dialog.
            lock (_ErrorMessageList)
            {
                _ErrorMessageList.Add(ApiErrorText(ex));
                if (_ErrorMessageList.Count > 1)
                {
                    return;
                }
            }
            var message = GetMessage(ResourceTable.Get(ResourceTable.COMMON), 0);
            DialogService.ShowError(string.Format(message.Message, _ErrorMessageList.First()), message.Title, "OK", () =>
            {
                lock (_ErrorMessageList)
                {
                    _ErrorMessageList.Clear();
                }
            });
        }

        string ApiErrorText(ApiException ex)
        {
            // A null exception gives the common "unknownError" string, or that key itself if
            // COMMON lacks it.
            return ex?.ApiError.Message ?? GetCommonResourceString("unknownError");
        }

        #endregion
    }
}
