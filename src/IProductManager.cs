/*
 * Declares the WCF service contract for running a product's installer and fetching product
 * information, plus the ProductStatus values describing license, version and install state.
 */
using System.ServiceModel;

namespace com.mireto.productmanager.contracts
{
	[ServiceContract]
	public interface IProductManager
	{
		[OperationContract]
		void RunInstaller(ProductInfo productInfo, bool requestedFromRemoteSession);

		[OperationContract]
		ProductInfo GetProductInfo(string clientCode, string productName, string currentVersion);
	}

	public enum ProductStatus
	{
		Unknown,
		Ok,
		LicenseExpiryWarning,
		UnlicensedGracePeriod,
		Unlicensed,
		NewVersionPending,
		NewVersionAvailable,
		InstallerError,
		CurrentlyInstalling
	}
}
