/*
 * Supplies the default named-pipe endpoint. NamedPipeDefaultUrl joins the base address and the
 * pipe name with a slash each time it is read.
 */
using System.Net;

namespace com.mireto.productmanager.contracts
{
	public static class Common
	{
		public const string NamedPipeBaseDefaultAddress = "net.pipe://localhost";
		public const string NamedPipeDefaultName = "miretoproductmanagerservice";
		public static string NamedPipeDefaultUrl
		{
			get { return string.Format("{0}/{1}", NamedPipeBaseDefaultAddress, NamedPipeDefaultName); }
		}
	}
}
