using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tao.OpenGl;
using WELNONOR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: AssemblyFixture(typeof(RegistryFixture))]

/// <summary>
/// Keeps the tests' registry (Config, PtWindowSettings) apart from the user's: Mono keeps the
/// current user's registry in the folder KeyHandler.user_store names.
/// </summary>
public class RegistryFixture
{
	public RegistryFixture()
	{
		Type store = typeof(Microsoft.Win32.Registry).Assembly.GetType("Microsoft.Win32.KeyHandler");
		store.GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(Path.GetTempPath(), "welnonor-tests"));
	}
}

/// <summary>
/// Starts and stops the main window through Program's own createGLWindow and killGLWindow, and
/// reads back what the GL view shows.
/// </summary>
static class Gui
{
	static readonly Type program = typeof(FormMaster).Assembly.GetType("WELNONOR.Program");

	public static object Call(object target, string name, params object[] args)
	{
		Type type = target as Type ?? target.GetType();
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
		return type.GetMethod(name, flags).Invoke(target is Type ? null : target, args);
	}

	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>
	/// Starts as on a first run, with no settings stored.
	/// </summary>
	public static FormMaster Start()
	{
		Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\zenrelia", false);
		return Restart();
	}

	public static FormMaster Restart()
	{
		// Runtime state that a new process starts with.
		Config.paused = false;
		RenderEngine.CamFollowParticle = false;
		Assert.True((bool)Call(program, "createGLWindow", "POFS", 800, 600, 32, false, false));
		FormMaster form = (FormMaster)program.GetField("form", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// The posted Shown makes the child windows and loads the scene.
		Application.DoEvents();
		return form;
	}

	/// <summary>
	/// Runs test on a newly started main window, as on a first run, and releases the window.
	/// </summary>
	public static void Run(Action<FormMaster> test)
	{
		FormMaster form = Start();
		try
		{
			test(form);
		}
		finally
		{
			Stop();
		}
	}

	public static void Stop()
	{
		Call(program, "killGLWindow");
		Application.DoEvents();
	}

	/// <summary>
	/// Runs the message loop as Program.Main does, with its idle handler, until File > Exit is
	/// clicked from another thread after ms; Program then releases the window.
	/// </summary>
	public static void RunThenExit(FormMaster form, int ms)
	{
		EventHandler idle = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), program.GetMethod("OnApplicationIdle", BindingFlags.NonPublic | BindingFlags.Static));
		ToolStripMenuItem exit = Menu(form, "File", "Exit");
		new Thread(delegate() { Thread.Sleep(ms); form.BeginInvoke(new MethodInvoker(exit.PerformClick)); }).Start();
		Application.Idle += idle;
		Application.Run(form);
		Application.Idle -= idle;
		Stop();
	}

	/// <summary>
	/// Closes the next message box from another thread, as a click on OK would.
	/// </summary>
	public static void CloseMessageBox()
	{
		new Thread(delegate()
		{
			for (int i = 0; i < 50; i++)
			{
				Thread.Sleep(100);
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box != null)
				{
					box.BeginInvoke(new MethodInvoker(box.Close));
					return;
				}
			}
		}).Start();
	}

	public static byte[] Frame(FormMaster form)
	{
		form.render();
		byte[] pixels = new byte[800 * 600 * 3];
		Gl.glReadPixels(0, 0, 800, 600, Gl.GL_RGB, Gl.GL_UNSIGNED_BYTE, pixels);
		return pixels;
	}

	public static ToolStripMenuItem Menu(FormMaster form, string menu, string item)
	{
		foreach (ToolStripItem top in form.MainMenuStrip.Items)
		{
			if (top.Text == menu)
			{
				foreach (ToolStripItem sub in ((ToolStripMenuItem)top).DropDownItems)
				{
					if (sub.Text == item)
						return (ToolStripMenuItem)sub;
				}
			}
		}
		throw new ArgumentException(menu + " > " + item);
	}
}
