/*
 * Check ignores its serial number and always returns false.
 */
namespace engine
{
	internal class CheckNetwork
	{
		public static bool Check(long serialNumber)
		{
			return false;
		}
	}
}
