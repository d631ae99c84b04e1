/*
 * Navigation contract keyed by page-key strings: pushing pages, optionally with a parameter or
 * replacing the last page, going back, returning to the root, and showing or dismissing modals.
 */
namespace SymeFen.Core
{
    public interface IRBNavigationService
    {
        string CurrentPageKey { get; }

        bool IsOnRootPage { get; }

        bool IsModalVisible { get; }

        void GoBack(string pageKey);

        void GoBack();

        void GotoRootView();

        void NavigateTo(string pageKey);

        void NavigateTo(string pageKey, bool removeLastPage);

        void NavigateTo(string pageKey, object parameter);

        void ShowModalDialog(string pageKey, object parameter = null);

        void DismissModalDialog();
    }
}
