/*
 * Starts the WinForms application with one OpenGL-enabled main form and renders continuously
 * whenever the message queue is empty. createGLWindow builds the form and binds a device context
 * and rendering context to it, switching the display mode for full screen, and killGLWindow undoes
 * those steps in reverse. Both share the static handles and form, and any setup failure calls
 * killGLWindow before returning false.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Tao.Platform.Windows;
using System.Threading;
using Tao.OpenGl;
using System.Runtime.InteropServices;

namespace WELNONOR
{
    static class Program
    {
        static int fScreenWidth = 800;
        static int fScreenHeight = 600;

        static bool fullScreen = false;
        static IntPtr hDC;
        static IntPtr hRC;
        static FormMaster form = null;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Registered before the form runs, so rendering starts as soon as the message loop
            // first goes idle.
            Application.Idle += new EventHandler(OnApplicationIdle);

            bool isRunning = true;
            // The body runs once: after Application.Run returns the flag is cleared and the GL
            // window is torn down.
            while (isRunning)
            {
                if (createGLWindow(Config.appCaption, fScreenWidth, fScreenHeight, 32, false, false) == false)
                {
                    return;
                }
                Application.Run(form);
                isRunning = false;
                killGLWindow();
            }
        }

        static void OnApplicationIdle(object sender, EventArgs e)
        {
            // Renders frames back to back until a message is waiting, then returns so WinForms can
            // process it; Idle is raised again once the queue empties.
            while (AppStillIdle)
            {
                if (form != null)
                {
                    if ((form.WindowState != FormWindowState.Minimized) && (form.glActive))
                    {
                        form.render();
                    }
                    else
                    {
                        // Minimised or inactive, it sleeps 50 ms between checks so the loop does
                        // not keep a core busy.
                        Thread.Sleep(50);
                    }
                }
            }
        }

        static bool AppStillIdle
        {
            get
            {
                NativeMethods.Message msg;
                // Window handle zero and filter range 0 to 0 match any message for this thread,
                // and flags 0 peeks without removing it, so the message loop still receives the
                // message.
                return !NativeMethods.PeekMessage(out msg, IntPtr.Zero, 0, 0, 0);
            }
        }

        static bool createGLWindow(String title, int width, int height, int bits, Boolean fullscreenflag, Boolean topMost)
        {
            fullScreen = fullscreenflag;
            form = null;
            GC.Collect();
            Kernel.SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);   //.NET: try to get rid of memory leaks (it looks like it works)

            // Switches the display to the requested resolution and depth; if the driver refuses,
            // the user can fall back to a window or end setup.
            if (fullScreen)
            {
                Gdi.DEVMODE dmScreenSettings = new Gdi.DEVMODE();
                dmScreenSettings.dmSize = (short)Marshal.SizeOf(dmScreenSettings);
                dmScreenSettings.dmPelsWidth = width;
                dmScreenSettings.dmPelsHeight = height;
                dmScreenSettings.dmBitsPerPel = bits;
                dmScreenSettings.dmFields = Gdi.DM_BITSPERPEL | Gdi.DM_PELSWIDTH | Gdi.DM_PELSHEIGHT;

                if (User.ChangeDisplaySettings(ref dmScreenSettings, User.CDS_FULLSCREEN) != User.DISP_CHANGE_SUCCESSFUL)
                {
                    if (MessageBox.Show("The Requested Fullscreen Mode Is Not Supported By\nYour Video Card.  Use Windowed Mode Instead?",
                        "NeHe GL", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        fullScreen = false;
                    }
                    else
                    {
                        MessageBox.Show("Program Will Now Close.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            form = new FormMaster();
            if (fullScreen)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                Cursor.Hide();
            }
            else
            {
                form.FormBorderStyle = FormBorderStyle.Sizable;
                Cursor.Show();
            }
            form.Width = width;
            form.Height = height;
            form.Text = title;

            // Requests a double-buffered RGBA format with the given colour depth, a 16-bit depth
            // buffer and no stencil, accumulation or auxiliary buffers.
            Gdi.PIXELFORMATDESCRIPTOR pfd = new Gdi.PIXELFORMATDESCRIPTOR();
            pfd.nSize = (short)Marshal.SizeOf(pfd);
            pfd.nVersion = 1;
            pfd.dwFlags = Gdi.PFD_DRAW_TO_WINDOW | Gdi.PFD_SUPPORT_OPENGL | Gdi.PFD_DOUBLEBUFFER;
            pfd.iPixelType = Gdi.PFD_TYPE_RGBA;
            pfd.cColorBits = (byte)bits;
            pfd.cRedBits = 0;
            pfd.cRedShift = 0;
            pfd.cGreenBits = 0;
            pfd.cGreenShift = 0;
            pfd.cBlueBits = 0;
            pfd.cBlueShift = 0;
            pfd.cAlphaBits = 0;
            pfd.cAlphaShift = 0;
            pfd.cAccumBits = 0;
            pfd.cAccumRedBits = 0;
            pfd.cAccumGreenBits = 0;
            pfd.cAccumBlueBits = 0;
            pfd.cAccumAlphaBits = 0;
            pfd.cDepthBits = 16;
            pfd.cStencilBits = 0;
            pfd.cAuxBuffers = 0;
            pfd.iLayerType = Gdi.PFD_MAIN_PLANE;
            pfd.bReserved = 0;
            pfd.dwLayerMask = 0;
            pfd.dwVisibleMask = 0;
            pfd.dwDamageMask = 0;

            // Each step depends on the previous one: pixel format on the DC, context on the
            // format, and making current on both.
            hDC = User.GetDC(form.Handle);
            if (hDC == IntPtr.Zero)
            {
                killGLWindow();
                MessageBox.Show("Can't Create A GL Device Context.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            int pixelFormat = Gdi.ChoosePixelFormat(hDC, ref pfd);
            if (pixelFormat == 0)
            {
                killGLWindow();
                MessageBox.Show("Can't Find A Suitable PixelFormat.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!Gdi.SetPixelFormat(hDC, pixelFormat, ref pfd))
            {
                killGLWindow();
                MessageBox.Show("Can't Set The PixelFormat.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            hRC = Wgl.wglCreateContext(hDC);
            if (hRC == IntPtr.Zero)
            {
                killGLWindow();
                MessageBox.Show("Can't Create A GL Rendering Context.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!Wgl.wglMakeCurrent(hDC, hRC))
            {
                killGLWindow();
                MessageBox.Show("Can't Activate The GL Rendering Context.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            form.Show();
            form.TopMost = topMost;
            form.Focus();
            form.HDC = hDC;

            if (fullScreen)
            {
                Cursor.Hide();
            }
            // Changing the width and restoring it raises the form's size-change events now that
            // the context is current.
            form.Width += 1;
            form.Width -= 1;

            // initGL runs with the context current; if it fails, everything created so far is
            // released.
            if (form.initGL() == false)
            {
                killGLWindow();
                MessageBox.Show("Initialization Failed.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        static void killGLWindow()
        {
            // Passing no mode restores the display settings stored in the registry, undoing the
            // full-screen change.
            if (fullScreen)
            {
                User.ChangeDisplaySettings(IntPtr.Zero, 0);
                Cursor.Show();
            }

            // The context is unbound before it is deleted; failures are reported but cleanup
            // carries on.
            if (hRC != IntPtr.Zero)
            {
                if (!Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero))
                {
                    MessageBox.Show("Release Of DC And RC Failed.", "SHUTDOWN ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (!Wgl.wglDeleteContext(hRC))
                {
                    MessageBox.Show("Release Rendering Context Failed.", "SHUTDOWN ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                hRC = IntPtr.Zero;
            }

            if ((hDC != IntPtr.Zero))
            {
                if (form != null)
                {
                    // The DC is released only while the form still has a live handle; otherwise
                    // just the stored handle is cleared.
                    if ((!form.IsDisposed) && (form.Handle != IntPtr.Zero))
                    {
                        if (!User.ReleaseDC(form.Handle, hDC))
                        {
                            MessageBox.Show("Release Device Context Failed.", "SHUTDOWN ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                hDC = IntPtr.Zero;
            }
            if (form != null)
            {
                form.Hide();
                form.Close();
                form = null;
            }
        }
    }

    class NativeMethods
    {
        /// <summary>
        /// Sequential layout so the fields line up with the native message structure that
        /// PeekMessage fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Message
        {
            public IntPtr hWnd;
            public uint msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public System.Drawing.Point p;
        }

        /// <summary>
        /// The attribute skips the per-call security stack walk, which this check pays on every
        /// idle-loop iteration.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool PeekMessage(out Message msg, IntPtr hWnd,
          uint messageFilterMin, uint messageFilterMax, uint flags);
    }
}
