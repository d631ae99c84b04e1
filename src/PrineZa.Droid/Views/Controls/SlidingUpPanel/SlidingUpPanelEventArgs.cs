using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
	/// <summary>
	/// Provides data for the sliding up panel event.
	/// </summary>
	public class SlidingUpPanelEventArgs : EventArgs
	{
		/// <summary>
		/// State is left at its default, Expanded, the first SlideState member; Panel stays null
		/// until a caller assigns it.
		/// </summary>
		public SlidingUpPanelEventArgs() { }

		/// <summary>
		/// Creates an instance of the <see cref="SlidingUpPanelEventArgs"/>.
		/// </summary>
		/// <param name="state"></param>
		public SlidingUpPanelEventArgs(SlideState state)
		{
			// State has a private setter, so the value given here is fixed for the life of the
			// args object.
			State = state;
		}

		/// <summary>
		/// Gets the sliding state.
		/// </summary>
		public SlideState State { get; private set; }

		/// <summary>
		/// View object for the sliding up panel
		/// </summary>
		public View Panel { get; set; }
	}

	/// <summary>
	/// Represents a method that will handle the <see cref="SlidingUpPanel.Expanded"/> and <see cref="SlidingUpPanel.Collapsed"/> events.
	/// </summary>
	/// <param name="sender">The object from where this event is dispatched.</param>
	/// <param name="args">The data expresing the state of the panel.</param>
	public delegate void SlidingUpPanelEventHandler(object sender, SlidingUpPanelEventArgs args);
}
