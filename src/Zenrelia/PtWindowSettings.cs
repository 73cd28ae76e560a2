/*
 * Stores a window's bounds, visibility and maximised state and persists them in the registry as
 * values named by the prefix plus a suffix, e.g. prefix "Tools" gives "Tools_Left". Defaults are
 * set first, readSettings overwrites them from stored values, verifyAndSetToForm fits them to the
 * screen and applies them, and getSettingsFromForm with saveSettings captures and writes them
 * back.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;

namespace Zenrelia
{
    public class PtWindowSettings
    {
        String fRegName;
        int fLeft;
        int fTop;
        int fWidth;
        int fHeight;
        bool fShow;
        bool fMaximized;

        #region PublicMethod

        public PtWindowSettings(String regName)
        {
            fRegName = regName;
        }

        public void setDefaults(int left, int top, int width, int height, bool show, bool maximized)
        {
            fLeft = left;
            fTop = top;
            fWidth = width;
            fHeight = height;
            fShow = show;
            fMaximized = maximized;
        }

        /// <summary>
        /// Uses a fixed 200 by 200 size and never maximised.
        /// </summary>
        public void setDefaults(int left, int top, bool show)
        {
            fLeft = left;
            fTop = top;
            fWidth = 200;
            fHeight = 200;
            fShow = show;
            fMaximized = false;
        }

        public void readSettings(String keyName)
        {
            // Registry.GetValue returns the passed default when a value is missing, but null when
            // the key itself is missing; the int cast then throws and the catch leaves any
            // remaining fields at their previous values.
            try
            {
                fLeft = (int)Registry.GetValue(keyName, fRegName + "_Left", fLeft);
                fTop = (int)Registry.GetValue(keyName, fRegName + "_Top", fTop);
                fWidth = (int)Registry.GetValue(keyName, fRegName + "_Width", fWidth);
                fHeight = (int)Registry.GetValue(keyName, fRegName + "_Height", fHeight);
                // Booleans are stored as text, so Convert.ToBoolean parses "True" or "False" back.
                fShow = Convert.ToBoolean(Registry.GetValue(keyName, fRegName + "_Show", fShow));
                fMaximized = Convert.ToBoolean(Registry.GetValue(keyName, fRegName + "_Maximized", fMaximized));
            }
            catch { }
        }

        public void saveSettings(String keyName)
        {
            // Integers are written as DWORD values and booleans as their string form; any failure
            // is ignored and nothing is reported.
            try
            {
                Registry.SetValue(keyName, fRegName + "_Left", fLeft);
                Registry.SetValue(keyName, fRegName + "_Top", fTop);
                Registry.SetValue(keyName, fRegName + "_Width", fWidth);
                Registry.SetValue(keyName, fRegName + "_Height", fHeight);
                Registry.SetValue(keyName, fRegName + "_Show", fShow);
                Registry.SetValue(keyName, fRegName + "_Maximized", fMaximized);
            }
            catch { }
        }

        public void verifyAndSetToForm(Form form, bool setWidthAndHeight, bool setShow)
        {
            Rectangle cBounds = Screen.GetBounds(form);
            // Size is limited first so the position range below is never negative: a 400-wide
            // window on a 1920-wide screen bounds Left between 0 and 1520.
            fWidth = PtMath.clamp(fWidth, 0, cBounds.Width);
            fHeight = PtMath.clamp(fHeight, 0, cBounds.Height);

            fLeft = PtMath.clamp(fLeft, 0, cBounds.Width - fWidth);
            fTop = PtMath.clamp(fTop, 0, cBounds.Height - fHeight);

            form.Left = fLeft;
            form.Top = fTop;
            if (setWidthAndHeight)
            {
                form.Width = fWidth;
                form.Height = fHeight;
            }
            if (setShow)
            {
                if (fShow)
                {
                    form.Show();
                }
            }
            // Maximising after setting bounds keeps the saved size as the restore size.
            if (fMaximized)
            {
                form.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Only records the flag; the form itself is not shown or hidden.
        /// </summary>
        public void setVisible(bool visible)
        {
            fShow = visible;
        }

        public void setWindowVisible(Form form, bool visible)
        {
            fShow = visible;
            if (fShow == true)
            {
                form.Show();
                form.BringToFront();
            }
            else
            {
                form.Hide();
            }
        }

        public void getSettingsFromForm(Form form)
        {
            // Bounds are captured only in the normal state, so a maximised or minimised window
            // keeps the last restored bounds. The maximised flag is always refreshed, and a
            // minimised window stores false.
            if (form.WindowState == FormWindowState.Normal)
            {
                fLeft = form.Left;
                fTop = form.Top;
                fWidth = form.Width;
                fHeight = form.Height;
            }
            fMaximized = (form.WindowState == FormWindowState.Maximized);

        }

        #endregion

        #region PublicProperty
        public bool Visible
        {
            get
            {
                return fShow;
            }
        }

        #endregion

    }
}
