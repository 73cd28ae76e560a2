/*
 * Declares four intersection result codes, numbered 0 to 3, one of them an error value.
 */
using Calriren;

namespace RenviRio
{
    public enum IntersectionType
    {
        IT_OUT      = 0,
        IT_MISS     = 1,
        IT_INPRIM   = 2,
        IT_ERR      = 3
    }
}
