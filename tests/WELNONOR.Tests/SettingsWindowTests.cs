/*
 * Fills the settings window's boxes by control name and clicks its Apply buttons. It then checks
 * that Config, ParticleEngine, the emitter pattern and its LUT, and the Scene take the new values.
 * Box finds a control anywhere inside the settings form and requires exactly one match. Click
 * reaches the form's private buttons through Gui.Field. Temp gives each file a unique name in the
 * temp folder, and the tests delete those files in finally. Besides the Apply buttons, the tests
 * cover patterns loaded from images, the pulse measurement graphs, screenshots and preset files.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Calriren;
using WELNONOR;
using Xunit;

public class SettingsWindowTests
{
	static Control Box(FormMaster form, string name)
	{
		// Single throws when no control, or more than one, carries the name.
		return form.formSettings.Controls.Find(name, true).Single();
	}

	static void Set(FormMaster form, string name, string text)
	{
		Box(form, name).Text = text;
	}

	static void Click(FormMaster form, string button)
	{
		Gui.Field<Button>(form.formSettings, button).PerformClick();
	}

	static string Temp(string name)
	{
		// The GUID keeps files from separate runs from clashing.
		return Path.Combine(Path.GetTempPath(), "welnonor-" + Guid.NewGuid().ToString("N") + "-" + name);
	}

	[Fact]
	public void EmitterApplyReplacesTheRunningEmitterAndEmitStartsParticles()
	{
		Gui.Run(form =>
		{
			// On a first start the maximum particle count shows 500.
			Assert.Equal("500", Box(form, "emitterMaxParticles").Text);
			Set(form, "emitterParticleSpeed", "400");
			Set(form, "emitterMaxParticles", "123");
			Set(form, "emitterPosX", "20.5");
			((CheckBox)Box(form, "emitterAutoEmitt")).Checked = false;
			// Applying replaces the running emitter and sizes the particle array to the new
			// maximum.
			Click(form, "buttonApplyEmitter");

			Assert.Equal(400f, Config.emitterParticleSpeed);
			Assert.Equal(20.5f, Config.emitterPosX);
			Assert.False(Config.emitterAutoEmitt);
			Emitter emitter = null;
			ParticleEngine.getEmitter(ref emitter);
			Assert.Equal(400f, emitter.ParticleSpeed);
			Assert.Equal(20.5f, emitter.Position.x);
			Assert.Equal(123, ParticleEngine.MaxParticles);
			Assert.NotNull(ParticleEngine.getParticle(122));
			// With 123 particles, index 122 is the last one and 123 is out of range.
			Assert.Throws<IndexOutOfRangeException>(() => ParticleEngine.getParticle(123));
			Assert.Equal(20.5f, ParticleEngine.emitterPatternLUT[0, 0].Position.x);

			// With auto emit off, no particle exists until Emit is clicked.
			Assert.Equal(0, ParticleEngine.CurrentParticles);
			Click(form, "buttonEmit");
			ParticleEngine.update();
			Assert.InRange(ParticleEngine.CurrentParticles, 1, 123);
			// Every used particle moves at the emitter speed divided by the index 1.49 stored in
			// the LUT, 400 / 1.49 = about 268.5.
			Assert.All(Enumerable.Range(0, 123).Select(ParticleEngine.getParticle).Where(p => p.IsUsed), p => Assert.Equal(400 / 1.49f, p.getCurrentSpeed()));

			// Text that is not a whole number leaves the stored maximum at 123.
			Set(form, "emitterMaxParticles", "many");
			Click(form, "buttonApplyEmitter");
			Assert.Equal(123, Config.emitterMaxParticles);
		});
	}

	[Fact]
	public void PatternApplyBuildsTheExpOrCosPatternAndItsLUT()
	{
		Gui.Run(form =>
		{
			Set(form, "emitterSamplesX", "2");
			Set(form, "emitterPosX", "10");
			Click(form, "buttonApplyEmitter");
			Set(form, "emitterPatternWidth", "5");
			Set(form, "emitterPatternHeight", "3");
			Set(form, "emitterAngleX", "20");
			Set(form, "emitterExp", "2");
			Click(form, "buttonApplyPattern");

			byte[] expected;
			// Builds a reference pattern from the same inputs, three bytes per cell in row order.
			ParticleEngine.buildEmitterPattern_Exp(out expected, 5, 3, new Vertex3f(1, 0, 0), 2, 20, 10);
			EmitterPatternLUT[,] lut = ParticleEngine.emitterPatternLUT;
			// The LUT is samplesX times the pattern width wide, 2 * 5 = 10, and 3 high. Column x
			// reads pattern column x % 5, so column 7 of row 1 reads byte 3 * (1 * 5 + 2).
			Assert.Equal(10, lut.GetLength(0));
			Assert.Equal(3, lut.GetLength(1));
			for (int x = 0; x < 10; x++)
				for (int y = 0; y < 3; y++)
					Assert.Equal(expected[3 * (y * 5 + x % 5)] / 255f, lut[x, y].intensity, 5);
			// The centre cell (2, 1) has full intensity, and intensity rises towards it.
			Assert.Equal(255, expected[3 * (1 * 5 + 2)]);
			Assert.True(expected[3 * (1 * 5 + 0)] < expected[3 * (1 * 5 + 1)]);

			// The two samples sit at the plane's edges, the cells' rays fan out over angle X.
			Assert.Equal(new float[] { 10, -10 }, new float[] { lut[0, 1].Position.z, lut[5, 1].Position.z });
			// The centre column's ray keeps the emitter's direction. Column 0 lies two columns
			// out, and its ray makes 8 degrees with it: 4 degrees per column across the 20 degree
			// spread.
			Assert.Equal(new Vertex3f(1, 0, 0).x, lut[2, 1].Direction.x, 5);
			Assert.Equal(Math.Sin(-8 * Math.PI / 180), -lut[0, 1].Direction.z, 4);
			Assert.Equal(1.49f, lut[0, 0].n);

			((CheckBox)Box(form, "halfSample")).Checked = true;
			((CheckBox)Box(form, "useEmitterPatternCalcCos")).Checked = true;
			Set(form, "emitterCosIntensity", "0.5");
			// With halfSample and the cos formula at intensity 0.5, the centre byte becomes 128,
			// the corner 0, and the sample offsets halve from 10 to 5.
			Click(form, "buttonApplyPattern");
			ParticleEngine.buildEmitterPattern_Cos(out expected, 5, 3, new Vertex3f(1, 0, 0), 1, 0.5f, 20, 10, 90, 90);
			lut = ParticleEngine.emitterPatternLUT;
			Assert.Equal(128, expected[3 * (1 * 5 + 2)]);
			Assert.Equal(0, expected[0]);
			// LUT column 6 reads pattern column 6 % 5 = 1.
			Assert.Equal(expected[3 * (1 * 5 + 1)] / 255f, lut[6, 1].intensity, 5);
			Assert.Equal(new float[] { 5, -5 }, new float[] { lut[0, 1].Position.z, lut[5, 1].Position.z });

			// An even width has its centre column right of the middle.
			Set(form, "emitterPatternWidth", "4");
			Click(form, "buttonApplyPattern");
			ParticleEngine.buildEmitterPattern_Cos(out expected, 4, 3, new Vertex3f(1, 0, 0), 1, 0.5f, 20, 10, 90, 90);
			// For width 4 the centre is column 2, and the LUT is 2 * 4 = 8 wide.
			Assert.Equal(128, expected[3 * (1 * 4 + 2)]);
			Assert.Equal(8, ParticleEngine.emitterPatternLUT.GetLength(0));
		});
	}

	[Fact]
	public void PatternFromAnImageTakesItsRedChannel()
	{
		string file = Temp("pattern.bmp");
		try
		{
			Gui.Run(form =>
			{
				using (Bitmap image = new Bitmap(3, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
				{
					// Only the red channel counts: 51 gives 51 / 255 = 0.2, and the third pixel
					// gives 0 although its green and blue are full.
					image.SetPixel(0, 0, Color.FromArgb(51, 0, 0));
					image.SetPixel(1, 0, Color.FromArgb(255, 0, 0));
					image.SetPixel(2, 0, Color.FromArgb(0, 255, 255));
					image.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
				}
				Assert.True((bool)Gui.Call(form.formSettings, "loadPattern", file));
				Assert.Equal(file, Config.lastPatternFile);
				EmitterPatternLUT[,] lut = ParticleEngine.emitterPatternLUT;
				Assert.Equal(new float[] { 0.2f, 1, 0 }, new float[] { lut[0, 0].intensity, lut[1, 0].intensity, lut[2, 0].intensity });

				// A file that cannot be read returns false and keeps both the last pattern file
				// and the current 3-wide pattern.
				Assert.False((bool)Gui.Call(form.formSettings, "loadPattern", file + ".missing"));
				Assert.Equal(file, Config.lastPatternFile);
				Assert.Equal(3, ParticleEngine.emitterPattern.Width);
			});
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void ReceiverAndFibreApply()
	{
		Gui.Run(form =>
		{
			Set(form, "receiverPosX", "1234");
			Set(form, "receiverSize", "50");
			// Applying the receiver rebuilds both of its triangles at the new x, turns the
			// receiver on and checks its menu item.
			Click(form, "buttonApplyReceiver");
			Assert.Equal(1234f, Config.receiverPosX);
			Assert.True(Config.showReceiver);
			Assert.True(Gui.Menu(form, "View", "Show Receiver").Checked);
			Assert.All(Scene.receiver.meshs[0].triangles, t => Assert.Equal(1234f, t.fV2.x));
			Assert.Equal(50f, Scene.receiver.meshs[0].triangles[0].fV2.y);

			Set(form, "fibreLength", "3000");
			Set(form, "defNAir", "1.2");
			// The refractive index applies at once, but the fibre mesh stays 5000 long until the
			// scene is reloaded from the menu.
			Click(form, "buttonApplyFibre");
			Assert.Equal(1.2f, Config.defNAir);
			Assert.Equal(5000f, Scene.model.meshs[0].BB.fMaxVertex.x);
			Gui.Menu(form, "Scene", "fibre.ase").PerformClick();
			Assert.Equal(3000f, Scene.model.meshs[0].BB.fMaxVertex.x);
			Assert.Equal(3000f, Scene.model.meshs[1].triangles.Max(t => t.fV2.x));
		});
	}

	[Fact]
	public void PulseMeasurementDrawsBothGraphs()
	{
		Gui.Run(form =>
		{
			Set(form, "emitterParticleSpeed", "3000");
			((CheckBox)Box(form, "emitterAutoEmitt")).Checked = false;
			Click(form, "buttonApplyEmitter");
			Set(form, "receiverPosX", "600");
			Click(form, "buttonApplyReceiver");
			// Up to 100 frames let the particles from start-up die out, so the pulse starts with
			// an empty fibre.
			for (int i = 0; i < 100 && ParticleEngine.CurrentParticles > 0; i++)
				Gui.Frame(form);

			Click(form, "buttonPulse");
			Assert.True(form.formImg.Visible);
			Label emitterLabel = form.formImg.getLabelEmitter();
			Label receiverLabel = form.formImg.getLabelReceiver();
			// Renders up to 300 frames, until the receiver's label ends in " ms".
			for (int i = 0; i < 300 && !receiverLabel.Text.EndsWith(" ms"); i++)
			{
				Gui.Frame(form);
				Thread.Sleep(10);
			}
			Assert.Matches("^TimeDiff: [0-9]+ ms$", emitterLabel.Text);
			Assert.Matches("^TimeDiff: [0-9]+ ms$", receiverLabel.Text);
			foreach (PictureBox box in new PictureBox[] { form.formImg.getPictureBoxEmitter(), form.formImg.getPictureBoxReceiver() })
			{
				Bitmap graph = (Bitmap)box.Image;
				// Each graph must contain at least one pure red pixel.
				Assert.Contains(Enumerable.Range(0, graph.Width * graph.Height), i => graph.GetPixel(i % graph.Width, i / graph.Width).ToArgb() == Color.Red.ToArgb());
			}
		});
	}

	[Fact]
	public void ScreenshotSavesTheView()
	{
		string file = Temp("shot.png");
		try
		{
			Gui.Run(form =>
			{
				// A frame is rendered first so the saved view has content. Its corner must differ
				// from its centre.
				Gui.Frame(form);
				RenderEngine.saveViewPortToFile(file);
				using (Bitmap shot = new Bitmap(file))
				{
					Assert.Equal(RenderEngine.fScreenWidth, shot.Width);
					Assert.NotEqual(shot.GetPixel(10, 10), shot.GetPixel(shot.Width / 2, shot.Height / 2));
				}
			});
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void PresetsRoundTripEveryValueAndRefuseABadOne()
	{
		string file = Temp("preset.txt");
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		try
		{
			Gui.Run(form =>
			{
				// Under de-DE the decimal separator is a comma, yet the preset file must still use
				// a point.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				Control[] boxes = form.formSettings.Controls.OfType<GroupBox>().SelectMany(g => g.Controls.OfType<Control>()).Where(c => c is TextBox || c is CheckBox).ToArray();
				// The settings window's group boxes hold 35 text boxes and check boxes.
				Assert.Equal(35, boxes.Length);
				string[] whole = { "emitterMaxParticles", "emitterSamplesX", "emitterSamplesY", "emitterPatternWidth", "emitterPatternHeight" };
				foreach (Control box in boxes)
				{
					if (box is CheckBox)
						((CheckBox)box).Checked = !((CheckBox)box).Checked;
					else
						box.Text = whole.Contains(box.Name)
							? (int.Parse(box.Text) + 2).ToString()
							: (float.Parse(box.Text, CultureInfo.InvariantCulture) + 1.25f).ToString(CultureInfo.InvariantCulture);
				}
				// Every check box is flipped and every box raised by 2, or by 1.25 for decimals,
				// before the values are saved.
				string[] saved = boxes.Select(b => b is CheckBox ? ((CheckBox)b).Checked.ToString() : b.Text).ToArray();
				Assert.True(form.formSettings.savePresetToFile(file));
				// The preset holds one name=value line per box.
				Assert.Contains("emitterPosX=11.25", File.ReadAllLines(file));

				foreach (Control box in boxes)
				{
					if (box is CheckBox)
						((CheckBox)box).Checked = !((CheckBox)box).Checked;
					else
						box.Text = "1";
				}
				// Loading after every box is scrambled must restore every box and also apply the
				// values. The maximum particle count becomes 500 + 2 = 502.
				Assert.True(form.formSettings.loadPresetfromFile(file));
				Assert.Equal(saved, boxes.Select(b => b is CheckBox ? ((CheckBox)b).Checked.ToString() : b.Text).ToArray());
				Assert.Equal(11.25f, Config.emitterPosX);
				Assert.Equal(9, Config.emitterPatternWidth);
				Assert.Equal(1001.25f, Config.receiverSize);
				Assert.Equal(5001.25f, Config.fibreLength);
				Assert.Equal(502, ParticleEngine.MaxParticles);

				// A value that cannot be parsed, an unknown name, a comma decimal and a missing
				// file each make the load fail. The earlier 11.25 stays in both the box and
				// Config.
				File.WriteAllLines(file, new string[] { "emitterPosX=30", "receiverSize=abc" });
				Assert.False(form.formSettings.loadPresetfromFile(file));
				File.WriteAllLines(file, new string[] { "emitterPosX=30", "noSuchValue=1" });
				Assert.False(form.formSettings.loadPresetfromFile(file));
				File.WriteAllLines(file, new string[] { "emitterPosX=30,5" });
				Assert.False(form.formSettings.loadPresetfromFile(file));
				Assert.False(form.formSettings.loadPresetfromFile(file + ".missing"));
				Assert.Equal("11.25", Box(form, "emitterPosX").Text);
				Assert.Equal(11.25f, Config.emitterPosX);

				Box(form, "emitterYaw").Text = "west";
				// A box that cannot be parsed makes saving fail.
				Assert.False(form.formSettings.savePresetToFile(file));
			});
		}
		finally
		{
			// Restores the thread's culture whether or not the test passed.
			Thread.CurrentThread.CurrentCulture = culture;
			File.Delete(file);
		}
	}
}
