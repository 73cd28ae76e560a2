/*
 * Declares enums for texture interpolation, texture mapping modes (including a no-change option)
 * and four light shapes.
 */
using Calriren;

namespace DalneTia
{
    public enum RtTextureInterPolation_LWL
    {
        NEAREST     = 0,
        BILINEAR    = 1
    }

    public enum RtTextureMapping_LWL
    {
        REPEAT = 0,
        CLAMP = 1,
        NOCHANGE = 2
    }

    public enum PtRtLightType_LWL
    {
        POINT = 0,
        CUBE = 1,
        SPHERE = 2,
        AREA = 3
    }
}
