using System;
using System.Threading;

namespace Zenrelia
{
    public struct PtMath
    {

        /// <summary>
        /// Shared by random and randomAround and created lazily on first use. Random is not
        /// thread-safe, so every use and re-seed holds fRandLock.
        /// </summary>
        private static Random fAutoRand;
        private static readonly object fRandLock = new object();

        /// <summary>
        /// converts Degrees to Radians
        /// </summary>
        /// <param name="value">in degrees</param>
        /// <returns></returns>
        public static float degToRad(float value) { return value * 3.14159265f / 180.0f; }

        /// <summary>
        /// converts Radiens to Degress
        /// </summary>
        /// <param name="value">in radians</param>
        /// <returns></returns>
        public static float radToDeg(float value) { return value * 180.0f / 3.14159265f; }

        /// <summary>
        /// converts Degrees to Radians
        /// </summary>
        /// <param name="value">in degerees</param>
        /// <returns></returns>
        public static double degToRad(double value) { return value * Math.PI / 180.0f; }

        /// <summary>
        /// converts Radiens to Degress
        /// </summary>
        /// <param name="value">in radians</param>
        /// <returns></returns>
        public static double radToDeg(double value) { return value * 180.0f / Math.PI; }

        /// <summary>
        /// Clamps a byte between 0 and 255
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static byte clampToByte(int a)
        {
            if (a < 0)
                return 0;
            if (a > 255)
                return 255;
            return (byte) a;
        }
        /// <summary>
        /// Clamps a byte between 0 and 255
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static byte clampToByte(double a)
        {
            if (a < 0.0)
                return 0;
            if (a > 255.0)
                return 255;
            return (byte) a;
        }

        /// <summary>
        /// clamps a float value in a range
        /// </summary>
        /// <param name="a">value that needs to be clamped</param>
        /// <param name="min">minumum</param>
        /// <param name="max">maximum</param>
        /// <returns></returns>
        public static float clamp(float a, float min, float max)
        {
            if (a < min)
                return min;
            if (a > max)
                return max; 
            return a;
        }
        /// <summary>
        /// clamps a float value in a range
        /// </summary>
        /// <param name="a">value that needs to be clamped</param>
        /// <param name="min">minumum</param>
        /// <param name="max">maximum</param>
        /// <returns></returns>
        public static double clamp(double a, double min, double max)
        {
            if (a < min)
                return min;
            if (a > max)
                return max;
            return a;
        }

        /// <summary>
        /// clamps a float value in a range
        /// </summary>
        /// <param name="a">value that needs to be clamped</param>
        /// <param name="min">minumum</param>
        /// <param name="max">maximum</param>
        /// <returns></returns>
        public static int clamp(int a, int min, int max)
        {
            if (a < min)
                return min;
            if (a > max)
                return max;
            return a;
        }

        /// <summary>
        /// Rounds before clamping, so 2.5 becomes 2 and 3.5 becomes 4 under Math.Round's default
        /// banker's rounding; values outside the int range overflow in the cast before the clamp
        /// can act.
        /// </summary>
        public static int clamp(double x, int min, int max)
        {
            int a = (int) Math.Round(x);
            if (a < min)
                return min;
            if (a > max)
                return max;
            return a;
        }

        /// <summary>
        /// Same as the double overload: the float is rounded to the nearest even integer on ties,
        /// then clamped to min..max.
        /// </summary>
        public static int clamp(float x, int min, int max)
        {
            int a = (int) Math.Round(x);
            if (a < min)
                return min;
            if (a > max)
                return max;
            return a;

        }


        /// <summary>
        /// returns the maximum of three values
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static double maximum(double a, double b, double c)
        {
            double max = a;
            if (b > max)
                max = b;
            if (c > max)
                max = c;
            return max;
        }

        /// <summary>
        /// returns the maximum for three values
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static byte maximum(byte a, byte b, byte c)
        {
            byte max = a;
            if( b > max )
                max = b;
            if( c > max )
                max = c;
            return max;
        }

        /// <summary>
        /// returns the minimum of three values
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static double minimum(double a, double b, double c)
        {
            double min = a;
            if (b < min)
                min = b;
            if (c < min)
                min = c;
            return min;
        }

        /// <summary>
        /// returns the minimum of three values
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static byte minimum(byte a, byte b, byte c)
        {
            byte min = a;
            if (b < min)
                min = b;
            if (c < min)
                min = c;
            return min;
        }


        /// <summary>
        /// rounds a float value to a certain range
        /// </summary>
        /// <param name="value"></param>
        /// <param name="roundToRange"></param>
        /// <returns></returns>
        public static float roundToRange(float value, float roundToRange)
        {
            // A step of zero would divide by zero, so it is treated as a step of 1.
            if (roundToRange == 0f)
                roundToRange = 1.0f;
            float val = value / roundToRange;
            // Rounding down first keeps the fraction positive, so value -1.7 with step 1 gives
            // -2 + 0.3 and the result is -2.
            int below = (int)Math.Floor(val);
            if (val - below >= 0.5f)
                return ((below + 1.0f) * roundToRange);
            return (below * roundToRange);
        }

        /// <summary>
        /// cuts a number of decimals from a float value (truncated)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decNumbers"></param>
        /// <returns></returns>
        public static float cutDecimals(float value, int decNumbers)
        {
            if (decNumbers == 0)
                return (int)value;

            // Truncates rather than rounds: 3.14159 with 2 decimals becomes 314.159, then 314,
            // then 3.14. Large values or many decimals can overflow the int cast.
            float higher = (float)Math.Pow(10, decNumbers);
            float res = value * higher;
            return (int)res / higher;
        }

        /// <summary>
        /// rounds a float value to a specific number of decimals 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decNumbers"></param>
        /// <returns></returns>
        public static float roundDecimals(float value, int decNumbers)
        {
            float higher = (float)Math.Pow(10, decNumbers);
            // The float product is widened to double only after the multiply, so float precision
            // limits the result; ties round to even, so 0.125 at 2 decimals gives 12.5, then 12,
            // then 0.12.
            double tVal = value * higher;
            tVal = Math.Round(tVal);
            return (float)tVal / higher;
        }

        /// <summary>
        /// Resets the random generator (threaded)
        /// </summary>
        public static void initRandomGenerator()
        {
            // The parameterless Random is seeded from the tick count, so the short pause keeps two
            // quick re-seeds from yielding the same sequence.
            Thread.Sleep(1);
            lock (fRandLock)
                fAutoRand = new Random();
        }

        /// <summary>
        /// generate a random float value
        /// </summary>
        /// <param name="maxVal">maximum returned value</param>
        /// <returns></returns>
        public static float random(float maxVal)
        {
            lock (fRandLock)
            {
                if (fAutoRand == null)
                    initRandomGenerator();
                return ((float)fAutoRand.NextDouble()) * maxVal;
            }
        }
        public static float randomAround(float maxVal)
        {
            double x;
            lock (fRandLock)
            {
                if (fAutoRand == null)
                    initRandomGenerator();
                x = fAutoRand.NextDouble();
            }
            // Maps NextDouble's [0,1) to [-maxVal, maxVal): 0.25 with maxVal 4 gives -4 + 2 = -2.
            return (-maxVal + ((float)x) * 2.0f * maxVal);
        }
    }

}
