/*
 * Declares the licensing-lookup, installed-version and file-download abstractions. IObjectProvider
 * hands out one of each, so callers reach these services through a single provider object.
 */
namespace com.mireto.productmanager.contracts
{
	public interface IFileDownload
	{
		void SaveFile(string sourceUrl, string localFilename, int waitMinutes = 0);
	}

	public interface IInstalledInfo
	{
		string GetVersionForProduct(string installerProductName);
	}

	public interface ILicensing
	{
		System.Collections.Generic.Dictionary<string, string> GetProductInformation(string organisationId, string applicationId);
		System.DateTime GetLicenseExpiry(string organisationId, string applicationId);
		string GetOrganisationId(string clientCode);
		string GetApplicationId(string productName);
	}

	/// <summary>
	/// Each property yields one of the three service interfaces declared above.
	/// </summary>
	public interface IObjectProvider
	{
		ILicensing CreateLicensing { get; }
		IInstalledInfo CreateInstalledInfo { get; }
		IFileDownload CreateFileDownload { get; }
	}
}
