using System;
using System.Collections;
using System.Diagnostics;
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

					WaitFor(delegate { return low.getDDHCPTable().Count == 2 && high.getDDHCPTable().Count == 2; });
					Hashtable table = high.getDDHCPTable();
					Assert.Equal(2, table.Count);
					Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, (byte[])table[IPAddress.Parse("172.31.250.5")]);
					Assert.Equal(2, low.getDDHCPTable().Count);
					// an address the other monitor handed out is refused for another adapter
					Assert.False(low.registerAddress(IPAddress.Parse("172.31.250.9"), new byte[] { 9, 9, 9, 9, 9, 9 }));

					WaitFor(delegate { return !(bool)Field(low, "master_open") && !(bool)Field(high, "master_open"); });
					Assert.False((bool)Field(high, "master_open"));
					Assert.Equal(5UL, (ulong)Field(low, "master_serialnumber"));
					Assert.Equal(5UL, (ulong)Field(high, "master_serialnumber"));
				}
				finally
				{
					// the monitors stop taking part in the DHCP servers' address checks
					FieldInfo check = typeof(dhcps.dhcps).GetField("proposedAssignment", BindingFlags.NonPublic | BindingFlags.Static);
					Delegate d = (Delegate)check.GetValue(null);
					foreach (Delegate part in d == null ? new Delegate[0] : d.GetInvocationList())
						if (part.Target == low || part.Target == high) d = Delegate.Remove(d, part);
					check.SetValue(null, d);
				}
			}
		}
	}
}
