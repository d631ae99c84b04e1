using System;
using Android.Views;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
	public partial class SlidingUpPanelEventArgs : EventArgs
	{
		public SlidingUpPanelEventArgs() { }

		/// <summary>
		/// View object for the sliding up panel
		/// </summary>
		public View Panel { get; set; }
	}
}
