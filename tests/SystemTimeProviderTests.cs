/*
 * Checks that a fixed time replaces the clock for Now and Today until ResetToDefault is called.
 */
using System;
using Xunit;

namespace com.mireto.productmanager.contracts.tests
{
	public class SystemTimeProviderTests
	{
		[Fact]
		public void FixedTimeHoldsUntilResetToTheSystemClockInWholeSeconds()
		{
			var fixedTime = new DateTime(2027, 1, 2, 3, 4, 5);
			try
			{
				SystemTimeProvider.SetFixedDateTime(fixedTime);
				Assert.Equal(fixedTime, SystemTimeProvider.Now());
				Assert.Equal(fixedTime.Date, SystemTimeProvider.Today());

				SystemTimeProvider.ResetToDefault();
				var now = SystemTimeProvider.Now();
				// After reset, Now falls within five seconds of the system clock and has no
				// sub-second part.
				Assert.InRange(now, DateTime.Now.AddSeconds(-5), DateTime.Now);
				Assert.Equal(0, now.Ticks % TimeSpan.TicksPerSecond);
				Assert.Equal(DateTime.Today, SystemTimeProvider.Today());
			}
			finally
			{
				SystemTimeProvider.ResetToDefault();
			}
		}
	}
}
