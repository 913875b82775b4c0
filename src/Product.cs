/*
 * Holds one product's identity, license and parameter data as a WCF data contract. The expiry date
 * is stored inside License as Base64 text, and the LicenseExpiry property converts it both ways.
 * Status can record a running installer, which CurrentlyRunningInstaller checks against the live
 * process table and against SystemTimeProvider's clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace com.mireto.productmanager.contracts
{
	[DataContract]
	public class Product
	{
		/// <summary>
		/// Digits outside the yyyy, MM and dd specifiers are copied literally. For example, 7 March
		/// 2025 formats as "1920251103200709".
		/// </summary>
		private const string ObfuscatedDateFormat = "19yyyy11MM20dd09";

		[DataMember]
		public virtual Guid LocalProductGuid { get; set; }

		[DataMember]
		public virtual string Status { get; set; }

		[DataMember]
		public virtual string ClientCode { get; set; }

		[DataMember]
		public virtual string OrganisationId { get; set; }

		[DataMember]
		public virtual string ProductName { get; set; }

		[DataMember]
		public virtual string ApplicationId { get; set; }

		[DataMember]
		public virtual string License { get; set; }

		[DataMember]
		public virtual DateTime LastRefresh { get; set; }

		[DataMember]
		public virtual string InstallerLocalPath { get; set; }

		[DataMember]
		public virtual Dictionary<string, string> Parameters { get; set; }

		/// <summary>
		/// Only the four identifying fields are checked. License, Status and Parameters may be
		/// empty on a defined product.
		/// </summary>
		public bool Undefined()
		{
			return string.IsNullOrEmpty(ClientCode) ||
				   string.IsNullOrEmpty(OrganisationId) ||
				   string.IsNullOrEmpty(ProductName) ||
				   string.IsNullOrEmpty(ApplicationId);
		}

		/// <summary>
		/// This indexer is read-only. It goes through GetParameter, so an absent key returns an
		/// empty string and never throws.
		/// </summary>
		public string this[string parameter]
		{
			get { return GetParameter(parameter); }
		}

		public DateTime LicenseExpiry
		{
			get { return ExtractExpiryDateFromLicense(); }
			// Assigning DateTime.MinValue sets License to null, and a null or empty License reads
			// back as MinValue, so the two round-trip.
			set { UpdateLicenseWithObfuscatedExpiry(value); }
		}

		public bool CurrentlyRunningInstaller
		{
			// True only while Status names a live matching process started within the last 20
			// minutes.
			get { return ExtractProcessIdFromStatus() != 0; }
		}

		public void SetStatusFromInstallerProcess(int processId, string name)
		{
			var processName = Path.GetFileNameWithoutExtension(name);
			// The layout is "Installing,<round-trip time>,<pid>,<name without extension>". For
			// example, pid 4120 and "setup.exe" give "...,4120,setup". Passing pid 0 clears
			// Status.
			Status = (processId == 0)
							? null
							: string.Format("Installing,{0},{1},{2}", SystemTimeProvider.Now().ToString("o"), processId, processName);
		}

		private string GetParameter(string key)
		{
			// A null Parameters dictionary, an empty key or a missing key all yield an empty
			// string.
			if ((Parameters == null) || string.IsNullOrEmpty(key) || (!Parameters.ContainsKey(key)))
			{
				return string.Empty;
			}
			return Parameters[key];
		}

		public string GetInstallerUrl()
		{
			return GetParameter("InstallerUrl");
		}

		public string GetProductVersion()
		{
			return GetParameter("ProductVersion");
		}

		private void UpdateLicenseWithObfuscatedExpiry(DateTime licenseExpiry)
		{
			License = licenseExpiry == DateTime.MinValue
					  ? null
					  : Convert.ToBase64String(Encoding.UTF8.GetBytes(licenseExpiry.ToString(ObfuscatedDateFormat)));
		}

		private DateTime ExtractExpiryDateFromLicense()
		{
			if (string.IsNullOrEmpty(License))
			{
				return DateTime.MinValue;
			}

			// Malformed Base64 makes FromBase64String throw FormatException. Text that does not
			// match the format leaves testDate at DateTime.MinValue.
			var xDoc = Encoding.UTF8.GetString(Convert.FromBase64String(License));
			DateTime testDate;
			DateTime.TryParseExact(xDoc, ObfuscatedDateFormat, null, System.Globalization.DateTimeStyles.None, out testDate);
			return testDate;
		}

		private int ExtractProcessIdFromStatus()
		{
			if (string.IsNullOrEmpty(Status))
			{
				return 0;
			}

			var parts = Status.Split(new[] {','});

			// Exactly four comma-separated fields are required, in the order written by
			// SetStatusFromInstallerProcess.
			if ((parts.Length != 4) || (parts[0] != "Installing"))
			{
				return 0;
			}

			//check date is less than 20 minutes old
			DateTime installStarted;
			// If parsing fails, installStarted stays at MinValue. The elapsed time then far
			// exceeds 20 minutes, so the entry counts as timed out.
			DateTime.TryParseExact(parts[1], "o", null, System.Globalization.DateTimeStyles.None, out installStarted);
			if (SystemTimeProvider.Now().Subtract(installStarted).TotalMinutes > 20)
			{
				//installation timed out
				return 0;
			}

			int processId;
			// An unparsable id leaves processId at 0, which IsCurrentProcess rejects.
			int.TryParse(parts[2], out processId);

			if (!IsCurrentProcess(processId, parts[3]))
			{
				return 0;
			}

			return processId;
		}

		private static bool IsCurrentProcess(int processId, string processName)
		{
			if (processId == 0)
			{
				return false;
			}

			try
			{
				var process = Process.GetProcessById(processId);
				// The recorded name has no extension, matching how ProcessName reports it. If the
				// id now belongs to a differently named process, the result is false.
				return string.Equals(process.ProcessName, processName, StringComparison.CurrentCultureIgnoreCase);
			}
			catch (Exception)
			{
				// GetProcessById throws when no process has that id, so an exited installer reads
				// as not running.
				return false;
			}
		}

		public override string ToString()
		{
			return ProductName;
		}
	}
}
