/*
 * Wraps the Windows IP Helper API to list network adapters and host network settings, measure hop
 * count and round-trip time, resolve MAC addresses by ARP, and add or remove IP addresses on an
 * interface. getAdapters and getFixedInfo call the native function twice: the first call learns
 * the buffer size, and the second fills a pinned byte buffer. RtlMoveMemory then copies the head
 * struct out, and network_adapter or fixedinfo follow the native Next pointers inside that same
 * buffer before it is unpinned. Addresses go to native calls as uints built from the address
 * bytes, with the first byte lowest.
 */
using System;
using System.Runtime.InteropServices;

namespace wt1c
{
	// Summary description for iphelper.
	public class iphelper
	{
        /// <summary>
        /// Managed layout of the native network-parameters block. Each fixed string size is the
        /// matching MAX_ constant plus four, and DnsServerList is the inline head of a linked list
        /// of DNS servers.
        /// </summary>
        public struct FIXED_INFO 
        { 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=132)] 
	        public string HostName; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=132)]
	        public string DomainName; 
	        public IntPtr CurrentDnsServer; 
	        public IP_ADDR_STRING DnsServerList; 
	        public int NodeType; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
	        public string ScopeId; 
	        public int EnableRouting; 
	        public int EnableProxy; 
	        public int EnableDns; 
        }
        /// <summary>
        /// One node of the native adapter list. Next points to the following node inside the same
        /// buffer, and each IP_ADDR_STRING field is the inline head of its own list.
        /// </summary>
        public struct IP_ADAPTER_INFO 
        { 
	        public IntPtr Next; 
	        public int ComboIndex; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
	        public string Adaptername; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=132)] 
	        public string Description; 
	        public int AddressLength; 
	        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
	        public byte[] Address; 
	        public int Index; 
	        public UInt32 Type; 
	        public UInt32 DhcpEnabled; 
	        public IntPtr CurrentIPAddress; 
	        public IP_ADDR_STRING IpAddressList; 
	        public IP_ADDR_STRING GatewayList; 
	        public IP_ADDR_STRING DhcpServer; 
	        /// <summary>
	        /// A bool marshals as a four-byte value by default, which keeps the fields after it at
	        /// their native offsets.
	        /// </summary>
	        public bool HaveWins; 
	        public IP_ADDR_STRING PrimaryWinsServer; 
	        public IP_ADDR_STRING SecondaryWinsServer; 
	        public int LeaseObtained; 
	        public int LeaseExpires; 
        }  
        /// <summary>
        /// Sixteen characters hold a dotted IPv4 string of up to fifteen characters plus its
        /// terminator. Next chains the further entries of the same list.
        /// </summary>
        public struct IP_ADDR_STRING 
        { 
	        public IntPtr Next; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)] 
	        public string IpAddress; 
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
	        public string IpMask; 
	        public int Context; 
        }
		
        private const int MAX_ADAPTER_NAME_LENGTH = 256; 
        private const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128; 
        private const int MAX_ADAPTER_ADDRESS_LENGTH = 8; 
        /// <summary>
        /// The sizing calls return this when the buffer is too small, and they write the required
        /// size back through the size argument.
        /// </summary>
        private const int ERROR_BUFFER_OVERFLOW = 111; 
        private const int MAX_HOSTNAME_LEN = 128; 
        private const int MAX_DOMAIN_NAME_LEN = 128; 
        private const int MAX_SCOPE_ID_LEN = 256; 
 
		[DllImport("kernel32")]
		private static extern long GetLastError(); 

		[DllImport("iphlpapi")]
        private static extern bool GetRTTAndHopCount(uint ipaddr, ref int hopcount, int maxhops, ref int rtt);

		[DllImport("iphlpapi")]
        private static extern int SendARP(uint destip, uint srcip, int[] macaddr, ref int maclen);

        /// <summary>
        /// These RtlMoveMemory aliases copy raw native bytes straight into a managed struct, so the
        /// size passed must be the marshaled size of that struct.
        /// </summary>
        [DllImport("kernel32", EntryPoint="RtlMoveMemory")] 
        internal static extern void LoadAdapterFromPointer(ref IP_ADAPTER_INFO adapter, IntPtr src, int size); 

        [DllImport("kernel32", EntryPoint="RtlMoveMemory")] 
        private static extern void LoadAdapterFromBytes(ref IP_ADAPTER_INFO adapter, byte[] src, int size); 
 
        [DllImport("kernel32", EntryPoint="RtlMoveMemory")] 
        internal static extern void LoadAddressFromPointer(ref IP_ADDR_STRING address, IntPtr src, int size); 

        [DllImport("iphlpapi")] 
        private static extern int GetAdaptersInfo(byte[] adapter, ref int size);

		
		#region AddIPAddress/DeleteIPAddress

		[DllImport("iphlpapi")]
		private static extern int AddIPAddress (UInt32 addr, UInt32 subnet, Int32 ifindex, ref UInt64 NTEContext, ref UInt64 NTEInstance);

		[DllImport("iphlpapi")]
		public static extern int DeleteIPAddress (UInt32 context);

		[DllImport("iphlpapi")]
		private static extern int DeleteIPAddress (UInt64 NTEContext);
		
		/// <summary>
		/// Adds an IPv4 address and mask to the interface. It returns the native context needed to
		/// delete the address later, or 0 when the call fails or throws.
		/// </summary>
		public static UInt64 addAddress(System.Net.IPAddress address, System.Net.IPAddress subnetMask, long interfaceIndex) {
			UInt64 context = 0, instance = 0;
			int rslt = -1;
			try {
				rslt = AddIPAddress((uint)address.Address, (uint)subnetMask.Address, (int)interfaceIndex, ref context, ref instance);
			} catch {}
			if (rslt == 0) return context;
			return 0;
		}

		/// <summary>
		/// A context of 0 is what addAddress returns on failure, so it is skipped. Errors from the
		/// native call are swallowed.
		/// </summary>
		public static void deleteAddress(UInt64 context) {
			if (context == 0) return;
			try {
				DeleteIPAddress((UInt32)context);
			} catch {}
		}
		
		#endregion

        [DllImport("kernel32", EntryPoint="RtlMoveMemory")] 
        internal static extern void LoadFixedInfoFromPointer(ref FIXED_INFO info, IntPtr src, int size); 
 
        [DllImport("kernel32", EntryPoint="RtlMoveMemory")] 
        internal static extern void LoadFixedInfoFromBytes(ref FIXED_INFO info, byte[] src, int size); 

        [DllImport("iphlpapi")] 
        internal static extern int GetNetworkParams(byte[] FixedInfoBuffer, ref int size);

		/// <summary>
		/// For four bytes, builds the long that IPAddress(long) expects, with the first byte
		/// lowest. For example, 192,168,1,0 gives 192 + 168*256 + 1*65536 = 108736, and the L
		/// suffix keeps the top byte from overflowing int. Any other length goes to the byte-array
		/// constructor.
		/// </summary>
		public static System.Net.IPAddress getAddressFromBytes(byte[] addressBytes) {
			if (addressBytes.Length == 4) {
				long address = addressBytes[0] + addressBytes[1]*256 + addressBytes[2]*65536 + addressBytes[3]*16777216L;
				return new System.Net.IPAddress(address);
			}
			return new System.Net.IPAddress(addressBytes);
		}
		
		public static int gethopcount(System.Net.IPAddress ipa) {
			return gethopcount(ipa,32);
		}

		/// <summary>
		/// Returns maxhops+1 when the native call fails, so any result above maxhops means no
		/// answer; with the default of 32 that is 33.
		/// </summary>
		public static int gethopcount(System.Net.IPAddress ipa, int maxhops) {
			int hopcount = 0;
			int rtt = 0;
			uint ipaddr = convertIPA(ipa);
			if (!GetRTTAndHopCount (ipaddr, ref hopcount, maxhops, ref rtt))
				return (maxhops+1);
			return hopcount;
		}

		public static int getrtt(System.Net.IPAddress ipa) {
			return getrtt(ipa,32);
		}

		/// <summary>
		/// Uses the same native call as gethopcount but keeps only the round-trip time, returning
		/// int.MaxValue on failure.
		/// </summary>
		public static int getrtt(System.Net.IPAddress ipa, int maxhops) {
			int hopcount = 0;
			int rtt = 0;
			uint ipaddr = convertIPA(ipa);
			if (!GetRTTAndHopCount (ipaddr, ref hopcount, maxhops, ref rtt))
				return (int.MaxValue);
			return rtt;
		}

		/// <summary>
		/// Sends an ARP request from the default source (0). The reply fills the two ints, which
		/// are packed into one 48-bit value; a nonzero result returns null.
		/// </summary>
		public static MACAddress getMac(System.Net.IPAddress ipa) {
			int[] macAddr = new int[2];
			int macAddrLen = 6; // MAC Address length is 48bit, 6 bytes
			Int64 addr = 0;
			
			uint ipaddr = convertIPA(ipa);
			if (SendARP(ipaddr, 0, macAddr, ref macAddrLen) != 0)
				return null;

			// The second int supplies the high 32 bits and the first the low 32; the uint cast
			// stops a set top bit from sign-extending. MACAddress then takes bytes lowest first,
			// which keeps the order of the reply.
			addr = macAddr[1]*((Int64)0x100000000L) + (uint)macAddr[0];
			return new MACAddress(addr);
		}

		/// <summary>
		/// Any successful ARP reply counts as presence, and the MAC is discarded. getFreeAddress
		/// uses this to probe candidate addresses.
		/// </summary>
		public static bool devicePresent(System.Net.IPAddress ipa) {
			int[] macAddr = new int[2];
			int macAddrLen = 6; // MAC Address length is 48bit, 6 bytes
			
			uint ipaddr = convertIPA(ipa);
			if (SendARP(ipaddr, 0, macAddr, ref macAddrLen) != 0)
				return false;

			return true;
		}

		/// <summary>
		/// The first call passes a null buffer only to get the needed size in ipLength. Both 0 and
		/// ERROR_BUFFER_OVERFLOW go on to allocate; any other code returns null.
		/// </summary>
		public static network_adapter[] getAdapters() {
			IP_ADAPTER_INFO adapterInfo = new IP_ADAPTER_INFO();
			int ipLength = Marshal.SizeOf(adapterInfo); 
            int hr = GetAdaptersInfo(null, ref ipLength); 
            switch (hr) { 
                case 0: 
                case ERROR_BUFFER_OVERFLOW: 
                    byte[] buffer = new byte[ipLength]; 
                    GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned); // the list's Next pointers point into the buffer
                    try {
                        hr = GetAdaptersInfo(buffer, ref ipLength); 
                        if (hr != 0) return null; 
                        // Only the head node is copied out. network_adapter.getAdapters must run
                        // inside the try, before Free, because it follows Next pointers into this
                        // buffer.
                        LoadAdapterFromBytes(ref adapterInfo, buffer, Marshal.SizeOf(adapterInfo)); 
                        return network_adapter.getAdapters(adapterInfo); 
                    } finally { pinned.Free(); }
				default:
					return null;
            } 
		}
		
		/// <summary>
		/// Same two-call pattern as getAdapters, for the host-wide settings. fixedinfo walks the
		/// DNS server list while the buffer is still pinned.
		/// </summary>
		public static fixedinfo getFixedInfo() { 
			FIXED_INFO fInfo = new FIXED_INFO();
			int InfoLength = Marshal.SizeOf(fInfo); 
			int hr = GetNetworkParams(null, ref InfoLength);
			switch (hr) { 
				case 0: 
				case ERROR_BUFFER_OVERFLOW: 
					byte[] buffer = new byte[InfoLength]; 
					GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned); // the DNS list's Next pointers point into the buffer
					try {
						hr = GetNetworkParams(buffer, ref InfoLength); 
						if (hr != 0) return null; 
						LoadFixedInfoFromBytes(ref fInfo, buffer, Marshal.SizeOf(fInfo)); 
						return new fixedinfo(fInfo); 
					} finally { pinned.Free(); }
				default:
					return null;
			} 
		}

		public static System.Net.IPAddress getNetwork(System.Net.IPAddress address, System.Net.IPAddress subnetmask) {
			byte[] addr = address.GetAddressBytes();
			byte[] subnet = subnetmask.GetAddressBytes();
			if (addr.Length == 4 && subnet.Length == 4) {
				byte[] network = new byte[4];
				for(int i=0;i<4;i++) network[i] = (byte)(addr[i]&subnet[i]);
				return getAddressFromBytes(network);
			}
			return null;
		}
		
		public static bool isSubnetUsed(System.Net.IPAddress address, System.Net.IPAddress subnet) {
			return isSubnetUsed(address, subnet, null);
		}
		
		/// <summary>
		/// Reports whether any adapter other than host, matched by Name, has an address on the same
		/// network as address/subnet. With host null, every adapter is checked, and non-IPv4 input
		/// throws.
		/// </summary>
		public static bool isSubnetUsed(System.Net.IPAddress address, System.Net.IPAddress subnet, network_adapter host) {
			System.Net.IPAddress network = getNetwork(address, subnet);
			if (network == null) throw new Exception("Invalid address format!");
			network_adapter[] adapters = getAdapters();
			foreach(network_adapter adapter in adapters) if ((host == null || host.Name != adapter.Name)) {
				foreach(IP_Interface ip in adapter.Addresses) {
					System.Net.IPAddress adnet = getNetwork(ip.address, ip.subnet);
					if (network.Equals(adnet)) return true;
				}
			}
			return false;
		}
    
		private static uint convertIPA(System.Net.IPAddress ipa) {
    		byte[] Address = ipa.GetAddressBytes();
			uint ipaddr = 0;
			uint increment = 1;
			foreach(byte next in Address) {
				ipaddr = ipaddr + next*increment;
				increment = increment*256;
			}
			return ipaddr;
		}   

	}

    /// <summary>
    /// Holds six MAC bytes and their colon-separated upper-case hex text. Both are set in the
    /// constructor and read through the implicit conversions.
    /// </summary>
    public class MACAddress
    {
        protected byte[] byteval;
        protected string stringval;
        
        /// <summary>
        /// Takes the low byte of val_intel first, so 0x665544332211 yields bytes 11,22,33,44,55,66
        /// and the text 11:22:33:44:55:66.
        /// </summary>
        public MACAddress(Int64 val_intel) {
            byteval = new byte[6];
            stringval = "";
            for(int i=0;i<6;i++) { 
                byteval[i] = (byte)(val_intel%0x100);
                val_intel /= 0x100;
                if (i<5)
                    stringval += byteval[i].ToString("X2") + ":";
                else
                    stringval += byteval[i].ToString("X2");
            }
        }
        
		/// <summary>
		/// Keeps a reference to the given array, which needs at least six bytes or the indexing
		/// throws.
		/// </summary>
		public MACAddress(byte[] val) {
			this.byteval = val;
			stringval = "";
			for(int i=0;i<5;i++)
				stringval += byteval[i].ToString("X2") + ":";
			stringval += byteval[5].ToString("X2");
		}
		
		/// <summary>
		/// Resolves by ARP. On failure the text becomes a message and the bytes are all zero; on
		/// success both are taken from the resolved instance.
		/// </summary>
		public MACAddress(System.Net.IPAddress ipa) {
			MACAddress resolved = iphelper.getMac(ipa);
			if (resolved == null) {
				stringval = "Could not resolve.";
				byteval = new byte[6];
			} else {
				stringval = (string)resolved;
				byteval = (byte[])resolved;
			}
		}

        public static implicit operator string(MACAddress ma) {
            return ma.stringval;
        }

        public static implicit operator byte[](MACAddress ma) {
            return ma.byteval;
        }
    }
    
    /// <summary>
    /// One address/mask pair from a native list, together with the native context that
    /// DeleteIPAddress needs. A context of -1 marks an entry already removed.
    /// </summary>
    public class IP_Interface 
    {
		public System.Net.IPAddress address, subnet;
		private network_adapter adapter;
		private int context;

		public IP_Interface(string addr, string subnt, int contxt, network_adapter adptr) { 
			address = System.Net.IPAddress.Parse(addr); 
			subnet = System.Net.IPAddress.Parse(subnt);
			context = contxt;
			adapter = adptr;
		} 
		
		/// <summary>
		/// Deletes the address from the system only while a context is held. On success it clears
		/// address and subnet and sets context to -1, so later calls return false.
		/// </summary>
		public bool remove() {
			if (context != -1 && iphelper.DeleteIPAddress((uint)context) == 0) {
				address = subnet = null;
				context = -1;
				return true;
			}
			return false;
		}
    }
    
    public partial class network_adapter 
    {
		public string Name, Description, Type;
		public uint TypeCode;
		public MACAddress Mac;
        public int Index;
		public bool DHCPEnabled;
		public IP_Interface[] Addresses, Gateways, DHCPServer;
        public DateTime LeaseObtained, LeaseExpires;
        
		/// <summary>
		/// Adds the inline head entry unconditionally, then follows Next pointers into the native
		/// buffer, overwriting the local copy each step. The owner is set only when local is true.
		/// </summary>
		IP_Interface[] getAddresses(iphelper.IP_ADDR_STRING iplist, bool local) {
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			network_adapter adapter = null;
			if (local) adapter = this;
			iphelper.IP_ADDR_STRING address = iplist;
			al.Add(new IP_Interface(address.IpAddress, address.IpMask, address.Context, adapter));
			while (address.Next != IntPtr.Zero) { 
				iphelper.LoadAddressFromPointer(ref address, address.Next, Marshal.SizeOf(address));
				al.Add(new IP_Interface(address.IpAddress, address.IpMask, address.Context, adapter));
			};
			IP_Interface[] addresses = new IP_Interface[al.Count];
			al.CopyTo(addresses);
			return addresses;
		}

		/// <summary>
		/// Builds one network_adapter per node, starting from the head that iphelper.getAdapters
		/// copied. The Next pointers are valid only while that buffer stays pinned.
		/// </summary>
		public static network_adapter[] getAdapters(iphelper.IP_ADAPTER_INFO ipl) {
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			iphelper.IP_ADAPTER_INFO pAdapterInfo = ipl;
			al.Add(new network_adapter(pAdapterInfo));
			while (pAdapterInfo.Next != IntPtr.Zero) { 
				iphelper.LoadAdapterFromPointer(ref pAdapterInfo, pAdapterInfo.Next, Marshal.SizeOf(pAdapterInfo)); 
				al.Add(new network_adapter(pAdapterInfo));
			} 
			network_adapter[] adapters = new network_adapter[al.Count];
			al.CopyTo(adapters);
			return adapters;			
		}

        public string getAdapterID() {
            if (Addresses[0].address.ToString() == "0.0.0.0")
                return "Not Configured (" + Description + ")";
            else
                return Addresses[0].address.ToString() + " (" + Description + ")"; 
        }
        
        public bool configured() {
            if (Addresses[0].address.ToString() == "0.0.0.0")
                return false;
            return true;
        }
        
        public System.Net.IPAddress getFreeAddress() {
        	return getFreeAddress(0,10);
        }
        /// <summary>
        /// Scans host numbers from startaddress upward inside the network of Addresses[networkid].
        /// It returns the first address that gets no ARP reply, or null once the masked host number
        /// wraps to all zeros.
        /// </summary>
        public System.Net.IPAddress getFreeAddress(int networkid, int startaddress) {
            byte[] devip = Addresses[networkid].address.GetAddressBytes();
            byte[] subnet = Addresses[networkid].subnet.GetAddressBytes();
            // devip now holds the network address.
            for(int i=0;i<4;i++) devip[i] = (byte)(devip[i]&subnet[i]);
            
            int n = startaddress;
            byte[] target = new byte[4];
            target[3] = (byte)((n%0x100)&(subnet[3]^0xff));
            target[2] = (byte)(((n/0x100)%0x100)&(subnet[2]^0xff));
            target[1] = (byte)(((n/0x10000)%0x100)&(subnet[1]^0xff));
            target[0] = (byte)(((n/0x1000000)%0x100)&(subnet[0]^0xff));
            while (target[3] != 0 || target[2] != 0 || target[1] != 0 || target[0] != 0) {
            	// Adding the network bytes acts as OR here, because the masked host bits and the
            	// network bits never overlap.
            	target[3] += devip[3];
            	target[2] += devip[2];
            	target[1] += devip[1];
            	target[0] += devip[0];
            	if(!iphelper.devicePresent(System.Net.IPAddress.Parse(""+target[0]+"."+target[1]+"."+target[2]+"."+target[3])))
                	return System.Net.IPAddress.Parse(""+target[0]+"."+target[1]+"."+target[2]+"."+target[3]);
				n++;
	            target[3] = (byte)((n%0x100)&(subnet[3]^0xff));
	            target[2] = (byte)(((n/0x100)%0x100)&(subnet[2]^0xff));
	            target[1] = (byte)(((n/0x10000)%0x100)&(subnet[1]^0xff));
	            target[0] = (byte)(((n/0x1000000)%0x100)&(subnet[0]^0xff));
            }
            return null;
        }
        
        public System.Net.IPAddress getAddress() {
			return Addresses[0].address;
        }

        public System.Net.IPAddress getSubnet() {
            return Addresses[0].subnet;
        }

        public System.Net.IPAddress getGateway() {
            return Gateways[0].address;
        }
    }

    /// <summary>
    /// Host name, domain name and DNS server addresses copied from a FIXED_INFO. The DNS list is
    /// walked in the constructor because its Next pointers stay valid only while getFixedInfo keeps
    /// the buffer pinned.
    /// </summary>
    public class fixedinfo
    {
		public string HostName, DomainName;
		private IP_Interface[] DnsServers_Full;
		public System.Net.IPAddress[] DnsServers;
		
		public fixedinfo(iphelper.FIXED_INFO info) { 
			DnsServers_Full = getAddresses(info.DnsServerList);
			DomainName = info.DomainName; 
			HostName = info.HostName;
			DnsServers = new System.Net.IPAddress[DnsServers_Full.Length];
			for(int i=0;i<DnsServers_Full.Length;i++)
				DnsServers[i] = DnsServers_Full[i].address;
		} 
		
		/// <summary>
		/// getAddresses always yields at least the head entry, so null comes back only if
		/// DnsServers is empty.
		/// </summary>
		public System.Net.IPAddress getPrimaryDns() {
			if (DnsServers.Length > 0) return DnsServers[0];
			return null;
		}
		
		/// <summary>
		/// Same list walk as network_adapter.getAddresses, but the entries get no owning adapter.
		/// </summary>
		IP_Interface[] getAddresses(iphelper.IP_ADDR_STRING iplist) {
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			iphelper.IP_ADDR_STRING address = iplist;
			al.Add(new IP_Interface(address.IpAddress, address.IpMask, address.Context, null));
			while (address.Next != IntPtr.Zero) { 
				iphelper.LoadAddressFromPointer(ref address, address.Next, Marshal.SizeOf(address));
				al.Add(new IP_Interface(address.IpAddress, address.IpMask, address.Context, null));
			};
			IP_Interface[] addresses = new IP_Interface[al.Count];
			al.CopyTo(addresses);
			return addresses;
		}		
    }
}
