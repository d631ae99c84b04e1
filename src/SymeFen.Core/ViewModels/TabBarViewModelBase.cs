using SymeFen.Analytics;

namespace SymeFen.Core.ViewModels
{
    /// <summary>
    /// Base of a page with tabs and the side menu
    /// </summary>
    public abstract class TabBarViewModelBase : MenuViewModelBase
    {
        protected TabBarViewModelBase(AnalyticsService analytics)
            : base(analytics)
        {
        }
    }
}
