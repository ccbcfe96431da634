using System;

namespace wt1c
{
	// The rest of network_adapter is in iphelper.cs.
	public partial class network_adapter
	{
		public network_adapter(iphelper.IP_ADAPTER_INFO info) {
			Name = info.Adaptername;
			Description = info.Description;
			TypeCode = info.Type;
			switch (info.Type) {
				case 6: Type = "Ethernet"; break;
				case 9: Type = "Token Ring"; break;
				case 15: Type = "FDDI"; break;
				case 23: Type = "PPP"; break;
				case 24: Type = "Loopback"; break;
				case 28: Type = "SLIP"; break;
				case 71: Type = "Wireless"; break;
				default: Type = "Other"; break;
			}
			byte[] mac = new byte[info.AddressLength < 6 ? 6 : info.AddressLength];
			Array.Copy(info.Address, mac, info.AddressLength);
			Mac = new MACAddress(mac);
			Index = info.Index;
			DHCPEnabled = info.DhcpEnabled != 0;
			Addresses = getAddresses(info.IpAddressList, true);
			Gateways = getAddresses(info.GatewayList, false);
			DHCPServer = getAddresses(info.DhcpServer, false);
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			LeaseObtained = epoch.AddSeconds(info.LeaseObtained).ToLocalTime();
			LeaseExpires = epoch.AddSeconds(info.LeaseExpires).ToLocalTime();
		}
	}
}
