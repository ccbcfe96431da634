using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using install_itpsetup;
using Xunit;

namespace tests.install
{
	public class InstallTests : IDisposable
	{
		Scratch scratch = new Scratch();
		string dir;

		public InstallTests()
		{
			dir = scratch.dir;
			// the program the installer starts: records that it was started, and where
			File.WriteAllText(Path.Combine(dir, "almelix.exe"), "#!/bin/sh\npwd > started.txt\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "almelix.exe")).WaitForExit();
			global::ftps.ftpuser.configpath = "";
		}

		public void Dispose()
		{
			scratch.Dispose();
		}

		// what the setup program does after copying the files (install_itpsetup/example/setup.cs)
		void RunInstall()
		{
			initialsetup step = new initialsetup();
			step.Context = new InstallContext(null, new string[] { "assemblypath=" + Path.Combine(dir, "almelix.exe") });
			step.Install(new Hashtable());
			for (int i = 0; i < 200 && !File.Exists(Path.Combine(dir, "started.txt")); i++) Thread.Sleep(20);
		}

		string Read(string name) { return File.ReadAllText(Path.Combine(dir, name)); }

		[Fact]
		public void FreshInstallAsksEachQuestionWritesTheAnswersAndStartsTheProgram()
		{
			Form userForm = null;
			using (FormDriver d = new FormDriver(delegate(Form f)
			{
				if (f is anonymousConfig) FormDriver.Click(f, "continueButton");
				else if (f is add_useraccount)
				{
					userForm = f;
					((TextBox)FormDriver.Get(f, "username")).Text = "a/b";
					((TextBox)FormDriver.Get(f, "password")).Text = "pw";
					FormDriver.Click(f, "createuserButton");
				}
				else if (f is selectRoot)
				{
					((ComboBox)FormDriver.Get(f, "predefinedLocations")).SelectedIndex = 1;
					FormDriver.Click(f, "continueButton");
				}
				else if (f is selectAdapter)
				{
					ComboBox adapters = (ComboBox)FormDriver.Get(f, "networkAdapters");
					for (int i = 0; i < adapters.Items.Count; i++)
						if (adapters.Items[i].ToString().EndsWith("(wlan0)")) adapters.SelectedIndex = i;
					FormDriver.Click(f, "continueButton");
				}
				else
				{
					// the message that refuses "a/b"; the user dialog stays open for another name
					f.Close();
					((TextBox)FormDriver.Get(userForm, "username")).Text = "bob";
					userForm.BeginInvoke(new MethodInvoker(delegate { FormDriver.Click(userForm, "createuserButton"); }));
				}
			}))
			{
				RunInstall();
				Assert.Equal(new string[] { "anonymousConfig", "add_useraccount", "MessageBoxForm", "selectRoot", "selectAdapter" }, d.seen.ToArray(typeof(string)));
			}
			Assert.True(File.Exists(Path.Combine(dir, "demo.tkn")));
			Assert.False(File.Exists(Path.Combine(dir, "anonymous.cfg")));
			Assert.Contains("password=pw", Read("bob.usr"));
			Assert.False(File.Exists(Path.Combine(dir, "a/b.usr")));
			Assert.Equal("root=%mydocuments%", Read("setup.cfg").Trim());
			Assert.Contains("wlan0", Read("adapters.cfg"));
			Assert.True(File.Exists(Path.Combine(dir, "default.vir")));
			Assert.StartsWith("adapter=169.254.", Read("wt1.cfg"));
			Assert.Equal(dir, Read("started.txt").Trim());
		}

		[Fact]
		public void AnonymousAccessSkipsTheFirstUserAndExistingSettingsAskNothing()
		{
			using (FormDriver d = new FormDriver(delegate(Form f)
			{
				if (f is anonymousConfig)
				{
					((CheckBox)FormDriver.Get(f, "allowAnonymous")).Checked = true;
					FormDriver.Click(f, "continueButton");
				}
				else f.Close();
			}))
			{
				File.WriteAllText(Path.Combine(dir, "setup.cfg"), "root=\n");
				File.WriteAllText(Path.Combine(dir, "default.vir"), "");
				RunInstall();
				Assert.Equal(new string[] { "anonymousConfig" }, d.seen.ToArray(typeof(string)));
				Assert.True(File.Exists(Path.Combine(dir, "anonymous.cfg")));
				File.Delete(Path.Combine(dir, "started.txt"));
				File.WriteAllText(Path.Combine(dir, "bob.usr"), "password=pw\n");
				RunInstall();
				Assert.Equal(1, d.seen.Count);
				Assert.True(File.Exists(Path.Combine(dir, "started.txt")));
			}
		}

		[Fact]
		public void RestoreFromBackupCopiesSettingsAndFoldersAndRemovesTheLocFile()
		{
			string backup = Path.Combine(dir, "backup");
			Directory.CreateDirectory(Path.Combine(backup, "almelix_settings"));
			Directory.CreateDirectory(Path.Combine(backup, "almelix_install"));
			Directory.CreateDirectory(Path.Combine(backup, "images/day1"));
			File.WriteAllText(Path.Combine(backup, "almelix_settings/bob.usr"), "password=pw\n");
			File.WriteAllText(Path.Combine(backup, "almelix_install/setup.msi"), "x");
			File.WriteAllText(Path.Combine(backup, "images/day1/a.jpg"), "jpg");
			string loc = Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "itpbackup.loc");
			File.WriteAllText(loc, backup + "\n");
			string target = Path.Combine(dir, "new") + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(target + "images/day1");
			File.WriteAllText(target + "images/day1/a.jpg", "old");
			try
			{
				Assert.True(load_backup.load(target));
			}
			finally
			{
				Assert.False(File.Exists(loc));
				File.Delete(loc);
			}
			Assert.Equal("password=pw\n", File.ReadAllText(target + "bob.usr"));
			Assert.Equal("jpg", File.ReadAllText(target + "images/day1/a.jpg"));
			Assert.False(Directory.Exists(target + "almelix_install"));
			Assert.False(load_backup.load(target));
		}

		[Fact]
		public void BrowseFillsTheFolderInOnTheFormsThread()
		{
			selectRoot form = new selectRoot(dir + Path.DirectorySeparatorChar);
			TextBox manual = (TextBox)FormDriver.Get(form, "manual");
			((FolderBrowserDialog)FormDriver.Get(form, "folderBrowse")).SelectedPath = dir;
			Thread filledOn = null;
			manual.TextChanged += delegate { filledOn = Thread.CurrentThread; };
			using (FormDriver d = new FormDriver(delegate(Form f)
			{
				if (f is selectRoot)
				{
					((ComboBox)FormDriver.Get(f, "predefinedLocations")).SelectedIndex = 3;
					FormDriver.Click(f, "browse");
				}
				else if (filledOn == null) f.BeginInvoke(new MethodInvoker(delegate { f.DialogResult = DialogResult.OK; }));
			}))
			{
				form.Show();
				for (int i = 0; i < 200 && filledOn == null; i++) { Application.DoEvents(); Thread.Sleep(20); }
				form.Dispose();
				Assert.Equal(dir, manual.Text);
				Assert.Same(Thread.CurrentThread, filledOn);
			}
		}
	}
}
