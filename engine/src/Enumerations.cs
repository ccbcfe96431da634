/*
 * Channel choices and histogram normalisation modes; Red, Green and Blue share the values 1 to 3
 * in both enums.
 */
namespace engine
{
	internal enum ChannelSelect
	{
		White = 0,
		Red = 1,
		Green = 2,
		Blue = 3,
	}
	internal enum HistogramNormalizeModes
	{
		Total = 0,
		Red = 1,
		Green = 2,
		Blue = 3,
		Maximum = 4,
		LogAbs = 5,
		None = 6
	}
}
