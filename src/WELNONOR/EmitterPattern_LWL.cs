/*
 * Declares two plain data structs, one for emitter pattern values and one for pulse values, plus a
 * four-value type enum.
 */
using Calriren;

namespace WELNONOR
{
    public struct EmitterPatternLUT
    {
        public float intensity;
        public Vertex3f Direction;
        public Vertex3f Position;
        public float n;
    }

    public struct EmitterPulseParams
    {
        public float Intensity;
        public long TimeStamp;
        public int PulseNumber;
    }

    public enum LWLType
    {
        LT_SI = 0,
        LT_SM = 1,
        LT_GI = 2,
        LT_UNKNOWN = 3
    }

}
