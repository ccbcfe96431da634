using System;
using System.Net;

namespace dhcps
{
	internal class addressBytes
	{
		// the 4 bytes of an address in address (network) order
		public static byte[] getBytes(IPAddress address)
		{
			return address.GetAddressBytes();
		}
	}
}
