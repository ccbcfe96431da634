/*
 * Builds exposure views of a bitmap: blown-pixel inversion, false colour, and highlight or shadow
 * isolation. Each filter clones the source, locks the clone as 24-bit RGB, changes the bytes in
 * place through a pointer and returns the clone, leaving the source alone. In that format each
 * pixel is stored as blue, green, red, and rawImagePos gives the offset of the blue byte.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace engine {
	internal class Emphasis {
		/// <summary>
		/// Highlights blown-out regions: every pixel in which any colour channel reaches
		/// the threshold has all three of its channels inverted.  By default only fully
		/// saturated channels count as blown out.</summary>
		public static Image InvertBlown(Bitmap source) {
			return InvertBlown(source, 0xFF);
		}
		public static unsafe Image InvertBlown(Bitmap source, byte thresh) {
			Bitmap result = (Bitmap)source.Clone();
			BitmapData srcData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			int stride = srcData.Stride;
			IntPtr Scan = srcData.Scan0;
			byte* pPixel = (byte*)(void*)Scan;
			for (int y = 0; y < result.Height; y++) {
				for (int x = 0; x < result.Width; x++) {
					// Using threshold 250, the pixel (10, 252, 30) passes because of its second
					// byte and becomes (245, 3, 225).
					if (pPixel[rawImagePos(x, y, stride)] >= thresh || pPixel[rawImagePos(x, y, stride) + 1] >= thresh || pPixel[rawImagePos(x, y, stride) + 2] >= thresh) {
						pPixel[rawImagePos(x, y, stride)] = (byte)(255 - pPixel[rawImagePos(x, y, stride)]);
						pPixel[rawImagePos(x, y, stride) + 1] = (byte)(255 - pPixel[rawImagePos(x, y, stride) + 1]);
						pPixel[rawImagePos(x, y, stride) + 2] = (byte)(255 - pPixel[rawImagePos(x, y, stride) + 2]);
					}
				}
			} //for
			result.UnlockBits(srcData);
			return result;
		} //InvertBlown
		/// <summary>
		/// A friendly way to envoke the FalseColour method that
		/// uses suitable defaults.
		/// </summary>
		public static Image FalseColour(Bitmap source) {
			return FalseColour(source, 15, 240);
		}
		/// <summary>
		/// Defaults 15 and 240. In the output green holds the average of the three channels, red
		/// marks highlights and blue marks shadows. Example (B,G,R): (100,100,100) gives (0,100,0),
		/// pure green.
		/// </summary>
		public static unsafe Image FalseColour(Bitmap source, int shadow, int highlight) {
			Bitmap result = (Bitmap)source.Clone();
			BitmapData srcData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			int stride = srcData.Stride;
			IntPtr Scan = srcData.Scan0;
			byte* pPixel = (byte*)(void*)Scan;
			for (int y = 0; y < result.Height; y++) {
				for (int x = 0; x < result.Width; x++) {
					int highParts=0;
					int shadowParts=0;
					float avg=0;
					for (int p=0; p<3; p++) {
						if (pPixel[rawImagePos(x, y, stride)+p] > highlight) 
								highParts+= pPixel[rawImagePos(x, y, stride)+p]-highlight;
						if ( pPixel[rawImagePos(x, y , stride)+p] < shadow)
								shadowParts+= shadow-pPixel[rawImagePos(x, y, stride)+p];
							
						avg += pPixel[rawImagePos(x,y,stride)+p];
					}

					avg = avg/3;
					
					if (highParts == 0) {
						pPixel[rawImagePos(x,y,stride)+1] = (byte)avg;
						pPixel[rawImagePos(x,y,stride)+2] = 0;
					}
					else {
						float highIntensity = 0;
						float highHue = 0;
						highIntensity = 1;

						// With 240, (250,250,250) gives highParts 30 out of a maximum of 45, hue
						// 1-30/45=0.33, so red 250 and green 83: orange. All three at 255 give hue
						// 0, pure red.
						if (highParts <= (255-highlight)*3) 
							highHue = 1-highParts/((255-highlight)*3f);
						else 
							highHue = 0;
						
						pPixel[rawImagePos(x,y,stride)+2] = (byte)(avg*highIntensity);
						pPixel[rawImagePos(x,y,stride)+1] = (byte)(avg*highHue);						
					}

					if (shadowParts == 0)  {
						pPixel[rawImagePos(x,y,stride)] = 0;
					}
					else {
						// With shadow 15, (5,5,5) gives shadowParts 30, and (5/2+128)*30/45 = 87
						// in blue.
						pPixel[rawImagePos(x,y,stride)] = (byte)((avg/2+128) * shadowParts/(shadow*3));
					}
				}
			} //for

			result.UnlockBits(srcData);
			return result;
		} //FalseColour
		/// <summary>
		/// This method isolates the highlights in the image, using
		/// the default level and luminence
		/// </summary>
		/// <returns>Returns an image, in 24bppRGB format, with only the highlights.  It is 
		/// not paletized.</returns>
		public static Image Highlights(Bitmap source) {
			return Process(source, 0xC0, 4f); //the default level for highlights;
		}
		/// <summary>
		/// This method isolates the shadows in the image, in the default
		/// level and luminence
		/// </summary>
		/// <returns>Returns an image, in 24bppRGB format, with only the shadows.  This image
		/// is not paletized.</returns>
		public static Image Shadows(Bitmap source) {
			return Process(source, 0x00, 4f); //the default luminence and level for shadows;
		}

		/// <summary>This is the private method the Highlight and Shadow methods call to do their work.  It examines
		/// every pixel in the image, and perform the desired work on them.</summary>
		/// 
		/// minimum is the value that is the lowest value that will not be thrown out
		/// scale is the depth scale
		/// <returns>An image containing the modified image</returns>
		private static unsafe Image Process(Bitmap source, int minimum, float scale) {
			Bitmap result = (Bitmap)source.Clone();
			BitmapData srcData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			int stride = srcData.Stride;
			IntPtr Scan = srcData.Scan0;
			byte* pPixel = (byte*) (void*)Scan;
			for(int y = 0 ; y < result.Height ;y++) {
				for(int x = 0; x < result.Width; x++) {
					// For Highlights, 255/4+192 = 255.75 truncates to 255, so no pixel takes the
					// white branch. For Shadows the cutoff is 63, so any channel above 63 makes
					// the pixel white.
					byte cutoff = (byte)(255f/scale+minimum);
					if (pPixel[rawImagePos(x,y,stride)] > cutoff || pPixel[rawImagePos(x,y,stride)+1] > cutoff || pPixel[rawImagePos(x,y,stride)+2] > cutoff) {
						pPixel[rawImagePos(x,y,stride)] = pPixel[rawImagePos(x,y,stride)+1] = pPixel[rawImagePos(x,y,stride)+2] = 255;
					}
					else {
						for (int r=0;r<3;r++) {
							if (pPixel[rawImagePos(x,y,stride)+r] <= minimum) {
								pPixel[rawImagePos(x,y,stride)+r] = 0;
							}
							else {
								// Highlights map 224 to (224-192)*4 = 128 and 255 to 252; Shadows
								// map 40 to 160. The largest result is 252, so it fits in a byte.
								pPixel[rawImagePos(x,y,stride)+r] = (byte)((pPixel[rawImagePos(x,y,stride)+r]-minimum)*scale);
							}
						}
					}
				}
			} //for
			result.UnlockBits(srcData);
			return result;
		}

		/// <summary>
		/// This method is used internally to determine where to store pixel data
		/// </summary>
		/// <param name="x">X location</param>
		/// <param name="y">Y position</param>
		/// <param name="scanline">The scanline offset, i.e. the width times the number
		/// of bytes per pixel (which is assumed to be 3).</param>
		/// <returns>The position to access image data that corresponds to the x,y values</returns>
		private static int rawImagePos(int x, int y, int scanline) {
			// Stride includes row padding to a multiple of 4 bytes: a 5-pixel row has 15 bytes and
			// a stride of 16, so pixel (2,1) starts at 16+6 = 22.
			return (y * scanline) + (x * 3);
		}
	}
}
