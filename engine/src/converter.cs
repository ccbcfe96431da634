/*
 * Converts between uint values and 4-byte big-endian arrays for the queue file.
 */
namespace engine {
	internal class converter {
		public static byte[] getBytes(uint val) {
			byte[] result = new byte[4];
			result[0] = (byte)(val / (256 * 256 * 256));
			result[1] = (byte)(val / (256 * 256) % 256);
			result[2] = (byte)(val / 256 % 256);
			result[3] = (byte)(val % 256);
			return result;
		}
		
		/// <summary>
		/// The most significant byte comes first: {0,0,1,2} gives 258.
		/// </summary>
		public static uint getUInt(byte[] val) {
			uint result = 0;
			
			for (int i = 0; i < val.Length; i++) {
				result = val[i] + result * 256;
			}
			
			return result;
		}
	}
}
