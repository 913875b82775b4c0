/*
 * Round-trips a ProductInfo through DataContractSerializer via a memory stream. It checks that
 * status, latest version, product name, parameters and license expiry survive the trip. It then
 * reads the operation names from the IProductManager contract description and checks the named
 * pipe address constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using Xunit;

namespace com.mireto.productmanager.contracts.tests
{
	public class ServiceContractTests
	{
		[Fact]
		public void ProductInfoCrossesTheWireAndTheContractNamesItsOperationsAndAddress()
		{
			var product = new Product
			{
				ClientCode = "CLIENT1",
				ProductName = "Demo",
				Parameters = new Dictionary<string, string> { { "InstallerUrl", "https://example.com/setup.exe" } },
				LicenseExpiry = new DateTime(2027, 6, 30)
			};
			var serializer = new DataContractSerializer(typeof(ProductInfo));
			var stream = new MemoryStream();
			serializer.WriteObject(stream, new ProductInfo { Product = product, Status = ProductStatus.NewVersionAvailable, LatestVersion = "2.1.0" });
			// Rewinding is required because the stream sits at its end after writing, and
			// ReadObject reads from the current position.
			stream.Position = 0;
			var read = (ProductInfo)serializer.ReadObject(stream);

			Assert.Equal(ProductStatus.NewVersionAvailable, read.Status);
			Assert.Equal("2.1.0", read.LatestVersion);
			Assert.Equal("Demo", read.Product.ProductName);
			Assert.Equal("https://example.com/setup.exe", read.Product.GetInstallerUrl());
			// The expiry is checked after the round trip, so whatever License holds must
			// deserialize back to the same date.
			Assert.Equal(new DateTime(2027, 6, 30), read.Product.LicenseExpiry);

			var operations = ContractDescription.GetContract(typeof(IProductManager)).Operations.Select(o => o.Name);
			// Names are sorted before comparing, so the check does not depend on the order in
			// which the description lists operations.
			Assert.Equal(new[] { "GetProductInfo", "RunInstaller" }, operations.OrderBy(n => n));
			Assert.Equal("net.pipe://localhost/miretoproductmanagerservice", Common.NamedPipeDefaultUrl);
		}
	}
}
