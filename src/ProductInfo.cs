/*
 * Plain data holder passed through IProductManager. It pairs a Product with its ProductStatus,
 * current and latest versions, release date, notes, installer URL, license expiry and last error.
 */
using System;
using System.ServiceModel;

namespace com.mireto.productmanager.contracts
{
	public class ProductInfo
	{
		public virtual Product Product { get; set; }
		public virtual ProductStatus Status { get; set; }
		public virtual string CurrentVersion { get; set; }
		public virtual string LatestVersion { get; set; }
		public virtual DateTime ReleaseDate { get; set; }
		public virtual string Notes { get; set; }
		public virtual string InstallerUrl { get; set; }
		public virtual DateTime LicenseExpiry { get; set; }
		public virtual string LastError { get; set; }
	}
}
