/*
 * Serves DHCP on one subnet. A UDP socket on the host address and another on the broadcast
 * address, both on port 67, pass datagrams to handleFrame. handleFrame parses each one as a
 * DHCPFrame and gives it to the dhcp_session stored under its xid, creating that session if none
 * exists. Leases live in three tables kept in step under addressTableLock: leases, addresses keyed
 * by IPAddress, and devices keyed by MAC as ulong. Dynamic assignment walks upward from the host
 * part of a start address. Shutdown closes the sockets and ends the receive loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;

namespace dhcps
{
	public class dhcps
	{
		/// <summary>
		/// Loopback replaces IPAddress.Any here. This address is reserved in addresses with a
		/// zeroed MAC, so it is never assigned.
		/// </summary>
		internal IPAddress					hostAddress;
		internal IPAddress					subnetMask;
		private IPEndPoint					listenAddress;
		/// <summary>
		/// Set by calculateNetworkNumber: network holds the start address's masked bits and station
		/// its host bits, which is where assignAddress begins searching.
		/// </summary>
		private byte[]						network;
		private byte[]						station;
		private Socket						incomming;
		/// <summary>
		/// Holds the same Socket object as incomming, so replies leave from port 67; socketLock
		/// serialises sends.
		/// </summary>
		private Socket						outgoing;
		private Socket						broadcasts;
		public static TimeSpan				serverDelay;
		private Mutex						socketLock=new Mutex();
		private Mutex						socketInLock=new Mutex();
		private Hashtable					sessions=new Hashtable(20);
		private long						sessionCount=0;
		private Mutex						sessionLock=new Mutex();
		private ArrayList					leases=new ArrayList();
		/// <summary>
		/// Keyed by IPAddress. The host lease and conflicted leases stay here without a devices
		/// entry, which keeps those addresses from being offered.
		/// </summary>
		private Hashtable					addresses=new Hashtable(20);
		private Hashtable					devices=new Hashtable(20);
		/// <summary>
		/// Only set when a static table is passed; when true, no address is assigned beyond
		/// existing leases.
		/// </summary>
		private bool						staticOnly=false;
		private Mutex						addressTableLock=new Mutex();
		public	dhcps(	IPAddress HostAddress,
						IPAddress SubnetMask) : this(HostAddress,SubnetMask,HostAddress,null,false)
		{
		} 
		public	dhcps(	IPAddress HostAddress, 
				IPAddress SubnetMask, 
				IPAddress startAddress) : this(HostAddress,SubnetMask,startAddress,null,false)
		{
			
		}
		public	dhcps(	IPAddress HostAddress, 
						IPAddress SubnetMask, 
						IPAddress startAddress, 
						Hashtable staticIPTable) : this(HostAddress,SubnetMask,startAddress,staticIPTable,false)
		{
			
		}
		public	dhcps(	IPAddress HostAddress, 
						IPAddress SubnetMask, 
						IPAddress startAddress, 
						Hashtable staticIPTable,
						 bool StaticOnly)
		{
			// Only hostAddress gets loopback; listenAddress below binds HostAddress as given.
			if (HostAddress != IPAddress.Any)
				hostAddress=HostAddress;
			else hostAddress=IPAddress.Loopback;
			subnetMask=SubnetMask;
			if (staticIPTable!=null)
			{
				Lease currentLease;
				// Each key must be a 6-byte array, since macaddress throws otherwise. Static
				// entries enter all three tables before any dynamic assignment.
				foreach(byte[]macaddr in staticIPTable.Keys)
				{
					currentLease=new Lease((IPAddress)staticIPTable[macaddr],subnetMask,macaddr);
					leases.Add(currentLease);
					devices.Add((ulong)new macaddress(macaddr),currentLease);
					addresses.Add(currentLease.address,currentLease);
				}
				staticOnly=StaticOnly;
			}
			listenAddress=new IPEndPoint(HostAddress,67);
			IPEndPoint clientEP=new IPEndPoint(IPAddress.Any,68);
			EndPoint remoteEP=(EndPoint)clientEP;

			incomming=new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp);
			outgoing=incomming;
			
			outgoing.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.Broadcast,1);
			incomming.Bind(listenAddress);
			// a socket bound to the managed address gets no broadcasts here: cameras broadcast their requests
			broadcasts=new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp);
			broadcasts.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,1);
			broadcasts.Bind(new IPEndPoint(IPAddress.Broadcast,67));

			// Entered in addresses only, so the search skips the host address while no MAC maps to
			// it.
			addresses.Add(hostAddress,new Lease(hostAddress,subnetMask,new byte[6]));
			ExternalCheck(hostAddress,new byte[6]);
			calculateNetworkNumber(startAddress,true);
			byte[]  newFrame=new byte[1500];

			// Each socket gets its own buffer. The state pair names the socket to re-arm and the
			// buffer holding the datagram.
			incomming.BeginReceiveFrom(newFrame,0,1500,SocketFlags.None,ref remoteEP,handleFrame,new object[]{incomming,newFrame});
			newFrame=new byte[1500];
			broadcasts.BeginReceiveFrom(newFrame,0,1500,SocketFlags.None,ref remoteEP,handleFrame,new object[]{broadcasts,newFrame});
		}
		public	void Shutdown()
		{
			// incomming is nulled under the lock that handleFrame takes, so a callback completing
			// afterwards returns without re-arming.
			this.socketInLock.WaitOne();
			try
			{
				if (this.incomming!=null)
				{
					try { this.incomming.Shutdown(SocketShutdown.Both); } catch {} // an unconnected UDP socket may refuse shutdown
					this.incomming.Close();
					this.incomming=null;
					this.broadcasts.Close();
				}

			}
			catch
			{
			}
			this.socketInLock.ReleaseMutex();
			// outgoing is the socket already closed above; nulling it makes sendData drop any
			// later reply.
			this.socketLock.WaitOne();
			try 
			{
			if (this.outgoing!=null)
			{
				try { this.outgoing.Shutdown(SocketShutdown.Both); } catch {}
				this.outgoing.Close();
				
			}} 
			catch
			{}
			this.outgoing=null;
			this.socketLock.ReleaseMutex();
		}
		/// <summary>
		/// Completion callback for both sockets. It re-arms the receive with a fresh buffer before
		/// parsing, so the next datagram can arrive while this one goes to its session.
		/// </summary>
		internal	void handleFrame(IAsyncResult iar)
		{
			IPEndPoint	clientEP=new IPEndPoint(IPAddress.Any,68);
			EndPoint	remoteEP=(EndPoint)clientEP;

			object[] state=(object[])iar.AsyncState;
			Socket from=(Socket)state[0];

			this.socketInLock.WaitOne();
			if (incomming==null) { this.socketInLock.ReleaseMutex(); return; }	// shut down: the other socket's callback comes here too
			int recv=0;
			try { recv=from.EndReceiveFrom(iar,ref remoteEP); } catch (SocketException) {}	// e.g. a reset for an earlier reply: no frame, receive again

			byte[]  newFrame=new byte[1500];

			from.BeginReceiveFrom(newFrame,0,1500,SocketFlags.None,ref remoteEP,handleFrame,new object[]{from,newFrame});
			
			this.socketInLock.ReleaseMutex();
			byte[] frame=(byte[])state[1];

			// recv stays 0 if EndReceiveFrom threw; only the first recv bytes of the buffer are
			// the datagram.
			DHCPFrame dFrame=new DHCPFrame(frame,recv);

			if (dFrame.valid)
			{
				// Routing by transaction id sends each packet of one exchange to the same session.
				if (isSession(dFrame.xid))
				{
					findSession(dFrame.xid).process(dFrame);
				} 
				else
				{
					dhcp_session newSession=new dhcp_session(dFrame,this,serverDelay);
					addSession(newSession);
					newSession.process(dFrame);
				}
			}

		}
		/// <summary>
		/// Errors are swallowed, and frames are dropped after Shutdown, so callers see no failure.
		/// </summary>
		internal	void sendData(byte[] frame, 
								int count,
								IPEndPoint dest)
		{
			socketLock.WaitOne();
			try
			{
				if (outgoing!=null)	outgoing.SendTo(frame,count,SocketFlags.None,dest);
			}
			catch
			{
				
			}
			socketLock.ReleaseMutex();
		}
		private void calculateNetworkNumber()
		{
			calculateNetworkNumber(hostAddress,true);
		}
		private void calculateNetworkNumber(IPAddress startAddress)
		{
			calculateNetworkNumber(startAddress,true);
		}
		/// <summary>
		/// Splits startAddress byte by byte. With mask bytes 255,255,255,0 and start bytes
		/// 192,168,1,10, network is 192,168,1,0 and station is 0,0,0,10. With onlyAbove false,
		/// station becomes 0,0,0,2 instead; every call shown passes true.
		/// </summary>
		private void calculateNetworkNumber(IPAddress startAddress,bool onlyAbove)
		{
			byte[] start=addressBytes.getBytes(startAddress);
			network=new byte[4];
			station=new byte[4];
			byte[] subnet=addressBytes.getBytes(subnetMask);
			for (int i=0;i<4;i++)
			{
				network[i]=(byte)(start[i] & subnet[i]);
				station[i]=(byte)((~subnet[i])& start[i]);
			}
			if (!onlyAbove)
			{
				station[0]=0;
				station[1]=0;
				station[2]=0;
				station[3]=2;
			}
		}
		internal	void removeAddress(Lease currentLease)
		{
			addressTableLock.WaitOne();
			leases.Remove(currentLease);
			addresses.Remove(currentLease.address);
			devices.Remove((ulong)new macaddress(currentLease.hwaddress));
			addressTableLock.ReleaseMutex();
		}
		internal	void removeAddress(IPAddress ipa)
		{
			if (!addresses.Contains(ipa)) return;
			Lease currentLease=(Lease)addresses[ipa];
			removeAddress(currentLease);
		}
		internal	void removeAddress(byte[] macaddr)
		{
			if (!devices.Contains((ulong)new macaddress(macaddr))) return;
			Lease currentLease=(Lease)devices[(ulong)new macaddress(macaddr)];
			removeAddress(currentLease);
		}
		/// <summary>
		/// Unlike removeAddress, this keeps the lease in addresses, so its IP is never offered
		/// again. devices is cleared before markInvalid, because the zeroed hwaddress would no
		/// longer find the entry.
		/// </summary>
		internal	void conflictAddress(Lease currentLease)
		{
			addressTableLock.WaitOne();
			devices.Remove((ulong)new macaddress(currentLease.hwaddress));
			leases.Remove(currentLease);
			currentLease.markInvalid();
			addressTableLock.ReleaseMutex();
		}
		internal	void conflictAddress(IPAddress ipa)
		{
			if (!addresses.Contains(ipa)) return;
			Lease currentLease=(Lease)addresses[ipa];
			conflictAddress(currentLease);
		}
		/// <summary>
		/// Returns null when the address is already in addresses, host and conflicted ones
		/// included; otherwise records a new lease for macaddr.
		/// </summary>
		internal Lease assignAddress(IPAddress requestedAddress, byte[] macaddr)
		{
			addressTableLock.WaitOne();
			if (addresses.Contains(requestedAddress))
				{
				addressTableLock.ReleaseMutex();
				return null;
				}
			Lease currentLease=new Lease(requestedAddress,subnetMask,macaddr);
			leases.Add(currentLease);
			addresses.Add(requestedAddress,currentLease);
			devices.Add((ulong)new macaddress(macaddr),currentLease);
			addressTableLock.ReleaseMutex();
			return currentLease;
		}
		/// <summary>
		/// A MAC that already has a lease gets it back, static or not. Otherwise, unless staticOnly
		/// is set, candidates start one step above station and move on while taken or rejected by
		/// ExternalCheck.
		/// </summary>
		public		Lease assignAddress(byte[] macaddr)
		{
			addressTableLock.WaitOne();
			if (devices.Contains((ulong)new macaddress(macaddr)))
			{
				addressTableLock.ReleaseMutex();
				return (Lease)devices[(ulong)new macaddress(macaddr)];
			}
			if (staticOnly)
			{
				addressTableLock.ReleaseMutex();
				return null;
			}
			byte[] newAddress=new byte[4];
			station.CopyTo(newAddress,0);
			newAddress=incrementStation(newAddress);
			while (addresses.Contains(generateIP(network,newAddress)) ||
					!ExternalCheck(generateIP(network,newAddress),macaddr))
			{
				// Having come round to the start station while it too is unavailable, the pool is
				// exhausted and null is returned.
				if (this.generateIP(this.network,newAddress).Equals(this.generateIP(this.network,this.station))) 
				{
					addressTableLock.ReleaseMutex();
					return null;
				}
				newAddress=incrementStation(newAddress);
			}
			IPAddress newIP=generateIP(network,newAddress);
			Lease currentLease=new Lease(newIP,subnetMask,macaddr);
			leases.Add(currentLease);
			addresses.Add(newIP,currentLease);
			devices.Add((ulong)new macaddress(macaddr),currentLease);
			addressTableLock.ReleaseMutex();
			return currentLease;
		}
		public		void cleanupSessions()
		{
			DateTime now=DateTime.Now;
			// Session numbers are collected first because a Hashtable cannot change while its
			// Values are enumerated.
			ArrayList expired=new ArrayList();
			this.sessionLock.WaitOne();

			foreach (dhcp_session listed in this.sessions.Values)
			{
				if ((now-listed.Modified)>new TimeSpan(1,0,0))
				{
					expired.Add(listed.sessionNumber);
				}
			}

			foreach (uint listed in expired)
			{
				if (this.sessions.ContainsKey(listed))
				{
					this.sessions.Remove(listed);
				}

			}
			this.sessionLock.ReleaseMutex();

		}
		/// <summary>
		/// A session number already present is ignored, so sessionCount counts only new entries.
		/// </summary>
		internal	void addSession(dhcp_session session)
		{
			this.sessionLock.WaitOne();
			if (!sessions.ContainsKey(session.sessionNumber))
			{
				sessions.Add(session.sessionNumber,session);
				this.sessionCount++;
			}
			this.sessionLock.ReleaseMutex();
		}
		internal	void removeSession(uint sessionID)
		{
			this.sessionLock.WaitOne();
			if (sessions.ContainsKey(sessionID))
			{
				sessions.Remove(sessionID);
				this.sessionCount--;
			}
			this.sessionLock.ReleaseMutex();
		}
		internal	void removeSession(byte[] hwaddress)
		{
			dhcp_session remove=null;
			this.sessionLock.WaitOne();
			foreach(dhcp_session listed in this.sessions.Values)
			{
				if ((ulong)(macaddress)listed.MACAddress==(ulong)(macaddress)hwaddress) 
				{
					remove=listed;
					break;
				}
			}
			if ((remove!=null) && this.sessions.ContainsKey(remove.sessionNumber)) this.sessions.Remove(remove.sessionNumber);
			this.sessionLock.ReleaseMutex();
			
		}
		internal	dhcp_session findSession(uint sessionID)
		{
			dhcp_session found=null;
			this.sessionLock.WaitOne();
			if (sessions.ContainsKey(sessionID))
			{
				found=(dhcp_session)sessions[sessionID];
			}
			this.sessionLock.ReleaseMutex();
			return found;
		}
		internal	bool isSession(uint sessionID)
		{
			bool found=false;
			this.sessionLock.WaitOne();
			found=sessions.ContainsKey(sessionID);
			this.sessionLock.ReleaseMutex();
			return found;
		}
		public		bool isLease(byte[] hwaddress)
		{
			this.addressTableLock.WaitOne();
			bool exists=this.devices.Contains((ulong)new macaddress(hwaddress));
			this.addressTableLock.ReleaseMutex();
			return exists;
		}
		public		Lease getLease(byte[] hwaddress)
		{
			Lease output=null;
			this.addressTableLock.WaitOne();
			if (this.devices.Contains((ulong)new macaddress(hwaddress)))
			{
				output=(Lease)this.devices[(ulong)new macaddress(hwaddress)];				
			}
			this.addressTableLock.ReleaseMutex();
			return output;
		}

		/// <summary>
		/// Changes the given array in place and returns it. When byte 3 reaches 255 it is set to 1
		/// and carries upward, so 0,0,0,254 becomes 0,0,1,1.
		/// </summary>
		private		byte[] incrementStation(byte[] address)
		{
			byte[] output=address;
			if (++output[3]==255)
			{
				output[3]=1;
				if (++output[2]==0)
				{
					if (++output[1]==0)
					{
						++output[0];
					}
				}
			}
			return output;
		}
		private		IPAddress generateIP(byte[] network, byte[] station)
		{
			byte[] outputBytes=new byte[4];
			byte[] subnet=addressBytes.getBytes(this.subnetMask);
			for (int i=0;i<4;i++) 
			{
				outputBytes[i]=(byte)(network[i] | (station[i] & (~subnet[i])));
			}
			return generateAddress(outputBytes);
		}
		internal IPAddress generateBroadcast()
		{
			byte[] station=new byte[4] {255,255,255,255};
			return generateIP(this.network,station);
		}
		/// <summary>
		/// Byte 0 goes into the low 8 bits, which IPAddress(long) reads as the first octet, so
		/// 192,168,1,1 yields 192.168.1.1.
		/// </summary>
		internal	static IPAddress generateAddress(byte[] addressBytes)
		{
			if (addressBytes.Length!=4) throw new ArgumentException("Length of byte array must be 4","addressBytes");
			long output=(long)addressBytes[0]
							+((long)addressBytes[1]<<8)
							+((long)addressBytes[2]<<16)
							+((long)addressBytes[3]<<24);
			return new IPAddress(output);
		}
		public	delegate bool externalCheck(IPAddress address, byte[] hwaddress);
		private static event externalCheck proposedAssignment;
		/// <summary>
		/// With no subscriber every address passes; with several, the multicast call returns only
		/// the last one's answer.
		/// </summary>
		private bool ExternalCheck(IPAddress address, byte[] hwaddress)
		{
			return (proposedAssignment==null) || proposedAssignment(address,hwaddress);
		}
		public static void subscribeExternalCheck(externalCheck chk)
		{
			proposedAssignment+=chk;
		}
	}
	public class Lease
	{
		public	IPAddress	address;
		public	IPAddress	subnetMask;
		public	byte[]		hwaddress;
		public	string		clientName="";
		public	bool		invalid=false;
		public Lease(IPAddress ipa, IPAddress subnet,byte[] macaddress)
		{
			this.address=ipa;
			this.subnetMask=subnet;
			this.hwaddress=macaddress;
		}
		public void markInvalid()
		{
			this.invalid=true;
			this.hwaddress=new byte [6];
			this.clientName="Conflict";
		}
	}
	internal class macaddress
	{
		protected	byte[]	address;
		public			macaddress(byte[] hwa)
		{
			if (hwa.Length==6) address=hwa;
			else throw new ArgumentException("MAC Address must have 6 bytes","hwa");
		}
		/// <summary>
		/// Byte 0 is most significant: 00-11-22-33-44-55 gives 0x001122334455, the key form used in
		/// devices.
		/// </summary>
		public static	implicit operator ulong(macaddress mac)
		{
			ulong result=mac.address[0];
			for (int i=1;i<6;i++) result=(result<<8) + mac.address[i];
			return result;
		}
		public static	implicit operator byte[](macaddress mac)
		{
			return mac.address;
		}
		public static	implicit operator macaddress(byte[] val)
		{
			return new macaddress(val);
		}
		/// <summary>
		/// Fills byte 0 from the lowest 8 bits, so 0x001122334455 gives 55,44,33,22,11,00.
		/// </summary>
		public static	implicit operator macaddress(ulong val)
		{
			byte[]	hwaddr=new byte [6];
			ulong	calc=val;
			for (int i=0;i<6;i++)
			{
				hwaddr[i]=(byte)(calc%256);
				calc=calc>>8;
			}
			return new macaddress(hwaddr);
		}
	}
}
