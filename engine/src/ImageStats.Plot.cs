using System;
using System.Drawing;

namespace engine
{
	/// <summary>
	/// ImageStats: counting pixels into the bins and the plotted outline.
	/// </summary>
	internal partial class ImageStats
	{
		/// <summary>
		/// Counts one pixel into the red, green and blue bins.
		/// </summary>
		private void Hist_AddSite(int r, int g, int b)
		{
			red[r]++;
			green[g]++;
			blue[b]++;
		}

		/// <summary>
		/// Closed outline of one channel's bins start..end: from the bottom left corner along the
		/// bin heights (scaled by NormalizeValue, White being the three channels summed) to the
		/// bottom right corner, in a width x height box with y growing downwards.
		/// </summary>
		public PointF[] HistogramPlot(ChannelSelect ch, float width, float height, int start, int end)
		{
			float normalize = NormalizeValue();
			int count = end - start + 1;
			if (count < 1)
			{
				return new PointF[0];
			}
			PointF[] points = new PointF[count + 2];
			points[0] = new PointF(0f, height);

			for (int i = 0; i < count; i++)
			{
				int idx = linearizeIndex(start + i);
				float val;
				switch (ch)
				{
					case ChannelSelect.Red:
						val = red[idx];
						break;
					case ChannelSelect.Green:
						val = green[idx];
						break;
					case ChannelSelect.Blue:
						val = blue[idx];
						break;
					default:
						val = red[idx] + green[idx] + blue[idx];
						break;
				}
				val = scaleValue(val / normalize);
				if (val > 1f)
				{
					val = 1f;
				}
				float x = count > 1 ? width * i / (count - 1) : 0f;
				points[i + 1] = new PointF(x, height - val * height);
			}

			points[count + 1] = new PointF(width, height);
			return points;
		}
	}
}
