using System;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
    /// <summary>
    /// Provides the data for the SlidingUpPanel.PanelSlide event.
    /// </summary>
    public class SlidingUpPanelSlideEventArgs : SlidingUpPanelEventArgs
    {
        /// <summary>
        /// Creates an instance of the <see cref="SlidingUpPanelSlideEventArgs"/> 
        /// </summary>
        /// <param name="slideOffset">A value indicating the slide offset of the panel.</param>
        public SlidingUpPanelSlideEventArgs(float slideOffset)
        {
            // This chains to the parameterless base constructor, and State cannot be set
            // afterwards, so slide events always report Expanded; only SlideOffset carries data.
            SlideOffset = slideOffset;
        }

        /// <summary>
        /// Gets a value expressing the slide offset.
        /// </summary>
        public float SlideOffset { get; private set; }
    }
	/// <summary>
	/// Represents a method that will handle the <see cref="SlidingUpPanel.PanelSlide"/> event.
	/// </summary>
	/// <param name="sender">The object from where this event is dispatched.</param>
	/// <param name="args">The data expressing the slide offset.</param>
	public delegate void SlidingUpPanelSlideEventHandler(object sender, SlidingUpPanelSlideEventArgs args);
}
