namespace engine
{
	/// <summary>
	/// The other half of CFSync_Dialog: the dialog over every card present, none of them busy.
	/// </summary>
	internal partial class CFSync_Dialog
	{
		public CFSync_Dialog() : this(new char[0])
		{
		}
	}
}
