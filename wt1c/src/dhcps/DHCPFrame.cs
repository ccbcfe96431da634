using System;
using System.Net;
using System.Text;

namespace dhcps
{
	// a BOOTP/DHCP frame (RFC 2131/2132), read from the wire or built for a reply
	internal class DHCPFrame
	{
		public const byte DISCOVER=1, OFFER=2, REQUEST=3, DECLINE=4, ACK=5, NAK=6, RELEASE=7, INFORM=8;
		private static readonly byte[] magicCookie=new byte[4] {99,130,83,99};

		public bool			valid=false;
		public byte			op=1;
		public uint			xid;
		public ushort		flags;
		public IPAddress	ciaddr=IPAddress.Any;
		public IPAddress	yiaddr=IPAddress.Any;
		public IPAddress	siaddr=IPAddress.Any;
		public IPAddress	giaddr=IPAddress.Any;
		public byte[]		chaddr=new byte[6];
		public byte			messageType=0;
		public IPAddress	requestedAddress=null;		// option 50
		public IPAddress	serverIdentifier=null;		// option 54
		public string		hostName="";				// option 12
		private byte[]		options=new byte[312];
		private int			optionLength=0;

		public DHCPFrame(byte[] frame, int length)
		{
			if (length<240 || frame[0]!=1 || frame[1]!=1 || frame[2]!=6) return;
			for (int i=0;i<4;i++) if (frame[236+i]!=magicCookie[i]) return;
			op=frame[0];
			xid=((uint)frame[4]<<24)|((uint)frame[5]<<16)|((uint)frame[6]<<8)|frame[7];
			flags=(ushort)((frame[10]<<8)|frame[11]);
			ciaddr=readAddress(frame,12);
			yiaddr=readAddress(frame,16);
			siaddr=readAddress(frame,20);
			giaddr=readAddress(frame,24);
			Array.Copy(frame,28,chaddr,0,6);
			int p=240;
			while (p<length && frame[p]!=255)
			{
				byte code=frame[p];
				if (code==0) { p++; continue; }
				if (p+1>=length) return;
				int len=frame[p+1];
				if (p+2+len>length) return;
				if (code==53 && len==1) messageType=frame[p+2];
				else if (code==50 && len==4) requestedAddress=readAddress(frame,p+2);
				else if (code==54 && len==4) serverIdentifier=readAddress(frame,p+2);
				else if (code==12) hostName=Encoding.ASCII.GetString(frame,p+2,len);
				p+=2+len;
			}
			valid=(messageType!=0);
		}

		// a reply (BOOTREPLY) to the given request
		public DHCPFrame(DHCPFrame request, byte type, IPAddress yourAddress, IPAddress server)
		{
			op=2;
			xid=request.xid;
			flags=request.flags;
			ciaddr=request.ciaddr;
			yiaddr=yourAddress;
			siaddr=server;
			giaddr=request.giaddr;
			chaddr=request.chaddr;
			messageType=type;
			valid=true;
			addOption(53,new byte[] {type});
			addOption(54,addressBytes.getBytes(server));
		}

		public void addOption(byte code, byte[] data)
		{
			options[optionLength++]=code;
			options[optionLength++]=(byte)data.Length;
			data.CopyTo(options,optionLength);
			optionLength+=data.Length;
		}

		public void addOption(byte code, uint value)
		{
			addOption(code,new byte[] {(byte)(value>>24),(byte)(value>>16),(byte)(value>>8),(byte)value});
		}

		public byte[] getBytes()
		{
			byte[] frame=new byte[Math.Max(300,241+optionLength)];
			frame[0]=op;
			frame[1]=1;
			frame[2]=6;
			frame[4]=(byte)(xid>>24);
			frame[5]=(byte)(xid>>16);
			frame[6]=(byte)(xid>>8);
			frame[7]=(byte)xid;
			frame[10]=(byte)(flags>>8);
			frame[11]=(byte)flags;
			addressBytes.getBytes(ciaddr).CopyTo(frame,12);
			addressBytes.getBytes(yiaddr).CopyTo(frame,16);
			addressBytes.getBytes(siaddr).CopyTo(frame,20);
			addressBytes.getBytes(giaddr).CopyTo(frame,24);
			chaddr.CopyTo(frame,28);
			magicCookie.CopyTo(frame,236);
			Array.Copy(options,0,frame,240,optionLength);
			frame[240+optionLength]=255;
			return frame;
		}

		private static IPAddress readAddress(byte[] frame, int offset)
		{
			byte[] b=new byte[4];
			Array.Copy(frame,offset,b,0,4);
			return new IPAddress(b);
		}
	}
}
