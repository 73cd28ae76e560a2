/*
 * Holds a lookup table that gives i mod 3 for i from 0 to 4.
 */
namespace RenviRio
{
    public static class PtRtTypeDefs
    {
        /// <summary>
        /// For example, index 2 + 1 gives 0 and 2 + 2 gives 1, so offsets of up to 2 from an axis
        /// index wrap without using %.
        /// </summary>
        public static int[] modulo3LookUp = new int[] { 0, 1, 2, 0, 1 };
    }
}
