/*
 * Pager adapter over an ordered list of titled fragments. A position indexes that list for both
 * the page title and the fragment, and titles serve as keys for removal and for insert-if-absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Java.Lang;

namespace PrineZa.Droid.Platform.Views
{
	public class SimplePageAdapter : FragmentPagerAdapter
	{
		List<KeyValuePair<string, Fragment>> fragments = new List<KeyValuePair<string, Fragment>>();

		public SimplePageAdapter(FragmentManager fm) : base(fm)
		{
		}
		
		public void AddFragment(string title, Fragment fragment)
		{
			// Accepts duplicate titles and does not call NotifyDataSetChanged.
			this.fragments.Add(new KeyValuePair<string, Fragment>(title, fragment));
		}

		public void RemoveFragment(string title)
		{
			// Single throws InvalidOperationException when no fragment, or more than one, has this
			// title.
			var fragmentToRemove = this.fragments.Single(item => item.Key == title);
			this.fragments.Remove(fragmentToRemove);
		}

		public void InsertFragmentIfNotFound(string title, int index, Fragment fragment)
		{
			var fragmentFound = this.fragments.Count(item => item.Key == title);

			if (fragmentFound > 0)
				return;

			// The index must be between 0 and the current count, or Insert throws
			// ArgumentOutOfRangeException.
			this.fragments.Insert(index, new KeyValuePair<string, Fragment>(title, fragment));
			this.NotifyDataSetChanged();
		}

		public override int Count
		{
			get
			{
				return this.fragments.Count;
			}
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(this.fragments.ElementAt(position).Key);
		}

		public override Fragment GetItem(int position)
		{
			return this.fragments.ElementAt(position).Value;
		}
	}
}
