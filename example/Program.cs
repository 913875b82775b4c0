/*
 * Builds a sample product with all four identifying fields and two parameters, then prints whether
 * it is undefined and reads the parameters back. It sets a license expiry and prints both the
 * stored License value and the date read back from it. A short sleep process is recorded as the
 * product's installer to show the status that produces. Finally it wraps the product in a
 * ProductInfo, serializes it to indented XML with DataContractSerializer and prints that along
 * with the named pipe address constant.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using com.mireto.productmanager.contracts;

var product = new Product
{
	ClientCode = "CLIENT1",
	OrganisationId = "ORG1",
	ProductName = "Demo",
	ApplicationId = "APP1",
	Parameters = new Dictionary<string, string>
	{
		{ "InstallerUrl", "https://example.com/setup.exe" },
		{ "ProductVersion", "2.1.0" }
	}
};
Console.WriteLine("Undefined: {0}", product.Undefined());
Console.WriteLine("InstallerUrl: {0}", product.GetInstallerUrl());
Console.WriteLine("ProductVersion: {0}", product.GetProductVersion());

// The LicenseExpiry setter fills License, so the next line prints the stored value rather than the
// date.
product.LicenseExpiry = new DateTime(2027, 6, 30);
Console.WriteLine("License: {0}", product.License);
Console.WriteLine("LicenseExpiry: {0:yyyy-MM-dd}", product.LicenseExpiry);

using (var installer = Process.Start("sleep", "5"))
{
	// The name given here must match the live process's name, or the installer does not count as
	// running.
	product.SetStatusFromInstallerProcess(installer.Id, "sleep.exe");
	Console.WriteLine("Status: {0}", product.Status);
	Console.WriteLine("CurrentlyRunningInstaller: {0}", product.CurrentlyRunningInstaller);
	installer.Kill();
}

var info = new ProductInfo { Product = product, Status = ProductStatus.Ok, LicenseExpiry = product.LicenseExpiry };
var writer = new StringWriter();
using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true }))
{
	// Disposing the XmlWriter at the end of the using block flushes the XML into the StringWriter
	// before it is printed.
	new DataContractSerializer(typeof(ProductInfo)).WriteObject(xml, info);
}
Console.WriteLine(writer);
Console.WriteLine("Service address: {0}", Common.NamedPipeDefaultUrl);
