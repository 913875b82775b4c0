/*
 * Supplies the current time through replaceable static delegates. SetFixedDateTime pins both to
 * one value and ResetToDefault restores the system clock. The change is global, so it affects
 * every caller, including Product's 20-minute install check.
 */
using System;

namespace com.mireto.productmanager.contracts
{
	public static class SystemTimeProvider
	{
		public static Func<DateTime> Now = GetSystemTime;
		public static Func<DateTime> Today = GetSystemDate;

		public static void SetFixedDateTime(DateTime fixedDateTime)
		{
			Now = () => fixedDateTime;
			Today = () => fixedDateTime.Date;
		}

		public static void ResetToDefault()
		{
			Now = GetSystemTime;
			Today = GetSystemDate;
		}

		private static DateTime GetSystemTime()
		{
			var systemTime = DateTime.Now;
			// Rebuilding the value drops the milliseconds and leaves DateTimeKind Unspecified.
			return new DateTime(systemTime.Year, systemTime.Month, systemTime.Day, systemTime.Hour, systemTime.Minute, systemTime.Second);
		}

		private static DateTime GetSystemDate()
		{
			var systemTime = DateTime.Now;
			return new DateTime(systemTime.Year, systemTime.Month, systemTime.Day);
		}
	}
}
