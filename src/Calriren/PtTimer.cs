using System.Runtime.InteropServices;


namespace Calriren
{
    /// <summary>
    /// One global frame timer based on the Windows performance counter; calcTiming must be called
    /// once per frame after initialize.
    /// </summary>
    public static class PtTimer
    {
        private static long fFrequency;
        private static long fStartTime;
        private static long fStopTime;

        private static float fFPS;
        private static double fRunningTime;
        private static float fSmoothingTime;
        private static float fMinFPS;
        private static float fMaxFPS;
        private static double fInternalFPS;
        private static double fTickCounter;
        private static double fFrameTime;

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);


        public static void initialize()
        {
            fFPS = 0;
            fRunningTime = 0;
            // The FPS value is refreshed once per this many seconds of summed frame time.
            fSmoothingTime = 1.0f;
            fMinFPS = 0;
            fMaxFPS = 0;
            fInternalFPS = 0;
            fRunningTime = 0;
            fTickCounter = 0;
            fFrameTime = 0;

            //get the initial framestep start
            QueryPerformanceCounter(out fStartTime);

            //get the frequency of the CPU
            QueryPerformanceFrequency(out fFrequency);
        }

        public static void calcTiming()
        {
            //get the framestep, and from it the frame time
            long step;
            QueryPerformanceCounter(out step);
            // Frame time is the counter ticks since the last frame over ticks per second: 50,000
            // ticks at 1,000,000 per second gives 0.05 s.
            fFrameTime = (double)(step - fStartTime) / fFrequency;

            //get the frame end            
            QueryPerformanceCounter(out fStopTime);

            //store the frame time in the frame ticker            
            fTickCounter += fFrameTime;
            fRunningTime += fFrameTime;


            //smooth the fps number out, and calculate some minimal statistics
            fInternalFPS++;
            // FPS is frames divided by the time actually gathered: 61 frames over 1.02 s gives
            // about 59.8. Frames and time both start again from zero for the next window.
            if (fTickCounter >= fSmoothingTime)
            {
                fFPS = (float)(fInternalFPS / fTickCounter);
                fInternalFPS = 0;
                fTickCounter = 0;
                // For the first two seconds min and max just follow the latest value, so start-up
                // frames don't fix the extremes.
                if (fRunningTime > 2.0f)
                {
                    if (fFPS < fMinFPS)
                        fMinFPS = fFPS;
                    if (fFPS > fMaxFPS)
                        fMaxFPS = fFPS;
                }
                else
                {
                    fMinFPS = fFPS;
                    fMaxFPS = fFPS;
                }
            }

            //store the start of the frame for the next time
            fStartTime = fStopTime;
        }


        public static float SmoothingTime
        {
            get { return fSmoothingTime; }
            // Setting zero or less makes every frame refresh FPS, and the value then becomes one
            // frame's rate.
            set { fSmoothingTime = value; }
        }

        public static float MinFPS
        {
            get { return fMinFPS; }
        }
        public static float MaxFPS
        {
            get { return fMaxFPS; }            
        }

        public static double RunningTime
        {
            get { return fRunningTime; }            
        }
        public static float FPS
        {
            get { return fFPS; }            
        }
        public static double FrameTime
        {
            get { return fFrameTime; }            
        }
        public static long Frequency
        {
            get { return fFrequency; }
        }
    }
}
