namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
	/// <summary>
	/// Provides information about the slide state.
	/// </summary>
	public enum SlideState
	{
		/// <summary>
		/// Sliding panel is expanded.
		/// </summary>
		Expanded,
		/// <summary>
		/// Sliding panel is collapsed.
		/// </summary>
		Collapsed,
		/// <summary>
		/// Sliding panel is half-way expanded.
		/// </summary>
		Anchored
	}
}
