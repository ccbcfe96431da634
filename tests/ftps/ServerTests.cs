using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using ftps;
using Xunit;

namespace tests.ftps
{
	public class ServerTests
	{
		static byte[] jpeg = Encoding.ASCII.GetBytes("not really a jpeg");

		static void WaitFor(Func<bool> cond) { Scratch.WaitFor(cond, 3000); }

		[Fact]
		public void UploadsLandUnderRootAndHomeAndNumberDuplicates()
		{
			using (FtpScratch s = new FtpScratch())
			{
				File.WriteAllText("setup.cfg", "root=" + Path.Combine(s.dir, "store") + "\r\n");
				new ftpuser("bob", "secret", "cams/bob", "", true, false, false, false, true);
				s.Start();
				ArrayList got = new ArrayList();
				s.server.ImageRecievedEvent += delegate(string f, string u) { lock (got) got.Add(u + "|" + f); };
				using (FtpClient c = new FtpClient(s.port))
				{
					Assert.StartsWith("230", c.Login("bob", "secret"));
					Assert.StartsWith("226", c.Put("day1/DSC_0001.JPG", jpeg));
					Assert.StartsWith("226", c.Put("day1/DSC_0002.JPG", jpeg));
					Assert.StartsWith("226", c.Put("day1/DSC_0001.JPG", Encoding.ASCII.GetBytes("another picture")));
					// a retransmit of the same data is not stored a second time
					Assert.StartsWith("226", c.Put("day1/DSC_0001.JPG", jpeg));
					// the session's file list names the files alone
					Assert.Equal(".\nDSC_0001.JPG\nDSC_0002.JPG\nDSC_0001.1.JPG\nDSC_0001.JPG\n", c.List("NLST"));
					// a name without an extension is numbered too
					Assert.StartsWith("226", c.Put("day2/NOTES", jpeg));
					Assert.StartsWith("226", c.Put("day2/NOTES", Encoding.ASCII.GetBytes("other notes")));
				}
				WaitFor(delegate { return got.Count == 6; });
				Assert.Equal(6, got.Count);
				string folder = Path.Combine(s.dir, "store/cams/bob/day1");
				Assert.True(File.Exists(Path.Combine(folder, "DSC_0001.JPG")));
				Assert.True(File.Exists(Path.Combine(folder, "DSC_0001.1.JPG")));
				Assert.True(File.Exists(Path.Combine(folder, "DSC_0002.JPG")));
				Assert.Equal(3, Directory.GetFiles(folder).Length);
				Assert.Equal("other notes", File.ReadAllText(Path.Combine(s.dir, "store/cams/bob/day2/NOTES.1")));
				foreach (string g in got)
				{
					Assert.StartsWith("bob|", g);
					Assert.True(File.Exists(g.Substring(4)));
				}
			}
		}

		[Fact]
		public void EmptyRootMeansTheWorkingDirectory()
		{
			using (FtpScratch s = new FtpScratch())
			{
				// a setup file without a root line, as the user form reads it
				File.WriteAllText("setup.cfg", "equivthresh=102400\r\n");
				ftpuser.setserverroot();
				new ftpuser("amy", "pw", "in", "", true, false, false, false, false);
				new ftpuser("root", "pw", "", "", true, false, false, false, false);
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
				{
					c.Login("amy", "pw");
					Assert.StartsWith("226", c.Put("a.jpg", jpeg));
				}
				using (FtpClient c = new FtpClient(s.port))
				{
					c.Login("root", "pw");
					Assert.StartsWith("226", c.Put("b.jpg", jpeg));
				}
				Assert.True(File.Exists(Path.Combine(s.dir, "in/a.jpg")));
				Assert.True(File.Exists(Path.Combine(s.dir, "b.jpg")));
			}
		}

