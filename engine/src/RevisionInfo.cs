namespace engine
{
	/// <summary>
	/// The version of ALMELIX that the About box and the support report show.
	/// </summary>
	public class RevisionInfo
	{
		public const int major = 2;
		public const int minor = 0;
		public const int build = 0;
	}
}
