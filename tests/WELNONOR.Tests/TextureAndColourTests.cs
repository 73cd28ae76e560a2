using System;
using System.Drawing;
using System.Linq;
using Zenrelia;
using Xunit;

public class TextureAndColourTests
{
	[Fact]
	public void RoundToRangeRoundsNegativesToTheNearestStep()
	{
		Assert.Equal(-2f, PtMath.roundToRange(-1.7f, 1));
		Assert.Equal(-1f, PtMath.roundToRange(-1.2f, 1));
	}

	[Fact]
	public void ColourReductionKeepsEveryLevelAndEvenGreyKeepsBrightness()
	{
		// Every colour made of the nine levels that 32 leaves: 0, 32, ..., 224 and 255.
		byte[] pixels = new byte[3 * 729];
		for (int i = 0; i < 729; i++)
		{
			pixels[3 * i] = (byte)Math.Min(255, 32 * (i % 9));
			pixels[3 * i + 1] = (byte)Math.Min(255, 32 * (i / 9 % 9));
			pixels[3 * i + 2] = (byte)Math.Min(255, 32 * (i / 81));
		}
		PtColorArray.reduceColors_Ext(ref pixels, 32);
		Assert.All(pixels, p => Assert.True(p % 32 == 0 || p == 255));

		Bitmap colour = new Bitmap(2, 2);
		colour.SetPixel(0, 0, Color.FromArgb(90, 120, 150));
		Bitmap grey;
		Assert.True(PtBitmap.grayScale(ref colour, out grey, false));
		Assert.InRange(grey.GetPixel(0, 0).R, 119, 121);
	}
}
