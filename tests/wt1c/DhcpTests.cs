using System;
using System.Net;
using System.Net.Sockets;
using Xunit;
using DhcpServer = dhcps.dhcps;

namespace tests.wt1c
{
	/// <summary>A dhcps on wlan0's address and a test client broadcasting from UDP 68, as a camera does (inside the test run's own network namespace).</summary>
	public class DhcpTests : IDisposable
	{
		DhcpServer server;
		UdpClient client;
		static readonly IPAddress host = IPAddress.Parse("192.168.200.1");
		// address checks that other parts (engine's network monitor) subscribed: set aside for these tests
		static readonly System.Reflection.FieldInfo checks = typeof(DhcpServer).GetField("proposedAssignment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		object savedChecks;

		public DhcpTests()
		{
			savedChecks = checks.GetValue(null);
			checks.SetValue(null, null);
			client = new UdpClient(new IPEndPoint(IPAddress.Any, 68));
			client.Client.ReceiveTimeout = 1000;
			client.EnableBroadcast = true;
			server = new DhcpServer(host, IPAddress.Parse("255.255.255.0"));
		}

		public void Dispose()
		{
			server.Shutdown();
			client.Close();
			checks.SetValue(null, savedChecks);
		}

		static byte[] Mac(byte n) { return new byte[] { 2, 0, 0, 0, 0, n }; }

		void Send(byte type, uint xid, byte[] mac, IPAddress ciaddr, IPAddress requested, IPAddress serverId)
		{
			byte[] f = new byte[300];
			f[0] = 1; f[1] = 1; f[2] = 6;
			f[4] = (byte)(xid >> 24); f[5] = (byte)(xid >> 16); f[6] = (byte)(xid >> 8); f[7] = (byte)xid;
			if (ciaddr != null) ciaddr.GetAddressBytes().CopyTo(f, 12);
			mac.CopyTo(f, 28);
			f[236] = 99; f[237] = 130; f[238] = 83; f[239] = 99;
			int p = 240;
			f[p++] = 53; f[p++] = 1; f[p++] = type;
			if (requested != null) { f[p++] = 50; f[p++] = 4; requested.GetAddressBytes().CopyTo(f, p); p += 4; }
			if (serverId != null) { f[p++] = 54; f[p++] = 4; serverId.GetAddressBytes().CopyTo(f, p); p += 4; }
			f[p] = 255;
			client.Send(f, f.Length, new IPEndPoint(IPAddress.Broadcast, 67));
		}

		/// <summary>Next reply for xid: its message type (option 53) and yiaddr; type 0 when none came.</summary>
		byte Receive(uint xid, out IPAddress yiaddr)
		{
			yiaddr = null;
			try
			{
				while (true)
				{
					IPEndPoint from = null;
					byte[] f = client.Receive(ref from);
					if (f[0] != 2 || ((uint)f[4] << 24 | (uint)f[5] << 16 | (uint)f[6] << 8 | f[7]) != xid) continue;
					yiaddr = new IPAddress(new byte[] { f[16], f[17], f[18], f[19] });
					for (int p = 240; f[p] != 255; p += 2 + f[p + 1])
						if (f[p] == 53) return f[p + 2];
					return 0;
				}
			}
			catch (SocketException) { return 0; }
		}

		IPAddress Lease(uint xid, byte[] mac)
		{
			IPAddress offered, acked;
			Send(1, xid, mac, null, null, null);
			Assert.Equal(2, Receive(xid, out offered));
			Send(3, xid, mac, null, offered, host);
			Assert.Equal(5, Receive(xid, out acked));
			Assert.Equal(offered, acked);
			return acked;
		}

		[Fact]
		public void ClientsGetOfferThenAckForConsecutiveFreeAddresses()
		{
			Assert.Equal("192.168.200.2", Lease(1, Mac(1)).ToString());		// the first address above the server's own
			Assert.Equal("192.168.200.3", Lease(2, Mac(2)).ToString());
			Assert.True(server.isLease(Mac(1)) && server.isLease(Mac(2)));
			IPAddress none;
			Send(3, 3, Mac(1), null, IPAddress.Parse("192.168.200.3"), host);
			Assert.Equal(6, Receive(3, out none));		// NAK for someone else's address
		}

		[Fact]
		public void OtherServersOfferWithdrawsDeclineConflictsReleaseFrees()
		{
			IPAddress offered, none;
			Send(1, 10, Mac(11), null, null, null);
			Assert.Equal(2, Receive(10, out offered));
			Send(3, 10, Mac(11), null, offered, IPAddress.Parse("192.168.200.9"));
			Assert.Equal(0, Receive(10, out none));
			Assert.False(server.isLease(Mac(11)));

			IPAddress again = Lease(11, Mac(12));
			Assert.Equal(offered, again);
			Send(4, 12, Mac(12), null, again, host);					// DECLINE: address in use
			// frames without an answer are handled beside the next ones: wait for their effect
			Assert.True(Scratch.WaitFor(delegate { return !server.isLease(Mac(12)); }, 2000));
			IPAddress next = Lease(13, Mac(13));
			Assert.Equal("192.168.200.3", next.ToString());

			Send(7, 14, Mac(13), next, null, host);					// RELEASE
			Assert.True(Scratch.WaitFor(delegate { return !server.isLease(Mac(13)); }, 2000));
			Assert.Equal(next, Lease(15, Mac(14)));
		}
	}
}
