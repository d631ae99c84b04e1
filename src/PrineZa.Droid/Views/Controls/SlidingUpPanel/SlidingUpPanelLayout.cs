using Android.Content;
using Android.Util;
using Android.Widget;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
    public class SlidingUpPanelLayout : LinearLayout
    {
        public SlidingUpPanelLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool IsExpanded { get; private set; }

        public bool CollapsePane()
        {
            IsExpanded = false;
            return true;
        }
    }
}
