/*
 * Builds 256-bin red, green and blue histograms of a bitmap and helps scale them for plotting. The
 * constructor reads every pixel once through generateHistogram, which clears the bins, passes each
 * pixel to Hist_AddSite and then records the peaks with Hist_GetMaxima. NormalizeValue turns one
 * of those peaks into a divisor chosen by HistogramNormalizeMode, while linearizeIndex,
 * IndexPosition and scaleValue remap bin indices and heights for drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Summary description for imageStats.  This class is used for managing the histogram of a photo.
	/// </summary>
	internal partial class ImageStats 
	{
		/// <summary>
		/// One bin per byte value 0..255; rmax, gmax and bmax are each channel's highest bin, tmax
		/// the highest summed bin and max the chosen overall peak.
		/// </summary>
		private float[] red, green, blue;
		private float rmax, gmax, bmax, tmax, max;
		private Bitmap image;
		
		/* Histogram options */
		// how to normalize the histogram.
		public HistogramNormalizeModes HistogramNormalizeMode = HistogramNormalizeModes.Maximum;
		
		//linearize histogram
		public bool linearize = false;
		public float linearizeGamma = 1f;
		public int linearizeSteps = 255;
		
		/// <summary>
		/// Maxima only ever grow here, so Hist_Reset must run first or peaks from an earlier image
		/// would survive.
		/// </summary>
		private void Hist_GetMaxima()
		{
			for (int x = 0; x < 256; x++)
			{
				if (red[x] > rmax) { rmax = red[x]; }
				if (green[x] > gmax) { gmax = green[x]; }
				if (blue[x] > bmax) { bmax = blue[x]; } 

				if (red[x]+blue[x]+green[x] > tmax) { tmax = red[x]+blue[x]+green[x]; }
			}
			
			if (rmax >= bmax & rmax > gmax) { max = rmax; }
				else if (bmax > rmax & bmax > gmax) { max = bmax; }
			else { max = gmax; }
		}

		private void Hist_Reset()
		{
			for (int x = 0; red != null && x < red.Length;x++) { red[x] = 0f; }
			for (int x = 0; green != null && x < green.Length;x++) { green[x] = 0f; }
			for (int x = 0; blue != null && x < blue.Length;x++) { blue[x] = 0f; }
			rmax = bmax = gmax = max = tmax = 0f;
		}

		public ImageStats(Bitmap img)
		{
			red = new float[256];
			green = new float[256];
			blue = new float[256];
			rmax = 0f;
			gmax = 0f;
			bmax = 0f;
			tmax = 0f;
			max = 0f;
			this.image = img;
			generateHistogram(img);
		}

		private void generateHistogram(Bitmap img)
		{
			if (img != null)
			{
				Hist_Reset();
				// this is the complicated bit 
				BitmapData bd = img.LockBits(new Rectangle(0,0,img.Width,img.Height),ImageLockMode.ReadOnly,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				
				// LockBits asks for 24 bits per pixel, so each pixel is three bytes, and rows are
				// addressed by Stride because a row may be padded past Width*3.
				int scanline = bd.Stride;
				unsafe
				{
					byte* bmd = (byte*)(void*)bd.Scan0;
					int r,g,b;
					for(int y=0;y<img.Height;y++)
					{
						for(int x=0;x<img.Width;x++)
						{
							r = (bmd[rawImagePos(x,y,scanline)+2]);
							g = (bmd[rawImagePos(x,y,scanline)+1]);
							b = (bmd[rawImagePos(x,y,scanline)]);
							Hist_AddSite(r,g,b);
						}
					}
				}
				img.UnlockBits(bd);
				
				Hist_GetMaxima();
			}
		}

		/// <summary>
		/// Byte offset of pixel (x,y): for x=10, y=2 and a stride of 1924 it gives 2*1924+30 =
		/// 3878.
		/// </summary>
		private int rawImagePos(int x, int y,int scanline)
		{
			return y*scanline+x*3;
		}

		private float NormalizeValue()
		{
			float normalize;
			switch(HistogramNormalizeMode)
			{
				case HistogramNormalizeModes.Total:
					normalize = tmax;
					break;
				case HistogramNormalizeModes.Red:
					normalize = rmax;
					break;
				case HistogramNormalizeModes.Green:
					normalize = gmax;
					break;
				case HistogramNormalizeModes.Blue:
					normalize = bmax;
					break;
				case HistogramNormalizeModes.Maximum:
					normalize = max;
					break;
				case HistogramNormalizeModes.LogAbs:
					normalize = image.Width*image.Height;
					break;

				default:
					normalize = 1f;
					break;
			}
			// A zero peak, as with an empty histogram, becomes 1E-10 so callers dividing by it
			// never divide by zero.
			if (normalize==0) normalize = 1E-10f; //stop 0 divisions
			return normalize;
		}

		/// <summary>
		/// given a index of 0..255 it returns a good index.
		/// </summary>
		/// <param name="idx">index in array</param>
		/// <returns>a position allways within 0..255 bound</returns>
		private int linearizeIndex(int idx)
		{
			if (linearize == false)
			{
				if (idx > 255) { idx = 255; }
				else if (idx < 0) { idx = 0; }
				return idx;
			}

			// With linearize on, the index is clamped to 0..linearizeSteps and mapped along a
			// gamma curve onto 0..255: gamma 2 with 255 steps turns 128 into 128²/255²·255 ≈
			// 64.25, rounded to 64.
			if (idx > linearizeSteps) { idx = linearizeSteps; }
			else if (idx < 0) { idx = 0; }
			return (int)Math.Round(calculateIndex(idx));
		}

		/// <summary>
		/// calculates the linearized index without rounding
		/// </summary>
		private double calculateIndex(int idx)
		{
			if (linearize)
			{
				return (Math.Pow((double)idx,linearizeGamma)/Math.Pow((double)linearizeSteps,linearizeGamma))*255.0;
			}
			return idx;
		}

		/// <summary>
		/// Inverse of linearizeIndex: index 64 with gamma 2 and 255 steps gives (64/255)^0.5 ≈
		/// 0.501, times 255 ≈ 127.8, rounded to 128.
		/// </summary>
		public int IndexPosition(int idx)
		{
			if (linearize == false) return idx;
			double rel = idx/255.0;
			rel = Math.Pow(rel,(double)(1f/linearizeGamma));
			
			return (int)Math.Round(rel*linearizeSteps);
		}

		/// <summary>
		/// In LogAbs mode a value in 0..1 is compressed so 1 maps to 1 and 0.01 to log10(100.99)/4
		/// ≈ 0.50; other modes and non-positive values pass through.
		/// </summary>
		public float scaleValue(float val)
		{
			if (this.HistogramNormalizeMode == HistogramNormalizeModes.LogAbs && val>0f)
			{
				return (float)(Math.Log10(val*(10000f-1f)+1f)/Math.Log10(10000.0));
			}

			return val;
		}

		/// <summary>
		/// points to be plotted.
		/// </summary>
		/// <param name="ch">which channels to plot</param>
		/// <param name="width">the final width of the image</param>
		/// <param name="height">the final height of the image</param>
		/// <returns>a list of points in screen-relative coordinates</returns>
		public PointF[] HistogramPlot(ChannelSelect ch, float width, float height)
		{
			// Plots the full 0..255 index range.
			return HistogramPlot (ch,width,height,0,255);
		}
	}
}
