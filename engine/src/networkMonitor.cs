/*
 * Listens on UDP port 2121 for probe and update broadcasts, merges other instances' address tables
 * into a DistributedDHCP, and detects another running copy with the same serial. The constructor
 * binds the socket, starts an asynchronous receive, announces itself with a BootPacket, and
 * registers registerAddress as the external check for dhcps.dhcps. Each receive callback handles
 * one datagram and then starts the next receive on the same socket. startTime, guarded by
 * timerLock, marks the window during which this instance gives way in a licence clash.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Receive state passed through BeginReceive: the buffer for one datagram and the socket on
	/// which to continue receiving.
	/// </summary>
	internal class callback
	{
		public byte[] data;
		public Socket network;
	}

	public partial class NetworkMonitor
	{
		private ulong serialNumber;
		private ulong sessionNumber;
		private DateTime startTime;

		private System.Threading.Mutex timerLock = new System.Threading.Mutex();
		
		private DistributedDHCP ddhcps;
		private bool violationNotified = false;

		public NetworkMonitor(ulong sn)
		{
			startTime = System.DateTime.Now;
			serialNumber = sn;
			// The session is the start time in ticks, so an instance started earlier has the
			// smaller session number.
			sessionNumber = (ulong) startTime.Ticks;

			ddhcps = new DistributedDHCP(sn, sessionNumber);

			callback cb = new callback();
			cb.data = new byte[1500];
			
			// Socket failures are swallowed, and the external check below is still registered.
			try
			{
				cb.network = new Socket(AddressFamily.InterNetwork,SocketType.Dgram, ProtocolType.Udp);
				cb.network.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

				cb.network.Bind(new System.Net.IPEndPoint(IPAddress.Any,2121));
				cb.network.BeginReceive(cb.data, 0, 1500, SocketFlags.None, new AsyncCallback(recieveCallback), cb);

				BootPacket BP = new BootPacket(serialNumber);

				BP.SendData();
			}
			catch{}

							
			dhcps.dhcps.subscribeExternalCheck(new dhcps.dhcps.externalCheck(this.registerAddress));
		}


		public void resetTimer()
		{
			timerLock.WaitOne();
			startTime = System.DateTime.Now;
			timerLock.ReleaseMutex();
		}


		/// <summary>
		/// These fields track the lowest serial seen during a round started by
		/// beginMasterDetermination; the one-second timer then calls determineMaster.
		/// </summary>
		private ulong master_serialnumber = ulong.MaxValue;
		private bool master_open = false;
		private System.Threading.Mutex master_lock = new System.Threading.Mutex();
		private System.Threading.Timer master_timer;

		public bool registerAddress(IPAddress address, byte[] hwaddress)
		{
			return ddhcps.registerAddress(address, hwaddress);
		}

		internal System.Collections.Hashtable getDDHCPTable()
		{
			return ddhcps.getTable();
		}

		protected void recieveCallback(System.IAsyncResult result)
		{
			int length = 0;
			callback cb = (callback) result.AsyncState;

			try
			{
				// A failed EndReceive is treated as length -1, so neither packet branch runs, but
				// a new receive is still started below.
				length = cb.network.EndReceive(result);
			}
			catch
			{
				length = -1;
			}

			byte[] data = cb.data;

			if(length > 0 && DDHCP_Packet.isValid(data, length))
			{
				DDHCP_Packet DHCP = new DDHCP_Packet(data, length);

				// Packets from a different serial feed both the master round and the address
				// table.
				if(DHCP.serial != serialNumber)
				{
					resetMaster(DHCP.serial);
					ddhcps.updateTable(DHCP);
				}
				else
				{
					if(DHCP.serial == ulong.MaxValue)
					{
						ddhcps.updateTable(DHCP);
					}
					else if(DHCP.serial == serialNumber && DHCP.session != sessionNumber && DHCP.session != ulong.MaxValue 
						&& Licencing.licence.ProFeatures)
					{

						string remote = "";

						if(cb.network.RemoteEndPoint is IPEndPoint)
						{
							remote = " (" + ((IPEndPoint)(cb.network.RemoteEndPoint)).Address.ToString() + ")";
						}


						// Every branch releases timerLock before showing a message box, so the
						// lock is never held while a dialog is open.
						timerLock.WaitOne();
						// Within 60 seconds of startTime or of the last resetTimer call, the
						// instance with the larger session, meaning the later start, gives way.
						// For example, with sessions 500 and 300, the instance holding 500
						// disables its licence. Outside that window the duplicate is only
						// reported, and only once.
						if((DateTime.Now - startTime <= new TimeSpan(0,0,0,60)) && (sessionNumber > DHCP.session))
						{								
							timerLock.ReleaseMutex();

							
							if(LicencingInfo.disableLicence())	// lost the fight for the licence handed out
							{
								engine.Sound.beep(600, 500);
								
								MessageBox.Show(LicenceViolationException.convertMessage(1, remote), "Professional Features Disabled!");
							}
						}
						else if(!violationNotified)
						{
							timerLock.ReleaseMutex();

							MessageBox.Show(LicenceViolationException.convertMessage(2, remote), "Duplicate Instance");
							violationNotified = true;
						}
						else
						{
							timerLock.ReleaseMutex();
						}
						// Mono leaves a message box's WinForms context on this pool thread, where later web requests would wait for ever
						System.Threading.SynchronizationContext.SetSynchronizationContext(null);

					}
				}

			}
			else if(length > 0 && BootPacket.isValid(data, length))
			{
				BootPacket BP = new BootPacket(data);


				// For a probe carrying this instance's own serial, it replies with an empty update
				// that carries this session, so the booting copy can compare sessions.
				if(BP.serial != serialNumber || BP.serial == ulong.MaxValue)
				{
					// another copy has been booted, see who is the master and dump the table to get things started
					beginMasterDetermination();
					ddhcps.dumpTable();
				}
				else
				{
					DDHCP_Packet DHCP = new DDHCP_Packet(serialNumber, sessionNumber);
					DHCP.sendUpdate();

					beginMasterDetermination();
				}
			}

			// Each receive gets a new buffer while reusing the same socket.
			callback cb2 = new callback();
			cb2.data = new byte[1500];
			cb2.network = cb.network;

			cb2.network.BeginReceive(cb2.data, 0, 1500, SocketFlags.None, new AsyncCallback(recieveCallback), cb2);

		}


		private void resetMaster(ulong sn)
		{
			master_lock.WaitOne();

			// Lowers the candidate only while a round is open, which keeps the smallest serial
			// seen.
			if(master_open && sn < master_serialnumber)
			{
				master_serialnumber = sn;
			}

			master_lock.ReleaseMutex();
		}

		private void beginMasterDetermination()
		{
			master_lock.WaitOne();

			master_serialnumber = serialNumber;
			master_open = true;

			master_lock.ReleaseMutex();

			// A one-shot timer: it fires once after 1000 ms and has no period.
			master_timer = new System.Threading.Timer(new System.Threading.TimerCallback(determineMaster), this, 1000, System.Threading.Timeout.Infinite);
		}
	}
}
