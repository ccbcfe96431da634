using System;
using System.IO;
using engine.Product_Support;
using Xunit;

namespace tests.engine
{
	public class SupportTests
	{
		static void Send(string question)
		{
			productSupport form = new productSupport();
			SupportDialogs.Call(form, "productSupport_Load");
			SupportDialogs.Set(form, "emailAddress", "amy@example.org");
			SupportDialogs.Set(form, "request", question);
			SupportDialogs.Call(form, "sendButton_Click");
			form.Dispose();
		}

		[Fact]
		public void SupportRequestGoesToTheServerWithTheConfigurationAndPasswordsRemoved()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportStandIn server = new SupportStandIn())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				File.WriteAllText("bob.usr", "username=bob\r\npassword=hunter22\r\nroot=bob\r\n");
				File.WriteAllText("amy.usr", "username=amy\r\npassword=hunter22\r\nroot=amy\r\n");
				File.WriteAllText("d2x.WT1", "essid=cams\r\nkey=hunter22\r\n");
				File.WriteAllText("adapters.vir", "wlan0=192.168.200.1\r\n");
				File.WriteAllText("ftp.log", "bob stored DSC_0001.JPG\r\n");

				Send("The camera cannot connect.");

				Assert.NotNull(dialogs.Find("Success!"));
				string[] stored = server.Stored("support.php");
				Assert.Single(stored);
				string got = File.ReadAllText(stored[0]);
				Assert.Contains("serialNumber:  DEMO", got);
				Assert.Contains("<EMail>amy@example.org</EMail>", got);
				Assert.Contains("The camera cannot connect.", got);
				Assert.Contains("<Licence>Basic</Licence>", got);
				Assert.Contains("<Major>2</Major><Minor>0</Minor><Build>0</Build>", got);
				Assert.Contains("username=bob", got);
				// a password two profiles share: the second profile is copied whole too
				Assert.Contains("root=amy\r\n</Contents>", got);
				Assert.Contains("root=bob\r\n</Contents>", got);
				Assert.Contains("password=**0**", got);
				Assert.Contains("key=**0**", got);
				Assert.DoesNotContain("hunter22", got);
				Assert.Contains("wlan0=192.168.200.1", got);
				Assert.Contains("server=http://127.0.0.1:", got);
				Assert.Contains("bob stored DSC_0001.JPG", got);
			}
		}

		[Fact]
		public void SupportRequestWithTheServerDownShowsTheConnectionError()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				SupportScratch.PointServerAt(SupportScratch.FreePort());

				Send("Anyone there?");

				Assert.Null(dialogs.Find("Success!"));
				Assert.Equal("Could not connect to server.", dialogs.Find("Error"));
			}
		}
	}
}
