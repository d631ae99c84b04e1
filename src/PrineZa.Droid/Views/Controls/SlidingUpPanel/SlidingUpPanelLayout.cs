/*
 * Keeps the drag view visible and hides every other child while collapsed, then shows them all
 * once expanded. Tapping the drag view toggles between the two states. Assigning DragView attaches
 * that toggle and applies the current state at once, so the panel starts collapsed because
 * IsExpanded starts false. Each state change first records the flag, then updates child
 * visibility, then raises PanelExpanded or PanelCollapsed with the new state.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
    /// <summary>
    /// A panel at the bottom of the screen: collapsed, only its drag view shows; a tap on the drag view expands or collapses it
    /// </summary>
    public class SlidingUpPanelLayout : LinearLayout
    {
        View _dragView;

        public SlidingUpPanelLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event SlidingUpPanelEventHandler PanelExpanded;
        public event SlidingUpPanelEventHandler PanelCollapsed;

        public bool IsExpanded { get; private set; }

        public View DragView
        {
            get { return _dragView; }
            set
            {
                _dragView = value;
                _dragView.Click += (s, e) => { if (IsExpanded) CollapsePane(); else ExpandPane(); };
                // Applies the state straight away so the other children are hidden before any tap.
                ShowState();
            }
        }

        public bool ExpandPane() => SetState(SlideState.Expanded);

        public bool CollapsePane() => SetState(SlideState.Collapsed);

        bool SetState(SlideState state)
        {
            // The flag is set first because ShowState reads it; the method always returns true.
            IsExpanded = state == SlideState.Expanded;
            ShowState();
            (IsExpanded ? PanelExpanded : PanelCollapsed)?.Invoke(this, new SlidingUpPanelEventArgs(state) { Panel = this });
            return true;
        }

        void ShowState()
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // The drag view is skipped so it stays visible in both states and can still take
                // the tap that expands the panel.
                if (child != _dragView)
                    child.Visibility = IsExpanded ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
