/*
 * Tests check texture sampling, plane UV mapping, material shine, rounding, colour reduction and
 * greyscale against small hand-built inputs whose results can be worked out by hand. Channel
 * values read back in the 0 to 1 range are scaled by 255 before comparison. Tests share no state.
 */
using System;
using System.Drawing;
using System.Linq;
using Calriren;
using DalneTia;
using Zenrelia;
using Xunit;

public class TextureAndColourTests
{
	[Fact]
	public void TextureSamplingTakesTheNearestTexelAndWrapsNegativeCoordinates()
	{
		// A 4 by 2 texture whose red channel is 10 * (4 * row + column + 1).
		byte[] bgr = new byte[3 * 8];
		for (int i = 0; i < 8; i++)
			bgr[3 * i + 2] = (byte)(10 * (i + 1));
		PtRtTexture_LWL texture = new PtRtTexture_LWL();
		texture.setData(ref bgr, 3, 4, 2);

		texture.setInterpolationMode(RtTextureInterPolation_LWL.NEAREST);
		// 0.1 past column 1 and 0.3 past row 0: the texel at column 1, row 0.
		Assert.Equal(20, Math.Round(255 * texture.getColor(1.1f / 4, 0.3f / 2).x));
		// 0.8 before column 0 wraps to column 3.
		Assert.Equal(40, Math.Round(255 * texture.getColor(-0.8f / 4, 0).x));

		texture.setInterpolationMode(RtTextureInterPolation_LWL.BILINEAR);
		// Halfway between column 3 and column 0.
		Assert.Equal(25, Math.Round(255 * texture.getColor(-0.5f / 4, 0).x));
	}

	[Fact]
	public void PlaneMapsTheWholeTextureAndMaterialsKeepTheirShine()
	{
		PtRtModel_LWL plane = new PtRtModel_LWL();
		plane.createPlane(new Vertex3f(0, 0, 0), new Vertex3f(0, 1, 0), new Vertex3f(0, 1, 1), new Vertex3f(0, 0, 1));
		PtRtTriangle_LWL second = plane.meshs[0].triangles[1];
		// Both 0 and 1 appear on each axis, so this triangle reaches the texture's edges.
		Assert.Equal(new float[] { 0, 0, 1, 1, 0, 1 }, new float[] { second.fUV1.x, second.fUV1.y, second.fUV2.x, second.fUV2.y, second.fUV3.x, second.fUV3.y });

		PtMaterial material = new PtMaterial();
		Vertex3f grey = new Vertex3f(0.5f, 0.5f, 0.5f);
		material.setMaterial(grey, grey, grey, grey, 0.7f, 0, 1);
		Assert.Equal(0.7f, material.ShineStrenght);
	}

	[Fact]
	public void RoundToRangeRoundsNegativesToTheNearestStep()
	{
		// Floor gives -2 for -1.2 and truncation gives -1 for -1.7, so together these demand
		// rounding to the nearest step.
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
			// Index i is read as three base-9 digits, one per byte; digit 8 gives 256, clamped to
			// 255.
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
		// The three channels average 120; one step either side allows for rounding.
		Assert.InRange(grey.GetPixel(0, 0).R, 119, 121);
	}
}
