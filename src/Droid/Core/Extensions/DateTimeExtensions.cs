/*
 * Truncates a DateTime to midnight of its date, marked Local without converting.
 */
using System;

namespace PrineZa.Extensions.Telvolia
{
	public static class DateTimeExtensions
	{
		public static DateTime ToTwelveAMLocal (this DateTime date)
		{
			return new DateTime (date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Local);
		}
	}
}
