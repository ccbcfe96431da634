using System;
using System.IO;
using System.Net;
using System.Reflection;
using wt1c;
using Xunit;

namespace tests.wt1c
{
	public class ProfileTests
	{
		static wt1file Sample()
		{
			wt1file wf = new wt1file();
			wf.name = "field";
			wf.WvLanMode = true; wf.WvLanChannel = 6; wf.WvLanAuthType = 1; wf.WvLanEssId = "CAMNET";
			wf.WvLanIsWepOn = true; wf.setWepKey("abcde");
			wf.IsDhcpOn = false; wf.LocalIpAddress = "192.168.200.20"; wf.SubnetMask = "255.255.255.0";
			wf.IsGatewayUse = true; wf.GatewayIpAddress = "192.168.200.254";
			wf.IsDnsUse = true; wf.DnsIpAddress = "192.168.200.253";
			wf.FtpServerName = "192.168.200.1"; wf.FtpServerPath = "/shots"; wf.FtpUserName = "bob"; wf.FtpPassword = "pw";
			wf.FtpIsProxyUse = true; wf.FtpProxyIpAddress = "192.168.200.9"; wf.FtpProxyPortNumber = 8021;
			wf.FtpIsPassiveModeOn = true; wf.FtpPortNumber = 21;
			return wf;
		}

		static void AssertSameSettings(wt1file a, wt1file b)
		{
			foreach (FieldInfo f in typeof(wt1file).GetFields())
				if (f.Name != "name" && f.Name != "oldname")
					Assert.True(object.Equals(f.GetValue(a), f.GetValue(b)), f.Name + ": " + f.GetValue(a) + " != " + f.GetValue(b));
		}

		[Fact]
		public void ProfileReadsBackAndSurvivesTheNifRoundTrip()
		{
			using (new Scratch())
			{
				wt1file saved = Sample();
				saved.save();
				Assert.Contains("field=192.168.200.20", File.ReadAllText("hosts.cfg"));
				AssertSameSettings(saved, new wt1file("field"));

				wfte1file.convertWT1Profile("field.WT1", "nprofile.nif");
				byte[] nif = File.ReadAllBytes("nprofile.nif");
				Assert.Equal(0, nif.Length % 20);
				Assert.Equal(0xFF, nif[16]); Assert.Equal(0xFF, nif[17]);

				wfte1file imported = new wfte1file();
				imported.load("again", "nprofile.nif");
				wt1file back = imported.ConvertToWT1();
				Assert.Equal("again", back.name);
				AssertSameSettings(saved, back);
			}
		}

		[Fact]
		public void RenamedProfileSavesAgainAndRemovesUnderItsNewName()
		{
			using (new Scratch())
			{
				wt1file wf = Sample();
				wf.save();
				wf.name = "renamed";
				wf.save();
				wf.save();
				Assert.Equal("renamed=192.168.200.20", File.ReadAllText("hosts.cfg").Trim());
				wf.remove();
				Assert.False(File.Exists("renamed.WT1"));
				Assert.Equal("", File.ReadAllText("hosts.cfg").Trim());
			}
		}

		[Fact]
		public void ValidRangeAndFreeAddressSkipHostsCfg()
		{
			Assert.Equal("192.168.0.1 - 192.168.0.254", wt1config_utility.validIPRange(IPAddress.Parse("192.168.0.77"), IPAddress.Parse("255.255.255.0")));
			Assert.Equal("10.1.0.1 - 10.1.255.254", wt1config_utility.validIPRange(IPAddress.Parse("10.1.2.3"), IPAddress.Parse("255.255.0.0")));
			using (new Scratch())
			{
				network_adapter wlan = null;
				foreach (network_adapter na in iphelper.getAdapters())
					if (na.getAddress().ToString() == "192.168.200.1") wlan = na;
				Assert.NotNull(wlan);
				Assert.Equal("192.168.200.10", wt1config_utility.getFreeAddress(wlan).ToString());
				File.WriteAllText("hosts.cfg", "cam1=192.168.200.10\r\ncam2=192.168.200.11\r\n");
				Assert.Equal("192.168.200.12", wt1config_utility.getFreeAddress(wlan).ToString());
			}
		}
	}
}
