/*
 * Pairs a date with a display label; ToString returns the label.
 */
using System;

namespace PrineZa.Core.ViewModels
{
    public class MoveDateOption
	{
		public DateTime Date;
		public string Name;

		public override string ToString()
		{
			return this.Name;
		}
	}
}
