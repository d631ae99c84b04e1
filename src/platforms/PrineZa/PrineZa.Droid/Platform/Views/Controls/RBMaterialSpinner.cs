/*
 * Material spinner that keeps the last adapter assigned to it, readable through InnerAdapter, and
 * ignores SetSelection(-1).
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace PrineZa.Droid.Platform.Views.Controls
{
	class RBMaterialSpinner : FR.Ganfra.Materialspinner.MaterialSpinner
	{
		ISpinnerAdapter _innerAdapter;

		public RBMaterialSpinner(Context p0) : base(p0)
		{
		}

		public RBMaterialSpinner(Context p0, IAttributeSet p1) : base(p0, p1)
		{
		}

		public RBMaterialSpinner(Context p0, IAttributeSet p1, int p2) : base(p0, p1, p2)
		{
		}

		protected RBMaterialSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override ISpinnerAdapter Adapter
		{
			get
			{
				return base.Adapter;
			}
			set
			{
				try
				{
					// Stored before the base setter runs, so InnerAdapter holds the value even if
					// that setter throws and the exception is swallowed.
					_innerAdapter = value;
					base.Adapter = value;
				}
				catch(Exception e)
				{

				}
			}
		}

		public ISpinnerAdapter InnerAdapter
		{
			get
			{
				return _innerAdapter;
			}
		}
		public override void SetSelection(int position)
		{
			// A position of -1 returns without touching the current selection.
			if (position == -1)
				return;

			base.SetSelection(position);
		}
	}
}
