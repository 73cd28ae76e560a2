/*
 * Starts the whole main window through Gui and checks what a user would see and keep. It covers
 * the window layout, rendered frames, every view toggle, pause state kept in step across its
 * controls, the profiler and About windows, and placement and settings surviving a restart. Tests
 * that need the real message loop use Gui.RunThenExit, which runs until File > Exit is clicked
 * from another thread. The others call handlers directly inside Gui.Run. Private controls of the
 * child forms are reached by field name through Gui.Field.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Calriren;
using WELNONOR;
using Xunit;

public class MainWindowTests
{
	[Fact]
	public void StartShowsViewAndSettingsAndRendersUntilExit()
	{
		FormMaster form = Gui.Start();
		Assert.True(form.Visible);
		Assert.True(form.formSettings.Visible);
		// The settings window must start beside the main window, not over it.
		Assert.False(form.Bounds.IntersectsWith(form.formSettings.Bounds));
		// At least one colour byte above 200 shows that the first frame is not blank.
		Assert.Contains(Gui.Frame(form), b => b > 200);
		double before = PtTimer.RunningTime;
		Gui.RunThenExit(form, 500);
		// Over a 500 ms run the running time must advance by 0.4 to 5 s, which shows the idle
		// handler drives the timer. Exit must then dispose the form.
		Assert.InRange(PtTimer.RunningTime - before, 0.4, 5.0);
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void EveryViewToggleChangesTheFrame()
	{
		Gui.Run(form =>
		{
			// Emitting and rendering ten frames first puts particles on screen, so toggles that
			// concern them also change the picture.
			ParticleEngine.forceEmitt();
			for (int i = 0; i < 10; i++)
			{
				Gui.Frame(form);
				Thread.Sleep(20);
			}
			// Pausing keeps the particles still, so the two frames compared below differ only by
			// the toggle.
			Gui.Menu(form, "Simulation", "Pause").PerformClick();
			Gui.Menu(form, "View", "Show HUD").PerformClick();
			// Walks the items of the third top-level menu. Separators are not ToolStripMenuItem
			// and are skipped.
			foreach (ToolStripItem item in ((ToolStripMenuItem)form.MainMenuStrip.Items[2]).DropDownItems)
			{
				ToolStripMenuItem toggle = item as ToolStripMenuItem;
				if (toggle == null)
					continue;
				// The camera moves to the receiver first so that hiding the receiver visibly
				// changes the frame.
				if (toggle.Text == "Show Receiver")
					Gui.Menu(form, "Camera", "Receiver Pos").PerformClick();
				bool was = toggle.Checked;
				byte[] before = Gui.Frame(form);
				toggle.PerformClick();
				Assert.NotEqual(was, toggle.Checked);
				Assert.False(before.SequenceEqual(Gui.Frame(form)), toggle.Text);
				// The second click restores the toggle, so each item is tested from the start-up
				// view.
				toggle.PerformClick();
			}
		});
	}

	[Fact]
	public void PauseStaysInStepAcrossMenuSpaceAndSettingsButtons()
	{
		Gui.Run(form =>
		{
			ToolStripMenuItem pause = Gui.Menu(form, "Simulation", "Pause");
			Button pauseButton = Gui.Field<Button>(form.formSettings, "buttonPause");
			Button runButton = Gui.Field<Button>(form.formSettings, "buttonRun");

			pause.PerformClick();
			Assert.True(Config.paused);
			// The menu item's text names the next action, so it reads Run while paused. The
			// settings buttons' enabled states must mirror it.
			Assert.Equal("Run", pause.Text);
			Assert.False(pauseButton.Enabled);
			Assert.True(runButton.Enabled);

			// Space toggles the pause just as the menu does, and every control must follow.
			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.Space));
			Assert.False(Config.paused);
			Assert.Equal("Pause", pause.Text);
			Assert.True(pauseButton.Enabled);

			pauseButton.PerformClick();
			Assert.True(Config.paused);
			Assert.Equal("Run", pause.Text);
			runButton.PerformClick();
			Assert.False(Config.paused);
			Assert.Equal("Pause", pause.Text);

			ToolStripMenuItem mesh = Gui.Menu(form, "Simulation", "Use Mesh Acceleration");
			bool useMeshOpt = Config.useMeshOpt;
			mesh.PerformClick();
			Assert.NotEqual(useMeshOpt, Config.useMeshOpt);
			// The mesh acceleration item's check mark must match Config.useMeshOpt after the
			// click.
			Assert.Equal(Config.useMeshOpt, mesh.Checked);
		});
	}

	[Fact]
	public void ProfilerShowsSceneTimingsAndHidesOnClose()
	{
		Gui.Run(form =>
		{
			ToolStripMenuItem profiler = Gui.Menu(form, "Window", "Profiler");
			profiler.PerformClick();
			Assert.True(form.formProfiler.Visible);
			ListBox list = Gui.Field<ListBox>(form.formProfiler, "listBoxProfiler");
			Gui.Field<Button>(form.formProfiler, "buttonRefresh").PerformClick();
			// Refresh fills the list with timing lines, and one of them must time the scene step
			// named here. Clear must empty the list.
			Assert.Contains(list.Items.Cast<string>(), line => line.StartsWith("Scene [assignDataFromASE]: "));
			Gui.Field<Button>(form.formProfiler, "buttonClear").PerformClick();
			Assert.Empty(list.Items);

			// Closing the profiler hides it instead of disposing it. It also unchecks the menu
			// item and clears the stored window state.
			form.formProfiler.Close();
			Assert.False(form.formProfiler.Visible);
			Assert.False(form.formProfiler.IsDisposed);
			Assert.False(profiler.Checked);
			Assert.False(Config.windowProfiler.Visible);
		});
	}

	[Fact]
	public void AboutShowsCaptionAndVersion()
	{
		Gui.Run(form =>
		{
			string text = null;
			// About is modal, so PerformClick blocks. This thread waits, finds the About form,
			// gathers its controls' texts on the UI thread and closes it, which lets PerformClick
			// return before text is read.
			new Thread(delegate()
			{
				Thread.Sleep(500);
				Form about = Application.OpenForms.Cast<Form>().First(f => f is FormInfo);
				about.BeginInvoke(new MethodInvoker(delegate
				{
					text = string.Join(" ", about.Controls.Cast<Control>().Select(c => c.Text));
					about.Close();
				}));
			}).Start();
			Gui.Menu(form, "Info", "About").PerformClick();
			Assert.Contains("POFS", text);
			Assert.Contains("038", text);
		});
	}

	[Fact]
	public void ClosingSavesPlacementAndSettingsThatTheNextStartRestores()
	{
		// Start clears the stored settings, so every value asserted after the restart must come
		// from what Exit saved.
		FormMaster form = Gui.Start();
		form.Left = 40;
		form.Top = 30;
		form.formSettings.Left = 700;
		Gui.Menu(form, "View", "Show Ground Grid").PerformClick();
		bool grid = Config.showGroundGrid;
		Gui.RunThenExit(form, 100);

		// Flipping the grid flag in memory means that only reading the saved value back can
		// restore it.
		Config.showGroundGrid = !grid;
		form = Gui.Restart();
		try
		{
			Assert.Equal(40, form.Left);
			Assert.Equal(30, form.Top);
			Assert.Equal(700, form.formSettings.Left);
			Assert.Equal(grid, Config.showGroundGrid);
			Assert.Equal(grid, Gui.Menu(form, "View", "Show Ground Grid").Checked);
		}
		finally
		{
			Gui.Stop();
		}
	}
}
