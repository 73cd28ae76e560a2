/*
 * Measures the time between start and stop with the Windows performance counter and reports it in
 * milliseconds. stop reads the counter and its frequency and stores the difference, and
 * TimeDifference returns 0 until stop has run.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenrelia
{
    public class PtTimeMeasure
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(
            out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(
            out long lpFrequency);

        private long fStartTime;
        private long fStopTime;
        private long fFrequency;
        private double fTimeDiff;

        public void start()
        {
            QueryPerformanceCounter(out fStartTime);
        }

        public void stop()
        {
            QueryPerformanceCounter(out fStopTime);
            QueryPerformanceFrequency(out fFrequency);
            // For example, 25,000 ticks at 10,000,000 ticks per second give 2.5, shown as "2.50
            // ms".
            fTimeDiff = 1000.0 * (fStopTime - fStartTime) / fFrequency;
        }

        public double TimeDifference
        {
            get { return fTimeDiff; }
        }

        public string TimeDifferenceStr
        {
            get { return fTimeDiff.ToString("0.00") + " ms"; }
        }
    }

}
