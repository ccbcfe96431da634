/*
 * Registers an IP address and subnet on a chosen network_adapter through iphelper.addAddress and
 * can run a dhcps server on it. Each configuration is kept in a NAME.vir file of key=value lines
 * in the working directory. A non-zero context from addAddress marks the address as live; release,
 * delete and the finalizer hand it back. Property setters change only in-memory settings. commit
 * reapplies address, subnet and adapter, and dhcpAllow or commit start or stop the DHCP server.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using wt1c;
namespace dhcps
{
	public class virtualAddress
	{
		private IPAddress			address;
		private IPAddress			subnet;
		private network_adapter		adapter;
		private string				name="adapter0";
		private ulong				context=0;
		private dhcps				dhcpServer;
		private bool				dhcpEnabled=false;
		private bool				allowDhcp=true;
		public virtualAddress(	string NameV,
								IPAddress AddressV,
								IPAddress SubnetV,
								network_adapter AdapterV) : this(NameV,AddressV,SubnetV,AdapterV,false,true)
		{
			
		}
		public virtualAddress(	string NameV,
								IPAddress AddressV,
								IPAddress SubnetV,
								network_adapter AdapterV,
								bool dhcpEn) : this(NameV,AddressV,SubnetV,AdapterV,dhcpEn,true)
		{
			
		}
		public virtualAddress(	string NameV,
								IPAddress AddressV,
								IPAddress SubnetV,
								network_adapter AdapterV,
								bool dhcpEn,
								bool startNow)
		{
			// Nothing is added, and no DHCP server is started, when startNow is false or the
			// address is already present.
			if (startNow) 
			{
				if (!iphelper.devicePresent(AddressV)) 
				{
					context=iphelper.addAddress(AddressV,SubnetV,AdapterV.Index);
					if (dhcpEn) dhcpServer=new dhcps(AddressV,SubnetV);
				}
			}
			name=NameV;
			address=AddressV;
			subnet=SubnetV;
			adapter=AdapterV;
			dhcpEnabled=dhcpEn;
		}
		public virtualAddress(	string NameV):this(NameV,true)
		{}
		public virtualAddress(	string NameV,
								bool startNow)
		{
			if (File.Exists(NameV+".vir"))
			{
				try
				{
					StreamReader sr=new StreamReader(NameV+".vir",System.Text.Encoding.ASCII);
					string inStr;
					string inV="";
					string inS="";
					string inA="";
					string inH="";
					while ((inStr=sr.ReadLine())!=null)
					{
						// Keys are matched case-insensitively, so the capitalised keys written by
						// save load back. DHCP is on only if some line starts with dhcp=1.
						if (inStr.ToLower().StartsWith("address=")) inV=inStr.Substring(8);
						else if (inStr.ToLower().StartsWith("subnet=")) inS=inStr.Substring(7);
						else if (inStr.ToLower().StartsWith("adapter=")) inA=inStr.Substring(8);
						else if (inStr.ToLower().StartsWith("hwa=")) inH=inStr.Substring(4);
						else if (inStr.ToLower().StartsWith("dhcp=1")) dhcpEnabled=true;
					}
					sr.Close();
					this.name=NameV;
					// IPAddress.Parse throws on a missing or malformed value; the catch below then
					// leaves context at 0, so valid is false.
					this.address=IPAddress.Parse(inV);
					this.subnet=IPAddress.Parse(inS);
					this.AdapterName=inA;
					// The adapter is looked up by name first, and by the saved hardware address
					// only when no adapter has that name.
					if (this.AdapterName!=inA)
						this.HWAddress=inH;
					if (startNow)
					{
						if (!iphelper.devicePresent(address))
						{
							// If neither lookup matched, the address is not added and context
							// stays 0.
							if ((this.AdapterName==inA) || (this.HWAddress==inH))
							{
								this.context=iphelper.addAddress(this.address,this.subnet,this.adapter.Index);
								if (dhcpEnabled && allowDhcp) dhcpServer=new dhcps(this.address,this.subnet);
							}
						}
					}
				}
				catch 
				{
				}
			}
		}
		public static virtualAddress[] configureAddresses()
		{
			string[] files=Directory.GetFiles(".","*.vir");
			virtualAddress[] Addresses=new virtualAddress[files.Length];
			for (int i=0;i<files.Length;i++) 
			{
				Addresses[i]=new virtualAddress((new FileInfo(files[i])).Name.Replace(".vir",""));
			}
			return Addresses;
		}
		/// <summary>
		/// Hands the address back if it is still held when the object is collected.
		/// </summary>
		~virtualAddress()
		{
			if (context!=0) iphelper.deleteAddress(context);

		}
		public bool dhcp
		{
			get 
			{ 
				return dhcpEnabled;
			}
			set 
			{ 
				dhcpEnabled=value;
			}
		}
		public bool valid
		{
			get
			{
				if (this.context!=0) return true;
				else return false;
			}
		}
		public string	Name
		{
			get {return this.name;}
			set {if (File.Exists(name+".vir")) File.Move(name+".vir",value+".vir");name=value;}
		}
		public IPAddress	Address
		{
			get {return this.address;}
			set {this.address=value;}
		}
		public IPAddress	Subnet
		{
			get {return this.subnet;}
			set {this.subnet=value;}
		}
		public network_adapter	Adapter
		{
			get {return this.adapter;}
			set {this.adapter=value;}
		}
		public string	 AdapterName
		{
			get {return adapter.Name;}
			// Falls back to the first adapter when no name matches, and leaves adapter unchanged
			// when there are none. The file constructor detects the fallback by reading the name
			// back.
			set
			{
				network_adapter[] adapters=iphelper.getAdapters();
				if (adapters.Length>0)
				{
					adapter=adapters[0];
					foreach(network_adapter candidate in adapters)
					{
						if (candidate.Name==value) 
						{
							adapter=candidate;
							break;
						}
					}
				}
			}
		}
		public string	 HWAddress
		{
			get {return adapter.Mac;}
			set
			{
				network_adapter[] adapters=iphelper.getAdapters();
				if (adapters.Length>0)
				{
					adapter=adapters[0];
					foreach(network_adapter candidate in adapters)
					{
						if (candidate.Mac==value) 
						{
							adapter=candidate;
							break;
						}
					}
				}
			}

		}
		/// <summary>
		/// The old server is shut down first, closing its port 67 socket before a new server binds.
		/// Errors are swallowed, so a failed add can leave the old address already deleted.
		/// </summary>
		public void commit()
		{
			try{
				if (dhcpServer!=null)
				{
					dhcpServer.Shutdown();
					dhcpServer=null;
				}
				iphelper.deleteAddress(this.context);
				this.context=iphelper.addAddress(this.address,this.subnet,this.adapter.Index);
				if (dhcpEnabled && allowDhcp) dhcpServer=new dhcps(this.address,this.subnet);
			}
			catch
			{
			}
		}
		public void release()
		{
			try
			{
				if (dhcpServer!=null)
				{
					dhcpServer.Shutdown();
					dhcpServer=null;
				}
				iphelper.deleteAddress(context);
				// Zeroing context makes valid false and keeps the finalizer from deleting again.
				context=0;
			}
			catch
			{
			}
		}
		public void save()
		{
			try
			{
				StreamWriter sw=new StreamWriter(this.name+".vir",false,System.Text.Encoding.ASCII);
				sw.WriteLine("Address="+address.ToString());
				sw.WriteLine("Subnet="+subnet.ToString());
				sw.WriteLine("Adapter="+adapter.Name);
				sw.WriteLine("HWA="+adapter.Mac);
				if (dhcpEnabled) sw.WriteLine("dhcp=1");
				sw.Close();
			}
			catch
			{
			}
		}
		public void delete()
		{
			if (context!=0) this.release();
			try 
			{
				if (File.Exists(this.name+".vir")) File.Delete(this.name+".vir");
			}
			catch 
			{
			}
			
		}
		/// <summary>
		/// Disabling stops any running server. Enabling starts one only when the dhcp flag is set,
		/// and does nothing otherwise.
		/// </summary>
		public void dhcpAllow(bool enable)
		{
			this.allowDhcp=enable;
			if (enable && dhcpEnabled)
			{
				if (dhcpServer==null) dhcpServer=new dhcps(this.address,this.subnet);
			}
			else if (!enable)
			{
				if (dhcpServer!=null)
				{
					dhcpServer.Shutdown();
					dhcpServer=null;
				}
			}
		}
	}
}
