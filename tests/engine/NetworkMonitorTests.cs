using System;
using System.Net;
using System.Reflection;
using System.Threading;
using engine;
using Xunit;

namespace tests.engine
{
	public class NetworkMonitorTests
	{
		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);
		}

		static void WaitFor(Func<bool> cond) { Scratch.WaitFor(cond, 6000); }

		/// <summary>The monitors stop taking part in the DHCP servers' address checks.</summary>
		static void Leave(params NetworkMonitor[] monitors)
		{
			FieldInfo check = typeof(dhcps.dhcps).GetField("proposedAssignment", BindingFlags.NonPublic | BindingFlags.Static);
			Delegate d = (Delegate)check.GetValue(null);
			foreach (Delegate part in d == null ? new Delegate[0] : d.GetInvocationList())
				if (Array.IndexOf(monitors, part.Target) >= 0) d = Delegate.Remove(d, part);
			check.SetValue(null, d);
		}

		[Fact]
		public void TwoMonitorsShareTheirAddressTablesAndTheLowerSerialIsMaster()
		{
			using (SupportScratch s = new SupportScratch())
			{
				NetworkMonitor low = new NetworkMonitor(5);
				NetworkMonitor high = new NetworkMonitor(9);
				try
				{
					Assert.True(low.registerAddress(IPAddress.Parse("172.31.250.5"), new byte[] { 0, 1, 2, 3, 4, 5 }));
					Assert.True(high.registerAddress(IPAddress.Parse("172.31.250.9"), new byte[] { 0, 1, 2, 3, 4, 9 }));

					// (monitors of the other tests live on in this process and may add their own entries)
					WaitFor(delegate { return low.getDDHCPTable().ContainsKey(IPAddress.Parse("172.31.250.9")) && high.getDDHCPTable().ContainsKey(IPAddress.Parse("172.31.250.5")); });
					Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, (byte[])high.getDDHCPTable()[IPAddress.Parse("172.31.250.5")]);
					Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 9 }, (byte[])low.getDDHCPTable()[IPAddress.Parse("172.31.250.9")]);
					// an address the other monitor handed out is refused for another adapter
					Assert.False(low.registerAddress(IPAddress.Parse("172.31.250.9"), new byte[] { 9, 9, 9, 9, 9, 9 }));

					WaitFor(delegate { return !(bool)Field(low, "master_open") && !(bool)Field(high, "master_open"); });
					Assert.False((bool)Field(high, "master_open"));
					Assert.Equal(5UL, (ulong)Field(low, "master_serialnumber"));
					Assert.Equal(5UL, (ulong)Field(high, "master_serialnumber"));
				}
				finally
				{
					Leave(low, high);
				}
			}
		}

		[Fact]
		public void TheTableIsSentWhileAnotherThreadRegistersAddresses()
		{
			using (SupportScratch s = new SupportScratch())
			{
				DistributedDHCP table = new DistributedDHCP(11, 1);
				for (int i = 0; i < 1000; i++)
					table.registerAddress(new IPAddress(new byte[] { 10, 254, (byte)(i / 250), (byte)(i % 250) }), new byte[] { 0, 1, 2, 3, 4, 5 }, true);
				Thread adder = new Thread(delegate()
				{
					for (int i = 0; i < 200; i++)
					{
						table.registerAddress(new IPAddress(new byte[] { 10, 255, 0, (byte)i }), new byte[] { 0, 1, 2, 3, 4, 5 }, true);
						Thread.Sleep(1);
					}
				});
				adder.Start();
				while (adder.IsAlive)
					table.dumpTable();
				Assert.Equal(1200, table.getTable().Count);
			}
		}

		[Fact]
		public void UnlicensedCopiesShareTheirAddresses()
		{
			NetworkMonitor first = new NetworkMonitor(ulong.MaxValue);
			NetworkMonitor second = new NetworkMonitor(ulong.MaxValue);
			try
			{
				Assert.True(first.registerAddress(IPAddress.Parse("172.31.251.1"), new byte[] { 0, 1, 2, 3, 5, 1 }));
				WaitFor(delegate { return second.getDDHCPTable().ContainsKey(IPAddress.Parse("172.31.251.1")); });
				Assert.Equal(new byte[] { 0, 1, 2, 3, 5, 1 }, (byte[])second.getDDHCPTable()[IPAddress.Parse("172.31.251.1")]);
				Assert.False(second.registerAddress(IPAddress.Parse("172.31.251.1"), new byte[] { 9, 9, 9, 9, 9, 9 }));
			}
			finally
			{
				Leave(first, second);
			}
		}

		[Fact]
		public void ADuplicateLicenceIsReportedAndBothCopiesGoOn()
		{
			// both copies share this process's licence: whichever message comes first is answered
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				Scratch.Licensed(true);
				NetworkMonitor earlier = new NetworkMonitor(7);
				Thread.Sleep(20);
				NetworkMonitor later = new NetworkMonitor(7), other = null;
				try
				{
					earlier.registerAddress(IPAddress.Parse("172.31.252.1"), new byte[] { 0, 1, 2, 3, 7, 1 });
					WaitFor(delegate { return dialogs.Find("Professional Features Disabled!") != null; });
					Assert.NotNull(dialogs.Find("Professional Features Disabled!"));
					Assert.Equal(LicencingInfo.ALMELIXVersion.Basic, LicencingInfo.Edition);
					// the later copy still receives: another copy's address reaches its table
					other = new NetworkMonitor(8);
					other.registerAddress(IPAddress.Parse("172.31.252.8"), new byte[] { 0, 1, 2, 3, 8, 8 });
					WaitFor(delegate { return later.getDDHCPTable().ContainsKey(IPAddress.Parse("172.31.252.8")); });
					Assert.True(later.getDDHCPTable().ContainsKey(IPAddress.Parse("172.31.252.8")));
				}
				finally
				{
					Scratch.Licensed(false);
					Leave(earlier, later, other);
					// a second message on its way (the other copy's) is answered too
					WaitFor(delegate
					{
						foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms) if (f.Visible) return false;
						return true;
					});
				}
			}
		}
	}
}
