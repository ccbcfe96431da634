using System;
using System.Net;
using System.Threading;

namespace dhcps
{
	// one client transaction (xid) of a dhcps server
	internal class dhcp_session
	{
		private const uint			leaseTime=86400;
		public	uint				sessionNumber;
		public	DateTime			Modified;
		public	byte[]				MACAddress;
		private dhcps				server;
		private TimeSpan			delay;
		private Lease				offered=null;
		private bool				newLease=false;
		private Timer				offerTimer=null;
		private DHCPFrame			offerFrame=null;

		public dhcp_session(DHCPFrame frame, dhcps Server, TimeSpan Delay)
		{
			sessionNumber=frame.xid;
			MACAddress=frame.chaddr;
			Modified=DateTime.Now;
			server=Server;
			delay=Delay;
		}

		public void process(DHCPFrame frame)
		{
			Modified=DateTime.Now;
			Lease lease;
			switch (frame.messageType)
			{
				case DHCPFrame.DISCOVER:
					newLease=!server.isLease(MACAddress);
					offered=server.assignAddress(MACAddress);
					if (offered==null) return;
					offerFrame=reply(frame,DHCPFrame.OFFER,offered.address);
					if (delay>TimeSpan.Zero)
						offerTimer=new Timer(new TimerCallback(sendOffer),null,delay,TimeSpan.FromMilliseconds(-1));
					else sendOffer(null);
					break;
				case DHCPFrame.REQUEST:
					if (frame.serverIdentifier!=null && !frame.serverIdentifier.Equals(server.hostAddress))
					{
						// the client took another server's offer: withdraw ours
						if (offerTimer!=null) offerTimer.Dispose();
						if (offered!=null && newLease) server.removeAddress(offered);
						offered=null;
						server.removeSession(sessionNumber);
						return;
					}
					IPAddress wanted=(frame.requestedAddress!=null) ? frame.requestedAddress : frame.ciaddr;
					lease=server.getLease(MACAddress);
					if (lease==null) return;
					if (lease.address.Equals(wanted))
					{
						lease.clientName=frame.hostName;
						send(frame,reply(frame,DHCPFrame.ACK,lease.address));
					}
					else
					{
						DHCPFrame nak=new DHCPFrame(frame,DHCPFrame.NAK,IPAddress.Any,server.hostAddress);
						send(frame,nak);
					}
					break;
				case DHCPFrame.DECLINE:
					if (frame.requestedAddress!=null) server.conflictAddress(frame.requestedAddress);
					server.removeSession(sessionNumber);
					break;
				case DHCPFrame.RELEASE:
					lease=server.getLease(MACAddress);
					if (lease!=null && lease.address.Equals(frame.ciaddr)) server.removeAddress(lease);
					server.removeSession(sessionNumber);
					break;
				case DHCPFrame.INFORM:
					DHCPFrame ack=new DHCPFrame(frame,DHCPFrame.ACK,IPAddress.Any,server.hostAddress);
					ack.addOption(1,addressBytes.getBytes(server.subnetMask));
					send(frame,ack);
					break;
			}
		}

		private DHCPFrame reply(DHCPFrame request, byte type, IPAddress address)
		{
			DHCPFrame output=new DHCPFrame(request,type,address,server.hostAddress);
			output.addOption(51,leaseTime);
			output.addOption(58,leaseTime/2);
			output.addOption(59,leaseTime*7/8);
			output.addOption(1,addressBytes.getBytes(server.subnetMask));
			return output;
		}

		private void sendOffer(object state)
		{
			if (offered!=null) send(offerFrame,offerFrame);
		}

		private void send(DHCPFrame request, DHCPFrame answer)
		{
			IPEndPoint dest;
			if (!request.giaddr.Equals(IPAddress.Any)) dest=new IPEndPoint(request.giaddr,67);
			else if (answer.messageType!=DHCPFrame.NAK && !request.ciaddr.Equals(IPAddress.Any)) dest=new IPEndPoint(request.ciaddr,68);
			else dest=new IPEndPoint(server.generateBroadcast(),68);
			byte[] bytes=answer.getBytes();
			server.sendData(bytes,bytes.Length,dest);
		}
	}
}
