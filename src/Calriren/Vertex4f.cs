/*
 * Four-component float vector held in private fields behind get/set properties, with setters and
 * both 4D and 3D distances. Because it is a struct, setting x, y, z or w on a copy, such as a
 * value read out of a collection, leaves the original unchanged.
 */
using System;

namespace Calriren
{
    /// <summary>
    /// 4D Float Vertex
    /// </summary>
    [Serializable]
    public struct Vertex4f
    {
        private float fx;
        private float fy;
        private float fz;
        private float fw;

        public Vertex4f(float X, float Y, float Z, float W)
        {
            fx = X;
            fy = Y;
            fz = Z;
            fw = W;
        }

        /// <summary>
        /// Reads the source through its properties, which return the same stored fields.
        /// </summary>
        public Vertex4f(Vertex4f v)
        {
            fx = v.x;
            fy = v.y;
            fz = v.z;
            fw = v.w;
        }

        public void init(float X, float Y, float Z, float W)
        {
            fx = X;
            fy = Y;
            fz = Z;
            fw = W;
        }

        /// <summary>
        /// Each component is narrowed to float and can lose precision.
        /// </summary>
        public void init(double X, double Y, double Z, double W)
        {
            fx = (float)X;
            fy = (float)Y;
            fz = (float)Z;
            fw = (float)W;
        }

        public void init(ref Vertex4f v)
        {
            fx = v.x;
            fy = v.y;
            fz = v.z;
            fw = v.w;
        }

        /// <summary>
        /// Exact comparison of all four components with no tolerance.
        /// </summary>
        public bool isEqual(ref Vertex4f v)
        {
            if ((fx == v.x) && (fy == v.y) && (fz == v.z) && (fw == v.w))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Euclidean distance over all four components, w included.
        /// </summary>
        public float distanceFrom(Vertex4f v)
        {
            return (float)Math.Sqrt(((v.x - fx) * (v.x - fx)) +
                                    ((v.y - fy) * (v.y - fy)) +
                                    ((v.z - fz) * (v.z - fz)) +
                                    ((v.w - fw) * (v.w - fw)));
        }

        /// <summary>
        /// Ignores w: (1,2,3,0) and (1,2,3,9) are 0 apart here but 9 apart by distanceFrom.
        /// </summary>
        public float distance3From(Vertex4f v)
        {
            return (float)Math.Sqrt(((v.x - fx) * (v.x - fx)) +
                                    ((v.y - fy) * (v.y - fy)) +
                                    ((v.z - fz) * (v.z - fz)));
        }

        public float x
        {
            get
            {
                return fx;
            }
            set
            {
                fx = value;
            }
        }

        public float y
        {
            get
            {
                return fy;
            }
            set
            {
                fy = value;
            }
        }

        public float z
        {
            get
            {
                return fz;
            }
            set
            {
                fz = value;
            }
        }

        public float w
        {
            get
            {
                return fw;
            }
            set
            {
                fw = value;
            }
        }
    }
}
