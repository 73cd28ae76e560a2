using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zenrelia
{
	#region Help struct
	/// <summary>
	/// Entry of a colour histogram: one colour value and how many pixels carry it. Sorted by count
	/// in descending order by shell_sort.
	/// </summary>
	public struct rgbcTPix
	{
		public byte r, g, b;
		public int count;
	}
	#endregion

	/// <summary>
	/// The static PtColorArray contains methods for manipulating arrays with color information. Use them to implement color correction, color compression and so on.
	/// </summary>
	public struct PtColorArray
	{
		#region Color change methods
		/// <summary>
		/// Changes the colors in the byte array based on the R,G and B values (value range: -255 to 255).
		/// </summary>
		/// <param name="R">The Red color value.</param>
		/// <param name="G">The Green color value.</param>
		/// <param name="B">The Blue color value.</param>
		/// <param name="ar">The reference to the byte array.</param>
		public static void colorRGBChange(int R, int G, int B, ref byte[] ar)
		{
			int value;

			// Lookup tables from an old channel value to a new one. Building 256 entries once lets
			// the pixel loop below do a single table read per byte instead of clamped arithmetic.
			byte[] R_spliner = new byte[256];
			byte[] G_spliner = new byte[256];
			byte[] B_spliner = new byte[256];

			// With all three offsets at zero every table would be the identity, so the array is
			// left untouched.
			if (R == 0 && G == 0 && B == 0) return;

			#region Define RGB splines
			# region Red
			value = Math.Abs(R);

			if (R > 0)
				for (int i = 0; i < 256; i++)
				{
					// Clamped add: with R = 100, input 200 would give 300, so it saturates to 255
					// instead of wrapping to 44 through the byte cast.
					if (i + value < 256) R_spliner[i] = (byte)(i + value);
					else R_spliner[i] = 255;
				}

			else if (R == 0)
				for (int i = 0; i < 256; i++) R_spliner[i] = (byte)i;

			else if (R < 0)
				for (int i = 0; i < 256; i++)
				{
					// Clamped subtract: with R = -100, input 30 gives 0 instead of wrapping to
					// 186.
					if (i - value >= 0) R_spliner[i] = (byte)(i - value);
					else R_spliner[i] = 0;
				}
			#endregion

			# region Green
			value = Math.Abs(G);

			if (G > 0)
				for (int i = 0; i < 256; i++)
				{
					if (i + value < 256) G_spliner[i] = (byte)(i + value);
					else G_spliner[i] = 255;
				}

			else if (G == 0)
				for (int i = 0; i < 256; i++) G_spliner[i] = (byte)i;

			else if (G < 0)
				for (int i = 0; i < 256; i++)
				{
					if (i - value >= 0) G_spliner[i] = (byte)(i - value);
					else G_spliner[i] = 0;
				}
			#endregion

			# region Blue
			value = Math.Abs(B);

			if (B > 0)
				for (int i = 0; i < 256; i++)
				{
					if (i + value < 256) B_spliner[i] = (byte)(i + value);
					else B_spliner[i] = 255;
				}

			else if (B == 0)
				for (int i = 0; i < 256; i++) B_spliner[i] = (byte)i;

			else if (B < 0)
				for (int i = 0; i < 256; i++)
				{
					if (i - value >= 0) B_spliner[i] = (byte)(i - value);
					else B_spliner[i] = 0;
				}
			#endregion
			#endregion

			// Pixels are stored as B, G, R triplets, so offset 0 uses the blue table and offset 2
			// the red table. The loop assumes ar.Length is a multiple of 3; otherwise ar[i + 1] or
			// ar[i + 2] runs past the end.
			for (int i = 0; i < ar.Length; i += 3)
			{
				ar[i + 0] = B_spliner[ar[i] + 0];
				ar[i + 1] = G_spliner[ar[i + 1]];
				ar[i + 2] = R_spliner[ar[i + 2]];
			}
		}

		/// <summary>
		/// Adjusts the contrast of the byte array.
		/// </summary>
		/// <param name="value">The value for the adjustment (range: -100 to 100).</param>
		/// <param name="ar">The reference to the byte array.</param>
		public static void contrast(int value, ref byte[] ar)
		{
			float factor;
			int temp;

			if (value == 0) return;

			// Maps -100..100 to a factor of 0..2. At -100 every value collapses to 128, and at 0
			// the method has already returned.
			factor = 1 + (float)value / 100;

			byte[] spliner = new byte[256];

			#region For 0 to 255
			for (int i = 0; i < 256; i++)
			{
				// Scales the distance from mid-grey 128. With factor 1.5, input 200 gives 72 * 1.5
				// + 128 = 236 and input 50 gives -117 + 128 = 11; results outside 0..255 are
				// clamped below.
				temp = (int)Math.Round(((i - 128) * factor)) + 128;

				if (temp > 255) spliner[i] = 255;
				else if (temp < 0) spliner[i] = 0;
				else spliner[i] = (byte)temp;
			}
			#endregion

			#region For the whole array
			// Every byte goes through the same table, so all three channels are changed equally.
			// The array length does not need to be a multiple of 3.
			for (int i = 0; i < ar.Length; i++)
				ar[i] = spliner[ar[i]];
			#endregion
		}

		/// <summary>
		/// Changes the brightness of the byte array.
		/// </summary>
		/// <param name="value">The brightness value that will be added/subtracted to/from the image.</param>
		/// <param name="ar">The reference to the byte array.</param>
		public static void brightness(int value, ref byte[] ar)
		{
			int temp;

			if (value == 0) return;

			byte[] spliner = new byte[256];

			temp = Math.Abs(value);

			// Only the sign decides the direction. Values of 255 or more turn every byte white,
			// and values of -255 or less turn every byte black.
			if (value > 0)
				for (int i = 0; i < 256; i++)
				{
					if (i + temp < 256) spliner[i] = (byte)(i + temp);
					else spliner[i] = 255;
				}

			else if (value < 0)
				for (int i = 0; i < 256; i++)
				{
					if (i - temp >= 0) spliner[i] = (byte)(i - temp);
					else spliner[i] = 0;
				}

			#region Colorize Pixel Array
			for (int i = 0; i < ar.Length; i++)
				ar[i] = spliner[ar[i]];
			#endregion
		}

		#endregion

		#region Greyscale methods

		/// <summary>
		/// Converts a 24 bit color array to greyscale.
		/// </summary>
		/// <param name="pixels">The reference to the byte array.</param>
		/// <param name="correctLuminance">Indicates whether luminance needs to be corrected.</param>
		public static void grayScale(ref byte[] pixels, bool correctLuminance)
		{
			byte byte_gray;
			int i;

			// The weighted sum uses the 0.299 / 0.587 / 0.114 luma weights on R (offset 2), G
			// (offset 1) and B (offset 0). The weights add up to 1, so the result stays within
			// 0..255.
			if (correctLuminance)
			{
				for (i = 0; i < pixels.Length; i += 3)
				{
					byte_gray = (byte)Math.Round((pixels[i + 2] * 0.299) + (pixels[i + 1] * 0.587) + (pixels[i + 0] * 0.114));
					pixels[i + 2] = pixels[i + 1] = pixels[i + 0] = byte_gray;
				}
			}
			else
			{
				for (i = 0; i < pixels.Length; i += 3)
				{
					// Plain mean of the three channels. For example, (10 + 20 + 40) / 3 = 23.33
					// rounds to 23.
					byte_gray = (byte)Math.Round((double)(pixels[i + 2] + pixels[i + 1] + pixels[i + 0]) / 3);
					pixels[i + 2] = pixels[i + 1] = pixels[i + 0] = byte_gray;
				}
			}
		}

		/// <summary>
		/// Converts a 24 bit color array to a 8 bit byte array.
		/// </summary>
		/// <param name="inPixels">The reference to the original byte array.</param>
		/// <param name="outPixels">The reference to the target byte array.</param>
		/// <param name="convertToGray">Indicates whether the image will be converted to greyscale.</param>
		/// <param name="correctLuminance">Indicates whether luminance should be corrected.</param>
		public static void array24To8Bit(ref byte[] inPixels, out byte[] outPixels, bool convertToGray, bool correctLuminance)
		{
			// One output byte per source pixel. Any trailing bytes that do not make a full triplet
			// are dropped from the count.
			int w = (int)(inPixels.Length / 3d);
			outPixels = new byte[w];

			int index = 0;

			if (convertToGray)
			{
				if (correctLuminance)
				{
					for (int i = 0; i < inPixels.Length; i += 3)
					{
						outPixels[index] = (byte)Math.Round((inPixels[i + 2] * 0.299) + (inPixels[i + 1] * 0.587) + (inPixels[i + 0] * 0.114));
						index++;
					}
					return;
				}
			}

			if (convertToGray && !correctLuminance)
			{
				for (int i = 0; i < inPixels.Length; i += 3)
				{
					outPixels[index] = (byte)Math.Round((double)(inPixels[i + 2] + inPixels[i + 1] + inPixels[i + 0]) / 3);
					index++;
				}
				return;
			}

			// Without greyscale conversion, only the red channel (offset 2) of each pixel is
			// copied out.
			for (int i = 0; i < inPixels.Length; i += 3)
			{
				outPixels[index] = inPixels[i + 2];
				index++;
			}
		}

		/// <summary>
		/// Converts an 8 bit grey information array to a 24 bit color array.
		/// </summary>
		/// <param name="inPixels">The reference to the original byte array.</param>
		/// <param name="outPixels">The reference to the target byte array.</param>
		public static void array8To24Bit(ref byte[] inPixels, out byte[] outPixels)
		{
			// Each grey byte is repeated into B, G and R, so the result is three times the input
			// length.
			outPixels = new byte[inPixels.Length * 3];

			int index = 0;
			for (int i = 0; i < outPixels.Length; i += 3)
			{
				outPixels[i + 0] = outPixels[i + 1] = outPixels[i + 2] = inPixels[index];
				index++;
			}
		}
		#endregion

		#region Window based compression methods
		#region compressColors with new array output
		/// <summary>
		/// Compresses the color spectrum by a defined factor and writes the result in an new byte array.
		/// </summary>
		/// <param name="pixels">The reference to the original byte array.</param>
		/// <param name="ar">The reference to the target byte array.</param>
		/// <param name="compressLevel">The compression level (range: 1 to 255).</param>
		public static void compressColors(ref byte[] pixels, out byte[] ar, int compressLevel)
		{
			int bp, helper;
			// Half the level serves as the rounding threshold. A remainder of at least d rounds up
			// to the next multiple of compressLevel.
			float d = compressLevel / 2.0f;

			byte[] byte_spliner = new byte[256];
			for (int i = 0; i < byte_spliner.Length; i++)
			{
				// compressLevel must be at least 1, since 0 makes the modulo throw. For example,
				// with level 50, input 130 has remainder 30 >= 25 and maps to 150, while 120 has
				// remainder 20 and maps to 100.
				bp = i % compressLevel;
				helper = (int)(i / (float)compressLevel);

				if (bp >= d) helper++;

				// Rounding up near the top can go past 255; for example, level 50 and input 250
				// gives 250, but level 100 and input 255 gives 300. The clamp keeps the result
				// within byte range.
				byte_spliner[i] = (byte)PtMath.clamp(helper * compressLevel, 0, 255);
			}

			// Works on a copy, so the input array keeps its original values.
			ar = new byte[pixels.Length];
			pixels.CopyTo(ar, 0);
			for (int i = 0; i < ar.Length; i++)
			{
				ar[i] = byte_spliner[ar[i]];
			}
		}
		#endregion

		#region compressColors method
		/// <summary>
		/// Compresses the color spectrum by a defined factor and writes the result in the original byte array.
		/// </summary>
		/// <param name="pixels">The reference to the original byte array.</param>
		/// <param name="compressLevel">The compression level (range: 1 to 255).</param>
		public static void compressColors(ref byte[] pixels, int compressLevel)
		{
			int bp, helper;
			float d = compressLevel / 2.0f;

			byte[] byte_spliner = new byte[256];
			for (int i = 0; i < byte_spliner.Length; i++)
			{
				bp = i % compressLevel;
				helper = (int)(i / (float)compressLevel);

				if (bp >= d) helper++;

				byte_spliner[i] = (byte)PtMath.clamp(helper * compressLevel, 0, 255);
			}

			for (int i = 0; i < pixels.Length; i++) pixels[i] = byte_spliner[pixels[i]];
		}
		#endregion

		#region shell_sort helper method
		/// <summary>
		/// Sorts the rgbcTPix array descending towards the count field.
		/// </summary>
		/// <param name="list">The reference to the rgbcTPix array.</param>
		private static void shell_sort(ref rgbcTPix[] list)
		{
			int max = list.Length - 1;
			int half_;
			int j;

			// Gap sequence halves max each round. Because the comparison uses <, larger counts
			// move towards the front.
			for (half_ = (int)(max / 2d); half_ > 0; half_ = (int)(half_ / 2d))
			{
				for (int i = 0; i <= max - half_; i++)
				{
					j = i;
					// Backward steps are clamped to index 0 instead of going below it. Index 0 is
					// still compared after that clamp.
					while (j >= 0 && list[j].count < list[j + half_].count)
					{
						rgbcTPix aux = list[j];
						list[j] = list[j + half_];
						list[j + half_] = aux;

						if (j > half_) j -= half_;
						else j = 0;
					}
				}
			}
		}
		#endregion

		#region reduceColors_Ext method
		/// <summary>
		/// Reduces colors with an extended compression method.
		/// </summary>
		/// <param name="pixels">The reference to the original byte array.</param>
		/// <param name="compressLevel">The compression level (range: 1 to 255).</param>
		public static void reduceColors_Ext(ref byte[] pixels, int compressLevel)
		{
			#region Define Splines
			int bp, helper;
			// Upper bound on the number of distinct colours after quantisation: each channel takes
			// the multiples of the level up to 255 / level rounded, plus 255. For example, level 32
			// gives 0, 32, ..., 224, 255, so 9 * 9 * 9 = 729 slots.
			int steps = (int)Math.Round(255.0 / compressLevel, MidpointRounding.AwayFromZero) + 1;
			int cBSplits = steps * steps * steps;
			float d = compressLevel / 2.0f;

			byte[] byte_spliner = new byte[256];
			for (int i = 0; i < byte_spliner.Length; i++)
			{
				bp = i % compressLevel;
				helper = (int)(i / (float)compressLevel);

				if (bp >= d) helper++;

				byte_spliner[i] = (byte)PtMath.clamp(helper * compressLevel, 0, 255);
			}
			#endregion

			#region Compress all array colors
			// Quantisation runs first, so the histogram below counts only the reduced colour set.
			for (int i = 0; i < pixels.Length; i++) pixels[i] = byte_spliner[pixels[i]];
			#endregion

			#region Search for identical color splines
			rgbcTPix[] ic = new rgbcTPix[cBSplits];
			for (int i = 0; i < ic.Length; i++) ic[i].count = 0;
			// Assumes at least one pixel. An empty array throws here.
			ic[0].b = pixels[0];
			ic[0].g = pixels[1];
			ic[0].r = pixels[2];
			ic[0].count = 1;

			int cP = 1;
			bool isNew;
			for (int i = 3; i < pixels.Length; i += 3)
			{
				isNew = false;

				#region Search for color value
				// Linear search over the colours found so far, so the cost grows with the number
				// of pixels times the number of distinct colours.
				for (int j = 0; j < cP; j++)
				{
					if ((pixels[i] == ic[j].b) && (pixels[i + 1] == ic[j].g) && (pixels[i + 2] == ic[j].r))
					{
						ic[j].count++;
						isNew = true;
						break;
					}
				}
				#endregion

				#region Color value does not exist
				if (!isNew)
				{
					ic[cP].b = pixels[i];
					ic[cP].g = pixels[i + 1];
					ic[cP].r = pixels[i + 2];
					ic[cP].count = 1;
					cP++;
				}
				#endregion

				// Keeps the Windows Forms message loop responsive during this long loop. This also
				// means UI event handlers can run in the middle of the method.
				Application.DoEvents();
			}

			#region Sort ic array
			shell_sort(ref ic);
			#endregion
			#endregion

			#region search for identical color spllines in the recompressed array again
			for (int i = 0; i < pixels.Length; i += 3)
			{
				// The local names are swapped against the storage order: bo holds red (offset 2)
				// and ro holds blue (offset 0). The comparisons below pair ic[j].r with bo and
				// ic[j].b with ro, which matches each channel with its own stored value.
				byte bo = pixels[i + 2];
				byte go = pixels[i + 1];
				byte ro = pixels[i + 0];

				// The entries are sorted by frequency, so the first match is the most common
				// colour within tolerance. Unused trailing slots have count 0 and a black colour,
				// and they can still match dark pixels.
				for (int j = 0; j < ic.Length; j++)
				{
					int compL1;
					int compL2;

					// Colours that appear more than 50 times get a tight tolerance: one channel
					// may differ by up to one level and the others must be equal. Rarer colours
					// allow two levels on one channel and one level on the others.
					if (ic[j].count > 50)
					{
						compL1 = compressLevel;
						compL2 = 0;
					}
					else
					{
						compL1 = 2 * compressLevel;
						compL2 = compressLevel;
					}

					int c1 = Math.Abs(ic[j].r - bo);
					int c2 = Math.Abs(ic[j].g - go);
					int c3 = Math.Abs(ic[j].b - ro);

					// A pixel matches when at most one channel has the wide deviation and the
					// other two stay within the narrow one.
					if ((c1 <= compL1 && c2 <= compL2 && c3 <= compL2) ||
						(c1 <= compL2 && c2 <= compL1 && c3 <= compL2) ||
						(c1 <= compL2 && c2 <= compL2 && c3 <= compL1))
					{
						pixels[i + 2] = ic[j].r;
						pixels[i + 1] = ic[j].g;
						pixels[i + 0] = ic[j].b;
						break;
					}
				}
			}
			#endregion
		}
		#endregion
		#endregion

		#region Color palette compression methods
		/// <summary>
		/// Reduces the color with a predefined color palette.
		/// </summary>
		/// <param name="pixels">The reference to the original byte array.</param>
		/// <param name="choice">The color palette (0 = CSS3, else web 216).</param>
		public static void colorReduction_Palette(ref byte[] pixels, int choice)
		{
			Color[] palette;

			if (choice == 0) initColorPalette_CSS3(out palette);
			else initColorPalette_Web216(out palette);

			int pi;
			int cc_helper;
			int c_Dif;
			for (int i = 0; i < pixels.Length; i += 3)
			{
				pi = -1;
				// Starts above the largest possible sum of absolute differences, 3 * 255 = 765, so
				// the first palette entry is always accepted.
				c_Dif = 255 + 255 + 255 + 255 + 255 + 255 + 255 + 1;

				for (int j = 0; j < palette.Length; j++)
				{
					// Manhattan distance in RGB. Pixel bytes are B, G, R, so offset 2 is compared
					// with palette R.
					cc_helper = Math.Abs(pixels[i + 2] - palette[j].R) +
								Math.Abs(pixels[i + 1] - palette[j].G) +
								Math.Abs(pixels[i + 0] - palette[j].B);

					if (cc_helper < c_Dif)
					{
						c_Dif = cc_helper;
						pi = j;

						// An exact match cannot be improved, so the search stops early.
						if (c_Dif == 0) break;
					}
				}

				// A non-empty palette always sets pi, so the black fallback below only applies
				// when the palette is empty.
				if (pi > -1)
				{
					pixels[i + 0] = palette[pi].B;
					pixels[i + 1] = palette[pi].G;
					pixels[i + 2] = palette[pi].R;
				}
				else
				{
					pixels[i + 0] = 0;
					pixels[i + 1] = 0;
					pixels[i + 2] = 0;
				}
			}
		}

		/// <summary>
		/// Initializes the CSS3 Color palette.
		/// </summary>
		/// <param name="colors">Pointer to target color array.</param>
		private static void initColorPalette_CSS3(out Color[] colors)
		{
			// Holds 140 names. The last assignment leaves cP unincremented, so it fills exactly
			// index 139.
			string[] hWebColor = new string[140];
			int cP = 0;
			hWebColor[cP++] = "AliceBlue";
			hWebColor[cP++] = "AntiqueWhite";
			hWebColor[cP++] = "Aqua";
			hWebColor[cP++] = "Aquamarine";
			hWebColor[cP++] = "Azure";
			hWebColor[cP++] = "Beige";
			hWebColor[cP++] = "Bisque";
			hWebColor[cP++] = "Black";
			hWebColor[cP++] = "BlanchedAlmond";
			hWebColor[cP++] = "Blue";
			hWebColor[cP++] = "BlueViolet";
			hWebColor[cP++] = "Brown";
			hWebColor[cP++] = "BurlyWood";
			hWebColor[cP++] = "CadetBlue";
			hWebColor[cP++] = "Chartreuse";
			hWebColor[cP++] = "Chocolate";
			hWebColor[cP++] = "Coral";
			hWebColor[cP++] = "CornflowerBlue";
			hWebColor[cP++] = "Cornsilk";
			hWebColor[cP++] = "Crimson";
			hWebColor[cP++] = "Cyan";
			hWebColor[cP++] = "DarkBlue";
			hWebColor[cP++] = "DarkCyan";
			hWebColor[cP++] = "DarkGoldenrod";
			hWebColor[cP++] = "DarkGray";
			hWebColor[cP++] = "DarkGreen";
			hWebColor[cP++] = "DarkKhaki";
			hWebColor[cP++] = "DarkMagenta";
			hWebColor[cP++] = "DarkOliveGreen";
			hWebColor[cP++] = "DarkOrange";
			hWebColor[cP++] = "DarkOrchid";
			hWebColor[cP++] = "DarkRed";
			hWebColor[cP++] = "DarkSalmon";
			hWebColor[cP++] = "DarkSeaGreen";
			hWebColor[cP++] = "DarkSlateBlue";
			hWebColor[cP++] = "DarkSlateGray";
			hWebColor[cP++] = "DarkTurquoise";
			hWebColor[cP++] = "DarkViolet";
			hWebColor[cP++] = "DeepPink";
			hWebColor[cP++] = "DeepSkyBlue";
			hWebColor[cP++] = "DimGray";
			hWebColor[cP++] = "DodgerBlue";
			hWebColor[cP++] = "Firebrick";
			hWebColor[cP++] = "FloralWhite";
			hWebColor[cP++] = "ForestGreen";
			hWebColor[cP++] = "Fuchsia";
			hWebColor[cP++] = "Gainsboro";
			hWebColor[cP++] = "GhostWhite";
			hWebColor[cP++] = "Gold";
			hWebColor[cP++] = "Goldenrod";
			hWebColor[cP++] = "Gray";
			hWebColor[cP++] = "Green";
			hWebColor[cP++] = "GreenYellow";
			hWebColor[cP++] = "Honeydew";
			hWebColor[cP++] = "HotPink";
			hWebColor[cP++] = "IndianRed";
			hWebColor[cP++] = "Indigo";
			hWebColor[cP++] = "Ivory";
			hWebColor[cP++] = "Khaki";
			hWebColor[cP++] = "Lavender";
			hWebColor[cP++] = "LavenderBlush";
			hWebColor[cP++] = "LawnGreen";
			hWebColor[cP++] = "LemonChiffon";
			hWebColor[cP++] = "LightBlue";
			hWebColor[cP++] = "LightCoral";
			hWebColor[cP++] = "LightCyan";
			hWebColor[cP++] = "LightGoldenrodYellow";
			hWebColor[cP++] = "LightGray";
			hWebColor[cP++] = "LightGreen";
			hWebColor[cP++] = "LightPink";
			hWebColor[cP++] = "LightSalmon";
			hWebColor[cP++] = "LightSeaGreen";
			hWebColor[cP++] = "LightSkyBlue";
			hWebColor[cP++] = "LightSlateGray";
			hWebColor[cP++] = "LightSteelBlue";
			hWebColor[cP++] = "LightYellow";
			hWebColor[cP++] = "Lime";
			hWebColor[cP++] = "LimeGreen";
			hWebColor[cP++] = "Linen";
			hWebColor[cP++] = "Magenta";
			hWebColor[cP++] = "Maroon";
			hWebColor[cP++] = "MediumAquamarine";
			hWebColor[cP++] = "MediumBlue";
			hWebColor[cP++] = "MediumOrchid";
			hWebColor[cP++] = "MediumPurple";
			hWebColor[cP++] = "MediumSeaGreen";
			hWebColor[cP++] = "MediumSlateBlue";
			hWebColor[cP++] = "MediumSpringGreen";
			hWebColor[cP++] = "MediumTurquoise";
			hWebColor[cP++] = "MediumVioletRed";
			hWebColor[cP++] = "MidnightBlue";
			hWebColor[cP++] = "MintCream";
			hWebColor[cP++] = "MistyRose";
			hWebColor[cP++] = "Moccasin";
			hWebColor[cP++] = "NavajoWhite";
			hWebColor[cP++] = "Navy";
			hWebColor[cP++] = "OldLace";
			hWebColor[cP++] = "Olive";
			hWebColor[cP++] = "OliveDrab";
			hWebColor[cP++] = "Orange";
			hWebColor[cP++] = "OrangeRed";
			hWebColor[cP++] = "Orchid";
			hWebColor[cP++] = "PaleGoldenrod";
			hWebColor[cP++] = "PaleGreen";
			hWebColor[cP++] = "PaleTurquoise";
			hWebColor[cP++] = "PaleVioletRed";
			hWebColor[cP++] = "PapayaWhip";
			hWebColor[cP++] = "PeachPuff";
			hWebColor[cP++] = "Peru";
			hWebColor[cP++] = "Pink";
			hWebColor[cP++] = "Plum";
			hWebColor[cP++] = "PowderBlue";
			hWebColor[cP++] = "Purple";
			hWebColor[cP++] = "Red";
			hWebColor[cP++] = "RosyBrown";
			hWebColor[cP++] = "RoyalBlue";
			hWebColor[cP++] = "SaddleBrown";
			hWebColor[cP++] = "Salmon";
			hWebColor[cP++] = "SandyBrown";
			hWebColor[cP++] = "SeaGreen";
			hWebColor[cP++] = "SeaShell";
			hWebColor[cP++] = "Sienna";
			hWebColor[cP++] = "Silver";
			hWebColor[cP++] = "SkyBlue";
			hWebColor[cP++] = "SlateBlue";
			hWebColor[cP++] = "SlateGray";
			hWebColor[cP++] = "Snow";
			hWebColor[cP++] = "SpringGreen";
			hWebColor[cP++] = "SteelBlue";
			hWebColor[cP++] = "Tan";
			hWebColor[cP++] = "Teal";
			hWebColor[cP++] = "Thistle";
			hWebColor[cP++] = "Tomato";
			hWebColor[cP++] = "Turquoise";
			hWebColor[cP++] = "Violet";
			hWebColor[cP++] = "Wheat";
			hWebColor[cP++] = "White";
			hWebColor[cP++] = "WhiteSmoke";
			hWebColor[cP++] = "Yellow";
			hWebColor[cP] = "YellowGreen";

			colors = new Color[hWebColor.Length];
			for (int i = 0; i < colors.Length; i++)
				colors[i] = Color.FromName(hWebColor[i]);
		}

		/// <summary>
		/// Initializes the Web 216 color palette.
		/// </summary>
		/// <param name="colors">Pointer to target color array.</param>
		private static void initColorPalette_Web216(out Color[] colors)
		{
			colors = new Color[216];

			int cP = 0;
			for (int i = 0; i < 6; i++)
				for (int j = 0; j < 6; j++)
					for (int k = 0; k < 6; k++)
						colors[cP++] = Color.FromArgb(i * 51, j * 51, k * 51);
		}
		#endregion

		#region Identical color removal
		/// <summary>
		/// Removes the identical colors and writes the result (color palette) in a new byte array.
		/// </summary>
		/// <param name="pixels">The reference to the oridignal byte array.</param>
		/// <param name="ar">The reference to the target byte array.</param>
		public static void removeIdenticalColors(ref byte[] pixels, out byte[] ar)
		{
			// Sized for the worst case where every pixel has a different colour; the result is
			// trimmed to ip bytes at the end.
			byte[] new_pixels = new byte[pixels.Length];

			// Assumes at least one full pixel; an empty array throws here. Colours are kept in
			// order of first appearance.
			new_pixels[0] = pixels[0];
			new_pixels[1] = pixels[1];
			new_pixels[2] = pixels[2];

			int ip = 3;
			bool isIdentical;
			for (int i = 3; i < pixels.Length; i += 3)
			{
				isIdentical = false;
				// j moves in steps of 3 over the stored triplets. The cost is quadratic in the
				// number of distinct colours.
				for (int j = 0; j < ip; j += 3)
				{
					if (pixels[i + 0] == new_pixels[j + 0] &&
						pixels[i + 1] == new_pixels[j + 1] &&
						pixels[i + 2] == new_pixels[j + 2])
					{
						isIdentical = true;
						break;
					}
				}

				if (isIdentical == false)
				{
					new_pixels[ip + 0] = pixels[i + 0];
					new_pixels[ip + 1] = pixels[i + 1];
					new_pixels[ip + 2] = pixels[i + 2];

					ip += 3;
				}

				Application.DoEvents();
			}

			ar = new byte[ip];
			for (int i = 0; i < ip; i++) ar[i] = new_pixels[i];
		}

		/// <summary>
		/// Removes the identical colors and writes the result (color palette) in a new byte array.
		/// </summary>
		/// <param name="pixels">The reference to the oridignal byte array.</param>
		/// <param name="data">The reference to the color data.</param>
		/// <param name="indices">The reference to the indices data.</param>
		public static void removeIdenticalColors(ref byte[] pixels, out byte[] data, out int[] indices)
		{
			#region init indices array
			// One index per byte. Each pixel's three entries point at the B, G and R bytes of its
			// colour in data, so data[indices[k]] == pixels[k].
			indices = new int[pixels.Length];
			#endregion

			byte[] new_pixels = new byte[pixels.Length];

			#region define the first color value
			// indices[0..2] keep their default values 0, 1 and 2, which is already correct for
			// this first colour.
			new_pixels[0] = pixels[0];
			new_pixels[1] = pixels[1];
			new_pixels[2] = pixels[2];
			#endregion

			int ip = 3;
			bool isIdentical;
			int helper;
			for (int i = 3; i < pixels.Length; i += 3)
			{
				isIdentical = false;
				for (int j = 0; j < ip; j += 3)
				{
					if (pixels[i + 0] == new_pixels[j + 0] &&
						pixels[i + 1] == new_pixels[j + 1] &&
						pixels[i + 2] == new_pixels[j + 2])
					{
						isIdentical = true;

						#region write index
						indices[i + 0] = j;
						indices[i + 1] = j + 1;
						indices[i + 2] = j + 2;
						#endregion

						break;
					}
				}

				if (isIdentical == false)
				{
					new_pixels[ip + 0] = pixels[i + 0];
					new_pixels[ip + 1] = pixels[i + 1];
					new_pixels[ip + 2] = pixels[i + 2];

					#region write index
					helper = ip;
					indices[i + 0] = helper;
					indices[i + 1] = helper + 1;
					indices[i + 2] = helper + 2;
					#endregion

					ip += 3;
				}

				Application.DoEvents();
			}

			#region transfer color data
			data = new byte[ip];
			for (int i = 0; i < ip; i++) data[i] = new_pixels[i];
			#endregion
		}
		#endregion

		#region Mask methods
		/// <summary>
		/// Creates an offset mask for aneasy access to multiple pixels on the byte RGB array. The mask can be created with a defined masksize (size=1 means 3x3 mask size)
		/// </summary>
		/// <param name="size">The mask size.</param>
		/// <param name="height">The height of the picture.</param>
		/// <param name="ar">The reference to the target mask array.</param>
		public static void createOffsetMask(int size, int height, out int[] ar)
		{
			// Side length of the square window. For example, size 1 gives 3, so there are 9
			// offsets.
			int total = 2 * size + 1;
			ar = new int[total * total];

			int y;
			int x;
			for (int i = 0; i < ar.Length; i++)
			{
				y = (int)(i / (double)total);
				x = i % total;

				// Byte offset relative to the centre pixel, with height used as the row stride.
				// For example, with size 1 and height 100, the first entry is 3 * (-100 - 1) =
				// -303 and the centre entry (i = 4) is 0.
				ar[i] = (3 * ((-size) * height + (y * height) + (-size + x)));
			}
		}
		#endregion

		#region Border methods
		/// <summary>
		/// Checks wether an index is a border index based on the application mask and the total size of the picture.
		/// </summary>
		/// <param name="index">The index in the byte array.</param>
		/// <param name="maskSize">The mask size.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <returns>True, if the index is boundary index, else false.</returns>
		public static bool isBorderIndex(int index, int maskSize, int width, int height)
		{
			// Without a mask there is no neighbourhood to fall outside, so no index counts as a
			// border.
			if (maskSize == 0) return false;

			int cB = 3 * width * height;
			int cR = 3 * width;

			// An index counts as a border when it lies within maskSize pixels of the left or right
			// edge of its row, in the first maskSize rows, or near the end of the buffer. This
			// keeps mask offsets from going out of range.
			if (((index % cR) < (3 * maskSize)) ||
				((index % cR) >= (cR - (3 * maskSize))) ||
				((index < (maskSize * cR))) ||
				((index > (cB - (maskSize * cR))))
				) return true;

			return false;
		}
		#endregion

		#region Filter methods
		/// <summary>
		/// Applies a gabor filter function with a defined sigma, frequency and angle to a point.
		/// </summary>
		/// <param name="dx">The direction in x.</param>
		/// <param name="dy">The direction in y.</param>
		/// <param name="angle">The filter angle.</param>
		/// <param name="frequency">The filter frequency.</param>
		/// <param name="sigma">The filter sigma.</param>
		/// <returns>The convoluted value, if the sigma is not larger than 0, the value 0.0 is returned (no filter!).</returns>
		public static double gaborFilter(double dx, double dy, double angle, double frequency, double sigma)
		{
			// Shows a dialog box. For that reason it must be called on the UI thread, and each
			// call with a bad sigma blocks on it.
			if (sigma <= 0.0)
			{
				MessageBox.Show("sigma must be larger then 0");
				return 0.0;
			}

			double fX = Math.Cos(angle) * frequency;
			double fY = Math.Sin(angle) * frequency;
			// Cosine carrier along the angle direction multiplied by a Gaussian envelope with
			// normalising factor 1 / sqrt(2 * pi * sigma^2).
			return Math.Cos(fX * dx + fY * dy) * (1.0 / Math.Sqrt(2.0 * Math.PI * sigma * sigma)) * Math.Exp(-1.0 * (dx * dx + dy * dy) / (2.0 * sigma * sigma));
		}
		#endregion

		#region High Pass Filter
		/// <summary>
		/// Highpasses an intensity value by a defined level (value range: 0-255).
		/// </summary>
		/// <param name="pixels">The reference to the intensity array.</param>
		/// <param name="level">The highpass intensity threshold level.</param>
		public static void highPass(ref byte[] pixels, int level)
		{
			double v;
			for (int i = 0; i < pixels.Length; i += 3)
			{
				// Mean of the three bytes. Pixels darker than level become black; other pixels are
				// left unchanged.
				v = ((float)pixels[i] + pixels[i + 1] + pixels[i + 2]) / 3;

				if (v < level)
				{
					pixels[i + 2] = pixels[i + 1] = pixels[i] = 0;
				}
			}
		}
		#endregion

		#region Automatic tonvalue correction methods
		/// <summary>
		/// Auto corrects the tonvalues of an image by using the upValue percentage.
		/// </summary>
		/// <param name="pixels">Pointer to the byte array.</param>
		/// <param name="upValue">The upValue percentage (typically 0.1).</param>
		/// <param name="useRGBChannels">Indicates whether the RGB channels should be used or not.</param>
		public static void autoTonValueCorrection(ref byte[] pixels, double upValue, bool useRGBChannels)
		{
			#region Variable definitions
			int i, j, k;

			byte bB, bG, bR;
			double tVa;

			//Relative Frequencies for R,G,B Channels
			double[] aRGB_B = new double[256];
			double[] aRGB_G = new double[256];
			double[] aRGB_R = new double[256];
			//Relative Frequency only for intensity
			double[] aGray = new double[256];

			int[] iSL_RGB = { 0, 0, 0 };
			int[] iSH_RGB = { 255, 255, 255 };

			int iSL = 0;
			int iSH = 255;

			// Pixel count, used to turn the histogram counts into percentages.
			int iAbl = (int)(pixels.Length / 3.0f);

			int[] iDRGB = new int[3];
			int[] iFRGB = new int[3];

			byte[] aCorrectB = new byte[256];
			byte[] aCorrectG = new byte[256];
			byte[] aCorrectR = new byte[256];
			#endregion

			#region Get relative frequency for each intensity
			if (useRGBChannels)
			{
				#region RGB channels
				#region Reset all relative frequencies to 0
				for (i = 0; i < 256; i++)
				{
					aRGB_B[i] = 0.0;
					aRGB_G[i] = 0.0;
					aRGB_R[i] = 0.0;
				}
				#endregion

				#region Calculate absolute frequencies
				// Even though the histograms are named R and B, aRGB_R counts offset 0 and aRGB_B
				// counts offset 2. The lookup tables below follow the same order, so each byte is
				// corrected by its own channel's histogram.
				for (i = 0; i < pixels.Length; i += 3)
				{
					aRGB_R[pixels[i]]++;
					aRGB_G[pixels[i + 1]]++;
					aRGB_B[pixels[i + 2]]++;
				}
				#endregion

				#region Calculate relative frequency depending on image size
				// Turns counts into percentages of all pixels. An empty array gives a division by
				// zero here, which yields infinity in floating point.
				tVa = 100.0 / iAbl;

				for (i = 0; i < 256; i++)
				{
					aRGB_R[i] *= tVa;
					aRGB_G[i] *= tVa;
					aRGB_B[i] *= tVa;
				}
				#endregion
				#endregion
			}
			else
			{
				#region Gray channels
				#region Reset all relative frequencies to 0
				for (i = 0; i < 256; i++) aGray[i] = 0.0;
				#endregion

				#region Calculate absolute frequencies for the gray image
				for (i = 0; i < pixels.Length; i += 3)
				{
					// Luma weights add up to 1, so j is at most 255; the check below is only a
					// guard.
					j = (int)Math.Round(pixels[i + 2] * 0.299f + pixels[i + 1] * 0.587f + pixels[i + 0] * 0.114f);
					if (j > 255) j = 255;
					aGray[j]++;
				}
				#endregion

				#region Calculate relative frequency depending on image size
				tVa = 100.0 / iAbl;

				for (i = 0; i < 256; i++)
				{
					aGray[i] *= tVa;
				}
				#endregion
				#endregion
			}
			#endregion

			#region Get tonvalue corrections
			if (useRGBChannels)
			{
				#region RGB channels
				#region Blue
				#region Low tonvalue
				for (i = 0; i < 256; i++)
				{
					// Lowest value whose share of pixels is above upValue percent. If no bin
					// qualifies, the default of 0 stays.
					if (aRGB_R[i] > upValue)
					{
						iSL_RGB[0] = i;
						break;
					}
				}
				#endregion

				#region High tonvalue
				for (i = 255; i >= 0; i--)
				{
					if (aRGB_R[i] > upValue)
					{
						iSH_RGB[0] = i;
						break;
					}
				}
				#endregion
				#endregion

				#region Green
				#region Low tonvalue
				for (i = 0; i < 256; i++)
				{
					if (aRGB_G[i] > upValue)
					{
						iSL_RGB[1] = i;
						break;
					}
				}
				#endregion

				#region High tonvalue
				for (i = 255; i >= 0; i--)
				{
					if (aRGB_G[i] > upValue)
					{
						iSH_RGB[1] = i;
						break;
					}
				}
				#endregion
				#endregion

				#region Red
				#region Low tonvalue
				for (i = 0; i < 256; i++)
				{
					if (aRGB_B[i] > upValue)
					{
						iSL_RGB[2] = i;
						break;
					}
				}
				#endregion

				#region High tonvalue
				for (i = 255; i >= 0; i--)
				{
					if (aRGB_B[i] > upValue)
					{
						iSH_RGB[2] = i;
						break;
					}
				}
				#endregion
				#endregion
				#endregion
			}
			else
			{
				#region Gray
				#region Low tonvalue
				for (i = 0; i < 256; i++)
				{
					// The grey histogram uses a third of upValue as its threshold.
					if (aGray[i] > upValue / 3)
					{
						iSL = i;
						break;
					}
				}
				#endregion

				#region High tonvalue
				for (i = 255; i >= 0; i--)
				{
					if (aGray[i] > upValue / 3)
					{
						iSH = i;
						break;
					}
				}
				#endregion
				#endregion
			}
			#endregion

			#region Palette Expansion
			#region Calculate highTon/lowTon dif
			if (useRGBChannels)
			{
				for (k = 0; k <= 2; k++)
				{
					// iDRGB is the occupied range and iFRGB the remaining span, so range + span =
					// 255.
					iFRGB[k] = (255 - (iSH_RGB[k] - iSL_RGB[k]));
					iDRGB[k] = (iSH_RGB[k] - iSL_RGB[k]);
				}

				#region Create new Colorlist Blue
				for (i = 0; i < 256; i++)
				{
					// Stretches [low, high] to [0, 255]. For example, with low 20 and high 220, d
					// = 200 and f = 55; input 120 gives 100 + 100 / 200 * 55 = 127.5, which rounds
					// to 128. Inputs above high are clamped to 255.
					bB = PtMath.clampToByte(i - iSL_RGB[0]);
					// When high equals low (d = 0), the values are only shifted down by low and
					// not stretched.
					if (iDRGB[0] > 0) { tVa = (double)bB / iDRGB[0] * iFRGB[0]; }
					else tVa = 0;

					aCorrectB[i] = PtMath.clampToByte(Math.Round(bB + tVa));
				}
				#endregion

				#region Create new Colorlist Green
				for (i = 0; i < 256; i++)
				{
					bG = PtMath.clampToByte(i - iSL_RGB[1]);
					if (iDRGB[1] > 0) tVa = (double)bG / iDRGB[1] * iFRGB[1];
					else tVa = 0;

					aCorrectG[i] = PtMath.clampToByte(Math.Round(bG + tVa));
				}
				#endregion

				#region Create new Colorlist Red
				for (i = 0; i < 256; i++)
				{
					bR = PtMath.clampToByte(i - iSL_RGB[2]);
					if (iDRGB[2] > 0) tVa = (double)bR / iDRGB[2] * iFRGB[2];
					else tVa = 0;

					aCorrectR[i] = PtMath.clampToByte(Math.Round(bR + tVa));
				}
				#endregion

				#region Apply corrections
				for (i = 0; i < pixels.Length; i += 3)
				{
					pixels[i] = aCorrectB[pixels[i]];
					pixels[i + 1] = aCorrectG[pixels[i + 1]];
					pixels[i + 2] = aCorrectR[pixels[i + 2]];
				}
				#endregion
			}
			else
			{
				iFRGB[0] = (255 - (iSH - iSL));
				iDRGB[0] = (iSH - iSL);

				#region Create new Colorlist Gray
				for (i = 0; i < 256; i++)
				{
					bR = PtMath.clampToByte(i - iSL);
					if (iDRGB[0] > 0) tVa = (double)bR / iDRGB[0] * iFRGB[0];
					else tVa = 0;

					aCorrectR[i] = PtMath.clampToByte(Math.Round(bR + tVa));
				}
				#endregion

				#region Apply corrections
				// One grey-derived table is applied to all three channels, so the correction does
				// not change hue.
				for (i = 0; i < pixels.Length; i += 3)
				{
					pixels[i] = aCorrectR[pixels[i]];
					pixels[i + 1] = aCorrectR[pixels[i + 1]];
					pixels[i + 2] = aCorrectR[pixels[i + 2]];
				}
				#endregion
			}
			#endregion
			#endregion
		}
		#endregion

		#region Simple resize methods
		/// <summary>
		/// Resizes a byte array by averaging the covered pixels of the original byte array.
		/// </summary>
		/// <param name="orgAr">The reference to the original byte array (array length: orgWidth * orgHeight * 3).</param>
		/// <param name="orgWidth">The original width.</param>
		/// <param name="orgHeight">The original height.</param>
		/// <param name="targetAr">The reference to the target byte array (array length: newWidth * newHeight * 3).</param>
		/// <param name="newWidth">The new width.</param>
		/// <param name="newHeight">The new height.</param>
		/// <param name="realWidth">The resulting width for the resized byte array.</param>
		/// <param name="realHeight">The resulting height for the resized byte array.</param>
		/// <param name="keepAspectRatio">Indicates wheter the new picture should keep the aspect ratio of the original picture or not.</param>
		/// <returns>True, if the byte array was resized, else false.</returns>
		public static bool resizeNearestNeighbor(ref byte[] orgAr, int orgWidth, int orgHeight, out byte[] targetAr, int newWidth, int newHeight, out int realWidth, out int realHeight, bool keepAspectRatio)
		{
			targetAr = null;
			realWidth = realHeight = 0;

			if (orgAr == null) return false;

			double ratX = 1.0;
			double ratY = 1.0;

			#region Create or get image
			// A zero target dimension would make the step sizes below infinite. Negative sizes are
			// not rejected here; they make the allocation throw and end up in the catch block.
			if (newWidth == 0 || newHeight == 0) return false;

			int w = newWidth;
			int h = newHeight;

			if (keepAspectRatio)
			{
				ratX = (double)orgWidth / newWidth;
				ratY = (double)orgHeight / newHeight;

				// Fits inside the newWidth x newHeight box. The axis with the larger reduction
				// ratio sets the scale. For example, 400x200 into 100x100 gives ratX 4 and ratY 2,
				// so the result is 100x50.
				if (ratX > ratY) h = (int)(orgHeight / ratX);
				else w = (int)(orgWidth / ratY);
			}

			realWidth = w;
			realHeight = h;

			#region Resize picture
			try
			{
				targetAr = new byte[3 * w * h];

				// Source pixels covered by one target pixel. The boxes are built by adding this
				// step each time, so rounding errors can pile up along a row.
				double stepX = (double)orgWidth / w;
				double stepY = (double)orgHeight / h;

				double yStart;
				double yEnd = 0.0;
				double xStart;
				double xEnd;

				int B, G, R;
				int count;
				int index;
				int yFrom, yTo, xFrom, xTo;

				for (int i = 0; i < h; i++)
				{
					yStart = yEnd;
					yEnd = yStart + stepY;
					// Ends are clamped to the last valid row and column. Rounded bounds are
					// inclusive, so neighbouring target pixels share their edge source pixels.
					if (yEnd > orgHeight - 1) yEnd = orgHeight - 1;

					xEnd = 0.0;
					for (int j = 0; j < w; j++)
					{
						xStart = xEnd;
						xEnd = xStart + stepX;
						if (xEnd > orgWidth - 1) xEnd = orgWidth - 1;

						B = G = R = 0;
						count = 0;

						yFrom = (int)Math.Round(yStart);
						yTo = (int)Math.Round(yEnd);
						xFrom = (int)Math.Round(xStart);
						xTo = (int)Math.Round(xEnd);

						for (int y = yFrom; y <= yTo; y++)
						{
							for (int x = xFrom; x <= xTo; x++)
							{
								// Guards against coordinates outside the source. A box left with
								// no samples keeps the default black output.
								if (x <= orgWidth - 1 && y <= orgHeight - 1 && x >= 0 && y >= 0)
								{
									count++;
									// Row stride is 3 * orgWidth. orgAr must hold at least
									// orgWidth * orgHeight * 3 bytes.
									index = 3 * y * orgWidth + 3 * x;
									B += orgAr[index + 0];
									G += orgAr[index + 1];
									R += orgAr[index + 2];
								}
							}
						}

						if (count > 0)
						{
							index = 3 * i * w + 3 * j;
							targetAr[index + 0] = PtMath.clampToByte(Math.Round((double)B / count));
							targetAr[index + 1] = PtMath.clampToByte(Math.Round((double)G / count));
							targetAr[index + 2] = PtMath.clampToByte(Math.Round((double)R / count));
						}
					}
				}
			}
			catch
			{
				// Any failure, whether allocation or indexing, shows a dialog box and returns
				// false. targetAr may then be partly filled or null.
				MessageBox.Show("Error resizing array [resizeAverage]", "PtColorArray", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			#endregion
			#endregion
			return true;
		}
		#endregion
	}
}