		[Fact]
		public void WrongPasswordIsRefusedAndStoresNothing()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "secret", "bob", "", true, false, false, false, false);
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
				{
					Assert.StartsWith("530", c.Login("bob", "guess"));
					Assert.StartsWith("530", c.Cmd("PASV"));
				}
				Assert.False(Directory.Exists(Path.Combine(s.dir, "bob")));
			}
		}

		[Fact]
		public void AnonymousOnlyWhileAnonymousCfgExists()
		{
			using (FtpScratch s = new FtpScratch())
			{
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
					Assert.StartsWith("530", c.Login("anonymous", "cam1"));
				File.WriteAllText("anonymous.cfg", "");
				using (FtpClient c = new FtpClient(s.port))
				{
					Assert.StartsWith("230", c.Login("anonymous", "cam1"));
					Assert.StartsWith("226", c.Put("x.jpg", jpeg));
				}
				Assert.True(File.Exists(Path.Combine(s.dir, "anonymous/cam1/x.jpg")));
			}
		}

		[Fact]
		public void RenamerVariablesAndForcedPrefixRenameStoredFiles()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("cam", "pw", "%user%/%filetype%", "*ZZZZ", true, false, false, false, false);
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
				{
					// the forced prefix wins over one given at login
					c.Login("cam/QQQQ", "pw");
					Assert.StartsWith("226", c.Put("DSC_0007.JPG", jpeg));
				}
				Assert.True(File.Exists(Path.Combine(s.dir, "cam/JPG/ZZZZ0007.JPG")));
			}
		}

		[Fact]
		public void ListingWithoutADataChannelOrABarePortIsRefusedAndTheSessionGoesOn()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("cam", "pw", "cam", "", true, false, false, false, true);
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
				{
					c.Login("cam", "pw");
					Assert.StartsWith("425", c.Cmd("LIST"));
					Assert.StartsWith("425", c.Cmd("NLST"));
					Assert.StartsWith("501", c.Cmd("PORT"));
					Assert.StartsWith("200", c.Cmd("NOOP"));
				}
			}
		}

		[Fact]
		public void EachAbortedUploadKeepsItsFragment()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("cam", "pw", "cam", "", true, true, false, false, false);
				s.Start();
				using (FtpClient c = new FtpClient(s.port))
				{
					c.Login("cam", "pw");
					foreach (string part in new string[] { "first part", "second part" })
					{
						System.Net.Sockets.TcpClient d = c.Passive();
						Assert.StartsWith("150", c.Cmd("STOR x.jpg"));
						d.GetStream().Write(Encoding.ASCII.GetBytes(part), 0, part.Length);
						Thread.Sleep(100);
						Assert.StartsWith("426", c.Cmd("ABOR"));
						Assert.StartsWith("226", c.Reply());
						d.Close();
					}
					Assert.StartsWith("200", c.Cmd("NOOP"));
				}
				Assert.Equal("second part", File.ReadAllText(Path.Combine(s.dir, "cam/x.jpg.frag")));
			}
		}

		[Fact]
		public void AClientClosingWithoutQuitEndsItsSessionWithoutAnError()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("cam", "pw", "cam", "", true, false, false, false, false);
				s.Start();
				ArrayList errors = new ArrayList();
				s.server.ErrorEncounteredEvent += delegate(string context, string message) { lock (errors) errors.Add(message); };
				FtpClient c = new FtpClient(s.port);
				Assert.StartsWith("230", c.Login("cam", "pw"));
				WaitFor(delegate { return s.server.getinfo().clientlist.Length == 1; });
				c.Dispose();		// switched off: no QUIT
				WaitFor(delegate { return s.server.getinfo().clientlist.Length == 0; });
				Assert.Equal(0, s.server.getinfo().clientlist.Length);
				Thread.Sleep(200);
				Assert.Empty(errors);
			}
		}

		[Fact]
		public void KillEndsListenerAndKillclientEndsSessions()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "pw", "bob", "", true, false, false, false, false);
				s.Start();
				FtpClient c = new FtpClient(s.port);
				c.Login("bob", "pw");
				WaitFor(delegate { return s.server.getinfo().clientlist.Length >= 1; });
				s.server.killclient();
				WaitFor(delegate { try { return c.Cmd("NOOP") == null; } catch { return true; } });
				s.server.kill();
				Func<bool> refused = delegate
				{
					try { new System.Net.Sockets.TcpClient("127.0.0.1", s.port).Close(); return false; }
					catch (System.Net.Sockets.SocketException) { return true; }
				};
				WaitFor(refused);
				Assert.True(refused());
				Assert.Equal(0, s.server.getstatus());
				c.Dispose();
				// a server on one adapter's address goes down too
				s.server = new ftp_server(10, System.Net.IPAddress.Parse("192.168.200.1"));
				s.server.setPort(s.port);
				s.server.start_parallel();
				WaitFor(delegate { return s.server.getstatus() == 1; });
				s.server.kill();
				Func<bool> closed = delegate
				{
					System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Parse("192.168.200.1"), s.port);
					try { l.Start(); l.Stop(); return true; }
					catch (System.Net.Sockets.SocketException) { return false; }
				};
				WaitFor(closed);
				Assert.True(closed());
			}
		}
	}
}
