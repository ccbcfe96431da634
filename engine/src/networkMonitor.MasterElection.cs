namespace engine
{
	/// <summary>
	/// The other half of NetworkMonitor: the end of the master election.
	/// </summary>
	public partial class NetworkMonitor
	{
		/// <summary>
		/// Timer callback one second after beginMasterDetermination: closes the election, so
		/// master_serialnumber keeps the lowest serial heard (this one's own when none lower was).
		/// </summary>
		private void determineMaster(object state)
		{
			master_lock.WaitOne();
			master_open = false;
			master_lock.ReleaseMutex();
		}
	}
}
