/*
 * Tests Config's registry save and read, PtWindowSettings' placement clamping and PtTimer's frame
 * timing, without opening the main window. The constructor sets the caption and version so that
 * Config uses the key named in key, which RegistryFixture redirects into a temporary folder. Each
 * registry test saves first, then changes either the values in memory or the stored ones, and
 * reads back.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Calriren;
using WELNONOR;
using Xunit;

public class SettingsStoreTests
{
	/// <summary>
	/// The caption POFS and the version test set in the constructor are part of this path.
	/// </summary>
	const string key = "HKEY_CURRENT_USER\\Software\\zenrelia\\POFS\\test\\settings";

	public SettingsStoreTests()
	{
		Config.appCaption = "POFS";
		Config.appVersion = "test";
	}

	[Fact]
	public void ConfigReadsBackWhatItSaved()
	{
		Config.lastFile = "other.ase";
		Config.showHUD = false;
		Config.emitterPosX = -123.5f;
		Config.emitterMaxParticles = 77;
		Config.emitterPatternWidth = 9;
		Config.useMeshOpt = false;
		Config.regIniSave();

		// Every value is set to something other than what was saved, so only the read can restore
		// it.
		Config.lastFile = "";
		Config.showHUD = true;
		Config.emitterPosX = 0;
		Config.emitterMaxParticles = 1;
		Config.emitterPatternWidth = 1;
		Config.useMeshOpt = true;
		Config.regIniRead();

		Assert.Equal("other.ase", Config.lastFile);
		Assert.False(Config.showHUD);
		Assert.Equal(-123.5f, Config.emitterPosX);
		Assert.Equal(77, Config.emitterMaxParticles);
		Assert.Equal(9, Config.emitterPatternWidth);
		Assert.False(Config.useMeshOpt);
		// A successful read also clears firstStart.
		Assert.False(Config.firstStart);
	}

	[Fact]
	public void ConfigFallsBackOnAMissingValueForThatValueOnly()
	{
		Config.emitterPosY = 7;
		Config.regIniSave();
		// With one stored value deleted, only that value falls back to its default of -570.
		// emitterPosY still comes back as 7.
		Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\zenrelia\\POFS\\test\\settings", true).DeleteValue("emitterPosX");
		Config.regIniRead();
		Assert.Equal(-570f, Config.emitterPosX);
		Assert.Equal(7f, Config.emitterPosY);
	}

	[Fact]
	public void ConfigFallsBackToDefaultsOnAStoredValueOfTheWrongType()
	{
		Config.regIniSave();
		// A text where a number is stored sends every value back to its default, not just the bad
		// one. receiverPosX and the lifetime, both set to 1 in memory, come back as 4995 and 15.
		Microsoft.Win32.Registry.SetValue(key, "emitterMaxParticles", "many");
		Config.receiverPosX = 1;
		Config.emitterParticleLifeTime = 1;
		Config.regIniRead();
		Assert.Equal(4995f, Config.receiverPosX);
		Assert.Equal(15f, Config.emitterParticleLifeTime);
		Assert.Equal(500, Config.emitterMaxParticles);
	}

	[Fact]
	public void WindowPlacementIsClampedIntoTheScreen()
	{
		using (Form form = new Form())
		{
			form.StartPosition = FormStartPosition.Manual;
			Rectangle screen = Screen.GetBounds(form);
			Zenrelia.PtWindowSettings placement = new Zenrelia.PtWindowSettings("clampTest");
			// The window starts 50 left of the screen and 100 below its bottom. It must be moved
			// to x 0 and lifted to sit on the bottom edge. The fifth argument, false, leaves it
			// hidden.
			placement.setDefaults(-50, screen.Height + 100, 300, 200, false, false);
			placement.verifyAndSetToForm(form, true, true);
			Assert.Equal(new Rectangle(0, screen.Height - 200, 300, 200), form.Bounds);
			Assert.False(form.Visible);

			// A width 500 wider than the screen is cut to the screen width and x moved to 0. The
			// fifth argument, true, shows the form.
			placement.setDefaults(screen.Width, 10, screen.Width + 500, 100, true, false);
			placement.verifyAndSetToForm(form, true, true);
			Assert.Equal(new Rectangle(0, 10, screen.Width, 100), form.Bounds);
			Assert.True(form.Visible);
		}
	}

	[Fact]
	public void TimerFrameTimeIsTheTimeBetweenFrames()
	{
		PtTimer.initialize();
		Thread.Sleep(100);
		// The first calcTiming after initialize reports the roughly 100 ms slept, an immediate
		// second call a near-zero frame, and the running time adds both.
		PtTimer.calcTiming();
		Assert.InRange(PtTimer.FrameTime, 0.09, 0.5);
		PtTimer.calcTiming();
		Assert.InRange(PtTimer.FrameTime, 0.0, 0.05);
		Assert.InRange(PtTimer.RunningTime, 0.09, 0.55);

		// With no smoothing every frame gives its own rate.
		PtTimer.SmoothingTime = 0;
		for (int i = 0; i < 2; i++)
		{
			Thread.Sleep(50);
			PtTimer.calcTiming();
		}
		// With no smoothing, FPS is the reciprocal of the last frame time, so their product is 1.
		Assert.InRange(PtTimer.FPS * PtTimer.FrameTime, 0.99, 1.01);
	}
}
