/*
 * Xunit tests of Product cover four areas: the license expiry round trip through the License
 * string, installer status tracked by process id and name within a time window, parameter lookups
 * that fall back to an empty string, and the Undefined check over the four identifying fields.
 * Parallel runs are disabled for the whole assembly because one test fixes the static
 * SystemTimeProvider clock, and another test class changes that clock too.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.mireto.productmanager.contracts.tests
{
	public class ProductTests
	{
		[Fact]
		public void LicenseExpiryIsStoredEncodedAndMinValueMeansNoLicense()
		{
			var product = new Product { LicenseExpiry = new DateTime(2027, 6, 30) };
			Assert.Equal(new DateTime(2027, 6, 30), product.LicenseExpiry);
			// License does not hold the date as plain text.
			Assert.DoesNotContain("2027", product.License);

			product.LicenseExpiry = DateTime.MinValue;
			Assert.Null(product.License);

			// An empty License and a base64 form of the plain date text both read back as
			// MinValue, meaning no license. Text that is not base64 at all makes the getter throw.
			product.License = string.Empty;
			Assert.Equal(DateTime.MinValue, product.LicenseExpiry);

			product.License = Convert.ToBase64String(Encoding.UTF8.GetBytes("2027-06-30"));
			Assert.Equal(DateTime.MinValue, product.LicenseExpiry);

			product.License = "not base64!";
			Assert.Throws<FormatException>(() => product.LicenseExpiry);
		}

		[Fact]
		public void InstallerCountsAsRunningOnlyWhileItsProcessLivesWithinTwentyMinutes()
		{
			var started = new DateTime(2026, 12, 14, 10, 0, 0);
			var product = new Product();
			using (var installer = Process.Start("sleep", "30"))
			{
				try
				{
					// The clock is fixed first so the status carries a known start stamp. It is
					// written in round-trip "o" format, followed by the process id and the name
					// without its .exe suffix.
					SystemTimeProvider.SetFixedDateTime(started);
					product.SetStatusFromInstallerProcess(installer.Id, "sleep.exe");
					Assert.Equal(string.Format("Installing,{0:o},{1},sleep", started, installer.Id), product.Status);
					Assert.True(product.CurrentlyRunningInstaller);

					// The window includes its end: exactly twenty minutes after the stamp still
					// counts as running, and twenty-one minutes does not.
					SystemTimeProvider.SetFixedDateTime(started.AddMinutes(20));
					Assert.True(product.CurrentlyRunningInstaller);
					SystemTimeProvider.SetFixedDateTime(started.AddMinutes(21));
					Assert.False(product.CurrentlyRunningInstaller);

					SystemTimeProvider.SetFixedDateTime(started);
					// Even inside the window, a name that differs from the live process's name
					// means the installer does not count as running.
					product.SetStatusFromInstallerProcess(installer.Id, "other.exe");
					Assert.False(product.CurrentlyRunningInstaller);

					product.SetStatusFromInstallerProcess(installer.Id, "sleep.exe");
					installer.Kill();
					// Waiting for exit ensures the process is really gone, so its id no longer
					// counts as a running installer.
					installer.WaitForExit();
					Assert.False(product.CurrentlyRunningInstaller);

					// Process id zero clears Status to null.
					product.SetStatusFromInstallerProcess(0, "sleep.exe");
					Assert.Null(product.Status);
				}
				finally
				{
					// The shared static clock is reset and the sleep is killed in finally, so a
					// failed assertion cannot leak into other tests.
					SystemTimeProvider.ResetToDefault();
					if (!installer.HasExited)
					{
						installer.Kill();
					}
				}
			}
		}

		[Fact]
		public void ParametersReadBackAndAreEmptyNeverNullWhenMissing()
		{
			var product = new Product
			{
				Parameters = new Dictionary<string, string>
				{
					{ "InstallerUrl", "https://example.com/setup.exe" },
					{ "ProductVersion", "2.1.0" }
				}
			};
			Assert.Equal("https://example.com/setup.exe", product.GetInstallerUrl());
			Assert.Equal("2.1.0", product.GetProductVersion());
			Assert.Equal("2.1.0", product["ProductVersion"]);
			// Missing, empty and null keys all return an empty string rather than null or an
			// exception. A product with no Parameters behaves the same way.
			Assert.Equal(string.Empty, product["Missing"]);
			Assert.Equal(string.Empty, product[string.Empty]);
			Assert.Equal(string.Empty, product[null]);
			Assert.Equal(string.Empty, new Product().GetInstallerUrl());
		}

		/// <summary>
		/// Each failing row blanks one identifying field with null or an empty string. ToString
		/// returns ProductName, even when it is null.
		/// </summary>
		[Theory]
		[InlineData("CLIENT1", "ORG1", "Demo", "APP1", false)]
		[InlineData(null, "ORG1", "Demo", "APP1", true)]
		[InlineData("CLIENT1", "", "Demo", "APP1", true)]
		[InlineData("CLIENT1", "ORG1", null, "APP1", true)]
		[InlineData("CLIENT1", "ORG1", "Demo", "", true)]
		public void UndefinedWhenAnyIdentifyingFieldIsMissing(string clientCode, string organisationId, string productName, string applicationId, bool undefined)
		{
			var product = new Product { ClientCode = clientCode, OrganisationId = organisationId, ProductName = productName, ApplicationId = applicationId };
			Assert.Equal(undefined, product.Undefined());
			Assert.Equal(productName, product.ToString());
		}
	}
}
