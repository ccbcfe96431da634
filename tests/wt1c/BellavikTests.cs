using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using wt1c;
using wt1c.BellaVik;
using Xunit;

namespace tests.wt1c
{
	public class BellavikTests
	{
		/// <summary>Runs bellavik_transmit.begin, typing the address into the dialog and clicking Send; returns the message shown.</summary>
		static string Transmit(bellavik unit, string address)
		{
			string shown = null;
			Form dialog = null;
			using (FormDriver d = new FormDriver(delegate(Form f)
			{
				if (f is bellavik_transmit)
				{
					dialog = f;
					((TextBox)FormDriver.Get(f, "address")).Text = address;
					f.BeginInvoke(new MethodInvoker(delegate { FormDriver.Click(f, "send"); }));
				}
				else
				{
					shown = (string)FormDriver.Get(f, "msgbox_text");
					f.Close();
					if (dialog != null) dialog.DialogResult = DialogResult.Cancel;
				}
			}))
				bellavik_transmit.begin(unit);
			return shown;
		}

		[Fact]
		public void TransmitSendsProfileSettingsToTheDevice()
		{
			using (Scratch s = new Scratch())
			{
				int port = Scratch.FreePort();
				string record = Path.Combine(s.dir, "device.log");
				using (new StandIn("bellavik/bellavik.py", port, record))
				{
					wt1file wf = new wt1file();
					wf.FtpServerName = "192.168.200.1"; wf.FtpServerPath = "/cam one"; wf.FtpUserName = "bob"; wf.FtpPassword = "p&w=1";
					wf.IsDhcpOn = false; wf.LocalIpAddress = "192.168.200.20"; wf.SubnetMask = "255.255.255.0";
					wf.GatewayIpAddress = "192.168.200.254"; wf.WvLanEssId = "CAMNET"; wf.WvLanMode = false;
					bellavik unit = new bellavik(wf);

					string shown = Transmit(unit, "127.0.0.1:" + port);
					Assert.False(unit.error, unit.errorMessage);
					Assert.Contains("successfully", shown);

					string[] lines = File.ReadAllLines(record);
					Assert.Equal(2, lines.Length);
					Assert.Contains("\"page\": \"image-transfer-configuration-save\"", lines[0]);
					Assert.Contains("\"txtPrimaryHostName\": \"192.168.200.1\"", lines[0]);
					Assert.Contains("\"txtPrimaryHostPath\": \"/cam one\"", lines[0]);
					Assert.Contains("\"txtPrimaryHostPassword\": \"p&w=1\"", lines[0]);
					Assert.Contains("\"page\": \"network-configuration-save\"", lines[1]);
					Assert.Contains("\"rdoWirelessIpAddressMode\": \"static\"", lines[1]);
					Assert.Contains("\"txtWirelessStaticIp\": \"192.168.200.20\"", lines[1]);
					Assert.Contains("\"txtWirelessGateway\": \"192.168.200.254\"", lines[1]);
					Assert.Contains("\"lstWirelessNetworks\": \"CAMNET\"", lines[1]);
				}
			}
		}

		[Fact]
		public void TransmitToAbsentDeviceSaysCouldNotConnect()
		{
			bellavik unit = new bellavik(new wt1file());
			string shown = Transmit(unit, "127.0.0.1:" + Scratch.FreePort());
			Assert.True(unit.error);
			Assert.Equal("Could not connect to device.", shown);
		}
	}
}
