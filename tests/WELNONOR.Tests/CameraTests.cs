/*
 * Drives the main window's key, mouse and menu handlers through reflection and checks what they do
 * to the camera as read back from PtCamera. Step samples the camera's x, y, z, pitch and yaw
 * around one input and returns the change. AssertOnlyMoved then requires one value to move with a
 * given sign and all the others to stay exactly still. Each test starts from a fresh window
 * through Gui.Run, so follow mode is off and no settings are stored.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Calriren;
using WELNONOR;
using Xunit;

public class CameraTests
{
	/// <summary>
	/// The order x, y, z, pitch, yaw fixes the indices 0 to 4 that the key table and
	/// AssertOnlyMoved use.
	/// </summary>
	static float[] State()
	{
		return new float[] { PtCamera.getPosX(), PtCamera.getPosY(), PtCamera.getPosZ(), PtCamera.getPitch(), PtCamera.getYaw() };
	}

	/// <summary>
	/// Gives the input, lets PtCamera.update step the camera by about 20 ms and returns what
	/// changed.
	/// </summary>
	static float[] Step(FormMaster form, string handler, EventArgs input)
	{
		// Updating before the first sample puts any motion still pending into before, so the
		// difference covers only the interval after the input.
		PtCamera.update();
		float[] before = State();
		Gui.Call(form, handler, input);
		Thread.Sleep(20);
		PtCamera.update();
		float[] after = State();
		for (int i = 0; i < after.Length; i++)
			after[i] -= before[i];
		return after;
	}

	/// <summary>
	/// An index of -1 matches no value, so passing -1 with sign 0 asserts that nothing moved at
	/// all. Math.Sign makes a change of 0 fail wherever +1 or -1 is expected.
	/// </summary>
	static void AssertOnlyMoved(float[] change, int index, int sign, string what)
	{
		for (int i = 0; i < change.Length; i++)
		{
			if (i == index)
				Assert.True(Math.Sign(change[i]) == sign, what + " moves camera value " + i + " by " + change[i]);
			else
				Assert.True(change[i] == 0, what + " also moves camera value " + i);
		}
	}

	[Fact]
	public void EachKeyMovesTheCameraWhileHeldOnly()
	{
		// key, camera value it moves (x, y, z, pitch, yaw) and the direction
		object[,] keys = {
			{ Keys.Left, 0, -1 }, { Keys.Right, 0, 1 }, { Keys.OemPeriod, 0, -1 }, { Keys.OemMinus, 0, 1 },
			{ Keys.Up, 1, 1 }, { Keys.Down, 1, -1 },
			{ Keys.Add, 2, -1 }, { Keys.Subtract, 2, 1 }, { Keys.X, 2, -1 }, { Keys.Y, 2, 1 },
			{ Keys.PageUp, 3, -1 }, { Keys.PageDown, 3, 1 }, { Keys.W, 3, -1 }, { Keys.S, 3, 1 }, { Keys.NumPad8, 3, -1 }, { Keys.NumPad2, 3, 1 },
			{ Keys.A, 4, -1 }, { Keys.D, 4, 1 }, { Keys.NumPad4, 4, -1 }, { Keys.NumPad6, 4, 1 } };
		Gui.Run(form =>
		{
			for (int k = 0; k < keys.GetLength(0); k++)
			{
				Keys key = (Keys)keys[k, 0];
				AssertOnlyMoved(Step(form, "OnKeyDown", new KeyEventArgs(key)), (int)keys[k, 1], (int)keys[k, 2], key.ToString());
				// The step after the key is released must show no motion, which proves a key moves
				// the camera only while it is held.
				AssertOnlyMoved(Step(form, "OnKeyUp", new KeyEventArgs(key)), -1, 0, key + " released");
			}
		});
	}

	[Fact]
	public void WheelZoomsAndRightDragRotates()
	{
		Gui.Run(form =>
		{
			// A positive wheel delta of 120 must lower z and leave everything else alone.
			AssertOnlyMoved(Step(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120)), 2, -1, "wheel");
			Thread.Sleep(200);

			Step(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 100, 100, 0));
			// With the right button held, moving 50 right and 20 down must lower both yaw (index
			// 4) and pitch (index 3). Only the signs are checked, not the amounts.
			float[] change = Step(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Right, 0, 150, 120, 0));
			Assert.True(change[4] < 0);
			Assert.True(change[3] < 0);
			Step(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 150, 120, 0));
			// Once the right button is up, moving the mouse with no button must leave the camera
			// untouched.
			AssertOnlyMoved(Step(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 200, 200, 0)), -1, 0, "released drag");
		});
	}

	[Fact]
	public void PresetsPlaceTheCameraAndF4TogglesFollowing()
	{
		Gui.Run(form =>
		{
			// The receiver preset and F2 put the camera's x at the configured receiver and emitter
			// x.
			Gui.Menu(form, "Camera", "Receiver Pos").PerformClick();
			Assert.Equal(Config.receiverPosX, PtCamera.getPosX());
			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F2));
			Assert.Equal(Config.emitterPosX, PtCamera.getPosX());

			// F4 turns following on and the menu item turns it off again. F4 then turns it on once
			// more, so the F1 check below can show that F1 also ends following.
			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F4));
			Assert.True(RenderEngine.CamFollowParticle);
			Gui.Menu(form, "Camera", "Follow Particles").PerformClick();
			Assert.False(RenderEngine.CamFollowParticle);
			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F4));

			Gui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F1));
			Assert.False(RenderEngine.CamFollowParticle);
			// F1 restores this fixed view, in State's order x, y, z, pitch, yaw.
			Assert.Equal(new float[] { 0, -66, 1074, -24, -36 }, State());
		});
	}
}
