/*
 * Times named code sections with the Windows high-resolution performance counter and lists the
 * results in a WinForms ListBox. init must run first: it stores the ListBox, creates the shared
 * entry list and reads the counter frequency, and every other method uses all three. start and
 * stop look up entries in that list by name; stop turns the two counter readings into seconds,
 * moves the entry to the end of the list and, with auto refresh on, appends one line for it.
 * getData rebuilds the whole ListBox, and clearAll empties both the ListBox and the list.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

namespace Calriren
{
    // Profiler
    struct ProfileData
    {
        /// <summary>
        /// Entries are matched on Name with case-sensitive Equals, and the first match wins.
        /// </summary>
        public string Name;
        public long StartTime;
        public long StopTime;
        public double TimeDifference;
        /// <summary>
        /// False from start until stop has run, and shown as "unknown" in the ListBox.
        /// </summary>
        public Boolean validTime;
    }

    public static class PtProfiler
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(
            out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(
            out long lpFrequency);


        /// <summary>
        /// Default only; init always overwrites it.
        /// </summary>
        private static bool fAutoRefreshOnEvent = true;

        /// <summary>
        /// Holds boxed ProfileData structs, so an entry has to be copied out, changed and stored
        /// back before a change takes effect.
        /// </summary>
        private static ArrayList fData;

        /// <summary>
        /// Counter ticks per second, read once in init and used as the divisor in stop.
        /// </summary>
        private static long fFrequency;

        private static ListBox flb;

        public static void init(ref ListBox lb, Boolean autoRefreshOnEvent)
        {
            flb = lb;
            fAutoRefreshOnEvent = autoRefreshOnEvent;
            fData = new ArrayList();
            QueryPerformanceFrequency(out fFrequency);
        }

        /// <summary>
        /// Restarting a name that already exists resets that entry in place, so no duplicate entry
        /// is added.
        /// </summary>
        public static void start(string name)
        {
            // Suche Eintrag
            bool found = false;
            int id = -1;
            for (int i = 0; i < fData.Count; i++)
            {
                if (((ProfileData)fData[i]).Name.Equals(name))
                {
                    found = true;
                    id = i;
                    break;
                }
            }

            if (!found)
            {
                ProfileData pf = new ProfileData();
                pf.Name = name;
                pf.TimeDifference = 0.0;
                pf.validTime = false;
                QueryPerformanceCounter(out pf.StartTime);
                fData.Add(pf);
                return;
            }
            // Casting the boxed struct gives a copy, so the changed copy must be written back into
            // the list for the restart to count.
            ProfileData pf2;
            pf2 = (ProfileData)fData[id];
            pf2.TimeDifference = 0.0;
            pf2.validTime = false;
            QueryPerformanceCounter(out pf2.StartTime);
            fData[id] = pf2;
        }

        public static void stop(string name)
        {
            // The counter is read before the name search, so the time spent searching is not part
            // of the measurement.
            long stopTime;
            QueryPerformanceCounter(out stopTime);

            // Suche Eintrag
            bool found = false;
            int id = -1;
            for (int i = 0; i < fData.Count; i++)
            {
                if (((ProfileData)fData[i]).Name.Equals(name))
                {
                    found = true;
                    id = i;
                    break;
                }
            }

            if (!found)
            {
                // An unknown name only shows a message box, and the list stays unchanged.
                MessageBox.Show("Profiler: Entry not found");
                return;
            }

            ProfileData pf;
            pf = new ProfileData();
            pf.Name = ((ProfileData)fData[id]).Name;
            pf.StartTime = ((ProfileData)fData[id]).StartTime;
            pf.StopTime = stopTime;
            // Ticks divided by ticks per second give seconds; for example, 3,000,000 ticks at a
            // frequency of 10,000,000 give 0.3, which is listed as "0.300 sec".
            pf.TimeDifference = (double)(pf.StopTime - pf.StartTime) / fFrequency;
            pf.validTime = true;
            // Removing the entry and appending a new one moves the last stopped entry to the end,
            // so index Count - 1 below refers to it.
            fData.RemoveAt(id);
            fData.Add(pf);

            // Appends a line without clearing the ListBox, so stopping the same name twice shows
            // two lines until getData rebuilds the list.
            if (fAutoRefreshOnEvent)
                updateLB(false, fData.Count - 1);
        }

        /// <summary>
        /// With clearAll set it rewrites every entry; otherwise it appends only the entry at id,
        /// and an id of -1 does nothing.
        /// </summary>
        private static void updateLB(bool clearAll, int id)
        {
            if (clearAll)
            {
                flb.Items.Clear();
                foreach (ProfileData x in fData)
                {
                    if (x.validTime)
                        flb.Items.Add(x.Name + ": " + x.TimeDifference.ToString("0.000") + " sec");
                    else
                        flb.Items.Add(x.Name + ": unknown");
                }
            }
            else
            {
                if (id == -1)
                    return;
                ProfileData pf = (ProfileData)fData[id];
                if (pf.validTime)
                    flb.Items.Add(pf.Name + ": " + pf.TimeDifference.ToString("0.000") + " sec");
                else
                    flb.Items.Add(pf.Name + ": unknown");
            }
            // Processes pending window messages so the ListBox repaints even when it is called
            // from long work on the UI thread.
            Application.DoEvents();
        }

        public static void getData()
        {
            // Redraws every entry, including started but not yet stopped ones, which show as
            // "unknown".
            updateLB(true, -1);
        }

        public static void clearAll()
        {
            // The frequency and the auto-refresh setting from init stay unchanged, so start and
            // stop keep working after this call.
            flb.Items.Clear();
            fData.Clear();
        }


    }
}
