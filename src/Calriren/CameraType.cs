/*
 * Declares three camera type values, numbered 0 to 2, for picking a camera mode.
 */
using Tao.OpenGl;

namespace Calriren
{
    public enum CameraType
    {
        CT_STD = 0,
        CT_FREE = 1,
        CT_ROTPOINT = 2
    }
}
