using System;
using System.Diagnostics;
using System.Net;
using wt1c;
using Xunit;

namespace tests.wt1c
{
	// Runs inside the namespace of tests/run.sh (stubs/netns.sh: wlan0 192.168.200.1/24);
	// the adapter layer reaches the machine through the native stand-in (stubs/native).
	public class AdaptersTests
	{
		static string Ip(string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("ip", args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		static network_adapter Wlan0()
		{
			foreach (network_adapter a in iphelper.getAdapters())
				if (a.Name == "wlan0") return a;
			return null;
		}

		[Fact]
		public void AdapterListShowsTheInterfaceAsTheSystemDoes()
		{
			network_adapter wlan0 = Wlan0();
			Assert.NotNull(wlan0);
			// "3: wlan0@wlan1: <...> ... link/ether 42:2e:3c:ae:56:d8 brd ..."
			string link = Ip("-o link show wlan0");
			string mac = link.Substring(link.IndexOf("link/ether ") + 11, 17);
			Assert.Equal(mac.ToUpper(), (string)wlan0.Mac);
			Assert.Equal(int.Parse(link.Substring(0, link.IndexOf(':'))), wlan0.Index);
			Assert.Contains("inet 192.168.200.1/24 ", Ip("-o -4 addr show wlan0"));
			Assert.Equal("192.168.200.1", wlan0.getAddress().ToString());
			Assert.Equal("255.255.255.0", wlan0.getSubnet().ToString());
			Assert.Equal("192.168.200.1 (wlan0 (veth))", wlan0.getAdapterID());
			Assert.Equal("0.0.0.0", wlan0.getGateway().ToString());
			Assert.False(wlan0.DHCPEnabled);
			// wlan0's subnet is in use, but not by another adapter than wlan0
			Assert.True(iphelper.isSubnetUsed(IPAddress.Parse("192.168.200.9"), IPAddress.Parse("255.255.255.0")));
			Assert.False(iphelper.isSubnetUsed(IPAddress.Parse("192.168.200.9"), IPAddress.Parse("255.255.255.0"), wlan0));
		}

		[Fact]
		public void NetworkOfAnUpperHalfSubnet()
		{
			Assert.Equal("192.168.200.128", iphelper.getNetwork(IPAddress.Parse("192.168.200.130"), IPAddress.Parse("255.255.255.128")).ToString());
		}

		[Fact]
		public void AddAddressAddsItAndDeleteAddressRemovesIt()
		{
			network_adapter wlan0 = Wlan0();
			ulong context = iphelper.addAddress(IPAddress.Parse("10.77.0.5"), IPAddress.Parse("255.255.0.0"), wlan0.Index);
			try
			{
				Assert.NotEqual(0UL, context);
				Assert.Contains("inet 10.77.0.5/16 ", Ip("-o -4 addr show wlan0"));
				// the same address a second time is refused
				Assert.Equal(0UL, iphelper.addAddress(IPAddress.Parse("10.77.0.5"), IPAddress.Parse("255.255.0.0"), wlan0.Index));
				// the device's subnet is now one hop away (bellavik.transmitLocal relies on this)
				Assert.Equal(1, iphelper.gethopcount(IPAddress.Parse("10.77.3.3"), 2));
			}
			finally
			{
				iphelper.deleteAddress(context);
			}
			Assert.DoesNotContain("10.77.0.5", Ip("-o -4 addr show wlan0"));
			Assert.Equal(3, iphelper.gethopcount(IPAddress.Parse("10.77.3.3"), 2));
		}
	}
}
