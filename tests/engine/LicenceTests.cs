using System;
using System.IO;
using System.Windows.Forms;
using engine;
using engine.ImageDB;
using engine.KeyGen;
using engine.Register;
using Xunit;

namespace tests.engine
{
	public class LicenceTests
	{
		static byte[] someLicence = new byte[] { 0x4c, 0x49, 0x43, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d };

		static void AssertBasic()
		{
			Assert.False(Licencing.licence.ProFeatures);
			Assert.Equal(LicencingInfo.ALMELIXVersion.Basic, LicencingInfo.Edition);
			Assert.Equal(ulong.MaxValue, LicencingInfo.serialNumber);
		}

		[Fact]
		public void LicenceFileActivationIsRefusedAndProJobsStayClosed()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportStandIn server = new SupportStandIn())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				File.WriteAllBytes("bought.lic", someLicence);

				string error = Win2K_ActivationCode.activateLicence("bought.lic");

				Assert.Contains("not found in our database", error);
				Assert.Single(server.Stored("200activate.php"));
				Assert.False(File.Exists("master.lic"));
				Assert.False(File.Exists("licence.akf"));
				AssertBasic();

				// a licence file lying in place at start is refused too, and the Pro jobs stay closed
				File.WriteAllBytes("master.lic", someLicence);
				Licencing.reloadLicence();
				AssertBasic();
				Assert.False(LicencingInfo.recheckLicence());
				File.WriteAllBytes("DSC_0001.JPG", new byte[] { 0xff, 0xd8, 0xff, 0xd9 });
				ImageDatabase library = new ImageDatabase();
				library.addImage(Path.Combine(s.dir, "DSC_0001.JPG"), "bob");
				Assert.Null(library.getLast());
			}
		}

		[Fact]
		public void ManualActivationWithoutTheMasterKeyRefusesAndRemovesTheLicence()
		{
			using (SupportScratch s = new SupportScratch())
			{
				File.WriteAllBytes("licence.man", someLicence);
				File.WriteAllBytes("token.atf", new byte[] { 1, 2, 3, 4 });

				string error = Win2K_ActivationCode.activateLicenceManual("token.atf");

				Assert.Contains("cannot be activated", error);
				Assert.False(File.Exists("master.lic"));
				AssertBasic();
			}
		}

		[Fact]
		public void DemoActivationFromTheDemoWindowIsRefused()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportStandIn server = new SupportStandIn())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				dialogs.onForm = delegate(Form f)
				{
					// the registration form: an earlier registration, so only the login is asked
					SupportDialogs.Set(f, "username", "amy");
					SupportDialogs.Set(f, "password", "pw1");
					SupportDialogs.Set(f, "email", "amy@example.org");
					SupportDialogs.Set(f, "previousRegistrations", true);
					SupportDialogs.Call(f, "registerButton_Click");
				};
				ActivateDemo window = new ActivateDemo(null);

				SupportDialogs.Call(window, "demo_Click");

				Assert.Contains("was not found", dialogs.Find("Could Not Activate Demo"));
				Assert.Contains("username: amy", File.ReadAllText(server.Stored("200demo.php")[0]));
				AssertBasic();
			}
		}

		static RegisterALMELIX Fill(string user, string password, string confirm, string email)
		{
			RegisterALMELIX form = new RegisterALMELIX(false);
			SupportDialogs.Set(form, "username", user);
			SupportDialogs.Set(form, "password", password);
			SupportDialogs.Set(form, "confirmPassword", confirm);
			SupportDialogs.Set(form, "email", email);
			SupportDialogs.Call(form, "registerButton_Click");
			return form;
		}

		[Fact]
		public void RegistrationIsSentAndRefused()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportStandIn server = new SupportStandIn())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				RegisterALMELIX form = Fill("amy", "pw1", "pw1", "amy@example.org");

				Assert.False(form.success);
				Assert.NotNull(dialogs.Find("Registration Error"));
				string got = File.ReadAllText(server.Stored("200register.php")[0]);
				Assert.Contains("username: amy", got);
				Assert.Contains("email: amy@example.org", got);
			}
		}

		[Fact]
		public void RegistrationWithAnEmptyFieldOrDifferentPasswordsSendsNothing()
		{
			using (SupportScratch s = new SupportScratch())
			using (SupportStandIn server = new SupportStandIn())
			using (SupportDialogs dialogs = new SupportDialogs())
			{
				Assert.False(Fill("amy", "pw1", "pw1", "").success);
				Assert.False(Fill("", "pw1", "pw1", "amy@example.org").success);
				Assert.False(Fill("amy", "pw1", "pw2", "amy@example.org").success);

				Assert.Equal(3, dialogs.messages.Count);
				Assert.StartsWith("Required Fields|", (string)dialogs.messages[0]);
				Assert.StartsWith("Required Fields|", (string)dialogs.messages[1]);
				Assert.StartsWith("Check Password|", (string)dialogs.messages[2]);
				Assert.Empty(server.Stored("200register.php"));
			}
		}
	}
}
