namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
    public partial class SlidingUpPanelSlideEventArgs : SlidingUpPanelEventArgs
	{
	}
}
