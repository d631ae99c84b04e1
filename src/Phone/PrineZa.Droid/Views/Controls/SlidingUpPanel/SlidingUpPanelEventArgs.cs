using System;
using Android.Views;

namespace PrineZa.Droid.Views.Controls.SlidingUpPanel
{
	public class SlidingUpPanelEventArgs : EventArgs
	{
		/// <summary>
		/// View object for the sliding up panel
		/// </summary>
		public View Panel { get; set; }
	}
}
