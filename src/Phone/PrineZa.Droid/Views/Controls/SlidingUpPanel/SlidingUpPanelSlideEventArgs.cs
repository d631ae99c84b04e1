namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
    public class SlidingUpPanelSlideEventArgs : SlidingUpPanelEventArgs
	{
		/// <summary>
		/// The current position of the sliding panel, 0 being tucked in,
		/// 1 being sliding up
		/// </summary>
		public float SlideOffset { get; set; }
	}
}
