/*
 * Samples colors from an image on the CPU: a bitmap file is read, checked for 24-bit RGB or 32-bit
 * ARGB format and turned into a float array of four entries per texel, scaled to 0..1 or, for bump
 * maps, to -1..1. getColor then maps texture coordinates u and v onto that array with nearest or
 * bilinear filtering, and handles coordinates outside the image by returning black, clamping to
 * the edge or wrapping around. setData is a second way to fill the same array, straight from raw
 * bytes, and getPixelColor reads single texels without filtering. The interpolation and mapping
 * modes only affect later getColor calls. A load or setData must come before any read, since the
 * array starts null and the size at zero.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Zenrelia;
using Calriren;

namespace DalneTia
{
	public class PtRtTexture_LWL
	{
		public PtRtTexture_LWL()
		{
			setDefaultParams();
		}

		/// <summary>
		/// Defaults are bilinear filtering with wrapping; with the size still zero, no sampling can
		/// work until data is set.
		/// </summary>
		private void setDefaultParams()
		{
			fWidth = 0;
			fHeight = 0;
			fTextureInterPolation = RtTextureInterPolation_LWL.BILINEAR;
			fTextureMapping = RtTextureMapping_LWL.REPEAT;
			fIsBumpMap = false;
		}

		public void setInterpolationMode(RtTextureInterPolation_LWL interpolation)
		{
			fTextureInterPolation = interpolation;
		}

		public void setMappingMode(RtTextureMapping_LWL textureMapping)
		{
			fTextureMapping = textureMapping;
		}

		/// <summary>
		/// The filename and bump flag are stored before loading, so they keep the new values even
		/// when the load fails, while size and texel data stay as they were.
		/// </summary>
		public bool loadFromFile(string filename, bool isBumpMap)
		{
			fFilename = filename;
			fIsBumpMap = isBumpMap;
			if (!genTextureFromBitmap())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A missing file gives false with bmp null. A bitmap in any other pixel format is disposed
		/// after a message box and also gives false, though bmp then still refers to the disposed
		/// object.
		/// </summary>
		private bool loadTexture(
			out Bitmap bmp)
		{
			if (!File.Exists(fFilename))
			{
				bmp = null;
				return false;
			}
			bmp = (Bitmap)Image.FromFile(fFilename);
			if (bmp == null)
			{
				return false;
			}
			if (bmp.PixelFormat != PixelFormat.Format24bppRgb
				&& bmp.PixelFormat != PixelFormat.Format32bppArgb)
			{
				MessageBox.Show(bmp.PixelFormat.ToString()
					+ " not supported");
				bmp.Dispose();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Generiert die TextureInfo aus dem Bitmap
		/// </summary>
		/// <returns>LoadOK Texture</returns>
		private bool genTextureFromBitmap()
		{
			// Texture vom Dateisystem holen
			Bitmap bmp = null;
			// The size is taken only after a successful load, so a failed load leaves the earlier
			// texture in place.
			if (!loadTexture(out bmp))
			{
				return false;
			}
			fWidth = bmp.Width;
			fHeight = bmp.Height;
			byte[] bgra;  // Datenstruktur für Textur
			// Bitmap konvertieren
			Zenrelia.PtBitmap.bitmapToArray32(ref bmp, out bgra);
			// One float per byte. The samplers below read four floats per texel, in rows of fWidth
			// texels, so the converted array needs width × height × 4 entries. Offsets 0, 1 and 2
			// go to z, y and x, and offset 3 is never read by them.
			fTextureData = new float[bgra.Length];
			// Falls BumpMap, Werte normieren
			if (fIsBumpMap)
			{
				for (int i = 0; i < bgra.Length; i++)
				{
					// Maps a byte to -1..1 for use as a signed value: 0 gives -1, 255 gives 1 and
					// 128 gives about 0.004.
					fTextureData[i] = (bgra[i] / 255.0f - 0.5f) * 2.0f;
				}
			}
			else  // Normales Bitmap
			{
				for (int i = 0; i < bgra.Length; i++)
				{
					fTextureData[i] = bgra[i] / 255.0f;
				}
			}
			// The bitmap is only needed until its bytes are copied out.
			bmp.Dispose();
			return true;
		}

		#region Variablen

		#region Private

		// Textur
		private float[] fTextureData;
		// Größe der Textur
		private int fWidth;
		private int fHeight;
		/// <summary>
		/// Set per load. It decides whether bytes are scaled to 0..1 or to -1..1, and setData does
		/// not look at it.
		/// </summary>
		private bool fIsBumpMap;
		// Interpolationsmodus
		private RtTextureInterPolation_LWL fTextureInterPolation;
		/// <summary>
		/// Picks how out-of-range texel indices are handled in getColor; any value other than
		/// NOCHANGE and CLAMP is treated as wrapping.
		/// </summary>
		private RtTextureMapping_LWL fTextureMapping;
		/// <summary>
		/// Read by loadTexture, which takes no filename of its own, so loadFromFile must set it
		/// first.
		/// </summary>
		private string fFilename = "";
		#endregion

		#endregion

		#region Funktionen
		/// <summary>
		/// Liest Farbe aus dem TextureArray aus
		/// </summary>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <returns></returns>
		public Vertex3f getColor(float u, float v)
		{
			// Farbe zurückgeben
			Vertex3f textureColor = new Vertex3f(0.0f, 0.0f, 0.0f);
			// Position im Array
			int arrayPosition = 0;
			// Nebenrechnungen
			int x1, y1;
			float texelX, texelY;
			// Zusätzlich für bilineare Interpolation
			Vertex3f textureColor01 = new Vertex3f(0, 0, 0);
			Vertex3f textureColor02 = new Vertex3f(0, 0, 0);
			Vertex3f textureColor03 = new Vertex3f(0, 0, 0);
			Vertex3f textureColor04 = new Vertex3f(0, 0, 0);
			// u and v are scaled so that 0..1 spans the whole image: with a width of 8, u = 0.3
			// gives texelX = 2.4. A mode that matches neither case leaves the result black (zero).
			switch (fTextureInterPolation)
			{
				case RtTextureInterPolation_LWL.NEAREST:
					texelX = u * fWidth;
					texelY = v * fHeight;
					// Rounding down, also for negative coordinates, makes x1 and y1 the texel below
					// the sample point and fractionX and fractionY the fractions past it.
					x1 = (int)Math.Floor(texelX);
					y1 = (int)Math.Floor(texelY);
					float fractionX = texelX - x1;
					float fractionY = texelY - y1;
					// check neighbour
					float u1v1 = (1.0f - fractionX) * (1.0f - fractionY);
					float u2v1 = fractionX * (1.0f - fractionY);
					float u1v2 = (1.0f - fractionX) * fractionY;
					float u2v2 = fractionX * fractionY;
					int maxId = 0;
					if (u2v1 > u1v1)
						maxId = 1;
					if (u1v2 > Math.Max(u1v1, u2v1))
						maxId = 2;
					if (u2v2 > Math.Max(Math.Max(u1v1, u2v1), u1v2))
						maxId = 3;
					switch (maxId)
					{
						case 1:
							x1 += 1;
							break;
						case 2:
							y1 += 1;
							break;
						case 3:
							x1 += 1;
							y1 += 1;
							break;
						default:
							break;
					}
					// Outside the image this mode returns black instead of reading a texel.
					if (fTextureMapping == RtTextureMapping_LWL.NOCHANGE)
					{
						if (x1 < 0
							|| x1 > (fWidth - 1)
							|| y1 < 0
							|| y1 > (fHeight - 1))
						{
							return textureColor;
						}
					}
					else if (fTextureMapping == RtTextureMapping_LWL.CLAMP)
					{
						x1 = PtMath.clamp(x1, 0, fWidth - 1);
						y1 = PtMath.clamp(y1, 0, fHeight - 1);
					}
					else
					{
						if (x1 < 0
							|| x1 > (fWidth - 1))
						{
							// The C# remainder keeps the sign of the dividend, so a negative
							// result is shifted up: with a width of 8, x1 = -1 gives -1 and then
							// 7, and x1 = 9 gives 1.
							x1 %= fWidth;
							if (x1 < 0)
							{
								x1 += fWidth;
							}
						}
						if (y1 < 0
							|| y1 > (fHeight - 1))
						{
							y1 %= fHeight;
							if (y1 < 0)
							{
								y1 += fHeight;
							}
						}
					}
					// Four floats per texel, with rows of fWidth texels stored one after another.
					arrayPosition = 4 * y1 * fWidth + 4 * x1;
					// Offset 2 feeds x and offset 0 feeds z, so the order in the array is reversed
					// against the x, y, z of the result.
					textureColor.z = fTextureData[arrayPosition + 0];
					textureColor.y = fTextureData[arrayPosition + 1];
					textureColor.x = fTextureData[arrayPosition + 2];
					break;
				case RtTextureInterPolation_LWL.BILINEAR:
					texelX = u * fWidth;
					texelY = v * fHeight;
					x1 = (int)Math.Floor(texelX);
					y1 = (int)Math.Floor(texelY);
					// Für bilinear benötigt
					fractionX = texelX - x1;
					fractionY = texelY - y1;
					// Each of the four corners is read only when it lies inside the image. A
					// corner outside keeps its zero color, so samples near the border blend toward
					// black.
					if (fTextureMapping == RtTextureMapping_LWL.NOCHANGE)
					{
						int xNeu = x1;
						int yNeu = y1;
						if (xNeu >= 0
							&& xNeu < fWidth
							&& yNeu >= 0
							&& yNeu < fHeight)
						{
							arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
							textureColor01.z = fTextureData[arrayPosition + 0];
							textureColor01.y = fTextureData[arrayPosition + 1];
							textureColor01.x = fTextureData[arrayPosition + 2];
						}
						xNeu = x1 + 1;
						yNeu = y1;
						if (xNeu >= 0
							&& xNeu < fWidth
							&& yNeu >= 0
							&& yNeu < fHeight)
						{
							arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
							textureColor02.z = fTextureData[arrayPosition + 0];
							textureColor02.y = fTextureData[arrayPosition + 1];
							textureColor02.x = fTextureData[arrayPosition + 2];
						}
						xNeu = x1;
						yNeu = y1 + 1;
						if (xNeu >= 0
							&& xNeu < fWidth
							&& yNeu >= 0
							&& yNeu < fHeight)
						{
							arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
							textureColor03.z = fTextureData[arrayPosition + 0];
							textureColor03.y = fTextureData[arrayPosition + 1];
							textureColor03.x = fTextureData[arrayPosition + 2];
						}
						xNeu = x1 + 1;
						yNeu = y1 + 1;
						if (xNeu >= 0
							&& xNeu < fWidth
							&& yNeu >= 0
							&& yNeu < fHeight)
						{
							arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
							textureColor04.z = fTextureData[arrayPosition + 0];
							textureColor04.y = fTextureData[arrayPosition + 1];
							textureColor04.x = fTextureData[arrayPosition + 2];
						}
					}
					else if (fTextureMapping == RtTextureMapping_LWL.CLAMP)
					{
						// Each corner is clamped on its own, so past the edge both corners of a
						// pair fall on the same texel and the blend returns that edge color: x1 =
						// -3 clamps both x1 and x1 + 1 to column 0.
						int xNeu = PtMath.clamp(x1, 0, fWidth - 1);
						int yNeu = PtMath.clamp(y1, 0, fHeight - 1);
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor01.z = fTextureData[arrayPosition + 0];
						textureColor01.y = fTextureData[arrayPosition + 1];
						textureColor01.x = fTextureData[arrayPosition + 2];
						xNeu = PtMath.clamp(x1 + 1, 0, fWidth - 1);
						yNeu = PtMath.clamp(y1, 0, fHeight - 1);
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor02.z = fTextureData[arrayPosition + 0];
						textureColor02.y = fTextureData[arrayPosition + 1];
						textureColor02.x = fTextureData[arrayPosition + 2];
						xNeu = PtMath.clamp(x1, 0, fWidth - 1);
						yNeu = PtMath.clamp(y1 + 1, 0, fHeight - 1);
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor03.z = fTextureData[arrayPosition + 0];
						textureColor03.y = fTextureData[arrayPosition + 1];
						textureColor03.x = fTextureData[arrayPosition + 2];
						xNeu = PtMath.clamp(x1 + 1, 0, fWidth - 1);
						yNeu = PtMath.clamp(y1 + 1, 0, fHeight - 1);
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor04.z = fTextureData[arrayPosition + 0];
						textureColor04.y = fTextureData[arrayPosition + 1];
						textureColor04.x = fTextureData[arrayPosition + 2];
					}
					else // REPEAT
					{
						// Each corner is wrapped on its own, so x1 + 1 past the last column reads
						// column 0: with a width of 8, x1 = 7 blends columns 7 and 0.
						int xNeu = x1 % fWidth;
						int yNeu = y1 % fHeight;
						if (xNeu < 0)
						{
							xNeu += fWidth;
						}
						if (yNeu < 0)
						{
							yNeu += fHeight;
						}
						if (xNeu > fWidth - 1)
						{
							xNeu -= fWidth;
						}
						if (yNeu > fHeight - 1)
						{
							yNeu -= fHeight;
						}
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor01.z = fTextureData[arrayPosition + 0];
						textureColor01.y = fTextureData[arrayPosition + 1];
						textureColor01.x = fTextureData[arrayPosition + 2];
						xNeu = (x1 + 1) % fWidth;
						yNeu = y1 % fHeight;
						if (xNeu < 0)
						{
							xNeu += fWidth;
						}
						if (yNeu < 0)
						{
							yNeu += fHeight;
						}
						if (xNeu > fWidth - 1)
						{
							xNeu -= fWidth;
						}
						if (yNeu > fHeight - 1)
						{
							yNeu -= fHeight;
						}
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor02.z = fTextureData[arrayPosition + 0];
						textureColor02.y = fTextureData[arrayPosition + 1];
						textureColor02.x = fTextureData[arrayPosition + 2];
						xNeu = x1 % fWidth;
						yNeu = (y1 + 1) % fHeight;
						if (xNeu < 0)
						{
							xNeu += fWidth;
						}
						if (yNeu < 0)
						{
							yNeu += fHeight;
						}
						if (xNeu > fWidth - 1)
						{
							xNeu -= fWidth;
						}
						if (yNeu > fHeight - 1)
						{
							yNeu -= fHeight;
						}
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor03.z = fTextureData[arrayPosition + 0];
						textureColor03.y = fTextureData[arrayPosition + 1];
						textureColor03.x = fTextureData[arrayPosition + 2];
						xNeu = (x1 + 1) % fWidth;
						yNeu = (y1 + 1) % fHeight;
						if (xNeu < 0)
						{
							xNeu += fWidth;
						}
						if (yNeu < 0)
						{
							yNeu += fHeight;
						}
						if (xNeu > fWidth - 1)
						{
							xNeu -= fWidth;
						}
						if (yNeu > fHeight - 1)
						{
							yNeu -= fHeight;
						}
						arrayPosition = 4 * yNeu * fWidth + 4 * xNeu;
						textureColor04.z = fTextureData[arrayPosition + 0];
						textureColor04.y = fTextureData[arrayPosition + 1];
						textureColor04.x = fTextureData[arrayPosition + 2];
					}

					// This interpolates along x on both rows, then blends the two rows by the y
					// fraction. For example, corners 0, 1, 0, 1 with fractionX = 0.25 give 0.25.
					textureColor.x = textureColor01.x
						 + (textureColor02.x - textureColor01.x) * fractionX
						 + ((textureColor03.x
						 + (textureColor04.x - textureColor03.x) * fractionX)
						 - (textureColor01.x
						 + (textureColor02.x - textureColor01.x) * fractionX)) * fractionY;

					textureColor.y = textureColor01.y
						 + (textureColor02.y - textureColor01.y) * fractionX
						 + ((textureColor03.y
						 + (textureColor04.y - textureColor03.y) * fractionX)
						 - (textureColor01.y
						 + (textureColor02.y - textureColor01.y) * fractionX)) * fractionY;

					textureColor.z = textureColor01.z
						 + (textureColor02.z - textureColor01.z) * fractionX
						 + ((textureColor03.z
						 + (textureColor04.z - textureColor03.z) * fractionX)
						 - (textureColor01.z
						 + (textureColor02.z - textureColor01.z) * fractionX)) * fractionY;
					break;
			}
			return textureColor;
		}

		// Zugriff über Pixelpostion
		public Vertex3f getPixelColor(int x, int y)
		{
			// There is no bounds check. x must lie in 0..Width-1 and y in 0..Height-1 for the
			// intended texel; an x past the row end reads from the next row, and an index past the
			// array throws.
			int arrayPosition = 4 * y * fWidth + 4 * x;
			Vertex3f textureColor = new Vertex3f();
			textureColor.x = fTextureData[arrayPosition + 2];
			textureColor.y = fTextureData[arrayPosition + 1];
			textureColor.z = fTextureData[arrayPosition + 0];
			return textureColor;
		}

		// Zugriff über PixelID
		public Vertex3f getPixelColor(int pixelId)
		{
			// pixelId counts texels row by row, as y × Width + x, matching the layout the other
			// overload uses.
			int arrayPosition = 4 * pixelId;
			Vertex3f textureColor = new Vertex3f();
			textureColor.x = fTextureData[arrayPosition + 2];
			textureColor.y = fTextureData[arrayPosition + 1];
			textureColor.z = fTextureData[arrayPosition + 0];
			return textureColor;
		}

		public void setData(ref byte[] ar, int bytesPerColor,
			int width, int height)
		{
			// The byte array must hold exactly bytesPerColor × width × height entries; otherwise a
			// message box appears and the current texture is kept unchanged.
			int arrLength = bytesPerColor * width * height;
			if (ar.Length != arrLength)
			{
				MessageBox.Show("[RtTexture]: Array Format must be bgr");
				return;
			}
			fTextureData = null;
			fWidth = width;
			fHeight = height;
			fTextureData = new float[4 * width * height];
			int nofPixels = ar.Length / bytesPerColor;
			for (int i = 0; i < nofPixels; i++)
			{
				// Only the first three bytes of each pixel are copied, so bytesPerColor must be at
				// least 3. Values always land in 0..1 whatever fIsBumpMap says, and the fourth
				// float is set to 1.
				fTextureData[4 * i + 0] = ar[bytesPerColor * i + 0] / 255.0f;
				fTextureData[4 * i + 1] = ar[bytesPerColor * i + 1] / 255.0f;
				fTextureData[4 * i + 2] = ar[bytesPerColor * i + 2] / 255.0f;
				fTextureData[4 * i + 3] = 1.0f;
			}
		}

		// Getter/Setter
		public int PixelCount { get { return fTextureData.Length / 4; } }
		public int Width { get { return fWidth; } }
		public int Height { get { return fHeight; } }
		#endregion
	}
}
