/*
 * Mutable three-component float vector, used for positions and directions, with in-place setters,
 * distance and length helpers, and component-wise operators. As a struct it is copied on
 * assignment and when passed by value, so init and normalize change only the copy they are called
 * on.
 */
using System;
using Zenrelia;

namespace Calriren
{
    /// <summary>
    /// 3D Float Vertex
    /// </summary>
    [Serializable]
    public struct Vertex3f
    {
        public float x;
        public float y;
        public float z;

        public Vertex3f(float X, float Y, float Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public Vertex3f(Vertex3f v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public void init()
        {
            x = 0;
            y = 0;
            z = 0;
        }

        public void init(float X, float Y, float Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        /// <summary>
        /// Each component is narrowed to float, which drops precision beyond about seven
        /// significant digits.
        /// </summary>
        public void init(double X, double Y, double Z)
        {
            x = (float)X;
            y = (float)Y;
            z = (float)Z;
        }

        public void init(Vertex3f v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public void init(ref Vertex3f v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        /// <summary>
        /// Exact float comparison with no tolerance; a NaN component makes the result false, even
        /// when compared with itself.
        /// </summary>
        public bool isEqual(ref Vertex3f v)
        {
            if ((x == v.x) && (y == v.y) && (z == v.z))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same result as the by-value overload; passing by ref avoids copying the struct argument.
        /// </summary>
        public float distanceFrom(ref Vertex3f v)
        {
            float vx = v.x - x;
            float vy = v.y - y;
            float vz = v.z - z;
            return (float)Math.Sqrt((vx * vx) + (vy * vy) + (vz * vz));
        }

        public float distanceFrom(Vertex3f v)
        {
            float vx = v.x - x;
            float vy = v.y - y;
            float vz = v.z - z;
            return (float)Math.Sqrt((vx * vx) + (vy * vy) + (vz * vz));
        }

        /// <summary>
        /// Squared length without the square root, e.g. (3,4,0) gives 25; this suits distance
        /// comparisons.
        /// </summary>
        public float squareDot()
        {
            return (x * x) + (y * y) + (z * z);
        }

        public float dotProduct(Vertex3f v)
        {
            return (x * v.x) + (y * v.y) + (z * v.z);
        }

        /// <summary>
        /// The length is computed in double and each component divided by it: (3,4,0) becomes
        /// (0.6,0.8,0). A zero vector has length 0 and is left unchanged instead of dividing by
        /// zero.
        /// </summary>
        public void normalize()
        {
            double length = Math.Sqrt((x * x) + (y * y) + (z * z));
            if (length > 0)
            {
                double nx = x / length;
                double ny = y / length;
                double nz = z / length;
                x = (float)nx;
                y = (float)ny;
                z = (float)nz;
            }
        }

        /// <summary>
        /// Lunghezza del vettore nello spazio
        /// </summary>
        /// <returns>distanza dall'origine</returns>
        public float length()
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// Indexes 0, 1 and 2 map to x, y and z; any other value throws.
        /// </summary>
        public float cell(int id)
        {
            switch (id)
            {
                case 0: return x;
                case 1: return y;
                case 2: return z;
            }
            throw new Exception("Vertex out of Range");
        }

        public static Vertex3f operator +(Vertex3f v1, Vertex3f v2)
        {
            return new Vertex3f(v1.x + v2.x, v1.y + v2.y, v1.z + v2.z);
        }

        public static Vertex3f operator -(Vertex3f v1, Vertex3f v2)
        {
            return new Vertex3f(v1.x - v2.x, v1.y - v2.y, v1.z - v2.z);
        }

        /// <summary>
        /// Component-wise product, not a dot or cross product; dotProduct gives the scalar product.
        /// </summary>
        public static Vertex3f operator *(Vertex3f v1, Vertex3f v2)
        {
            return new Vertex3f(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
        }

        /// <summary>
        /// Component-wise float division: a zero component in v2 gives an infinity or NaN in that
        /// slot instead of an exception.
        /// </summary>
        public static Vertex3f operator /(Vertex3f v1, Vertex3f v2)
        {
            return new Vertex3f(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
        }

        public static Vertex3f operator +(float v, Vertex3f v2)
        {
            return new Vertex3f(v + v2.x, v + v2.y, v + v2.z);
        }

        /// <summary>
        /// The scalar is on the left, so 1 - (2,3,4) gives (-1,-2,-3), unlike the
        /// vector-minus-scalar overload below.
        /// </summary>
        public static Vertex3f operator -(float v, Vertex3f v2)
        {
            return new Vertex3f(v - v2.x, v - v2.y, v - v2.z);
        }

        public static Vertex3f operator *(float v, Vertex3f v2)
        {
            return new Vertex3f(v * v2.x, v * v2.y, v * v2.z);
        }

        /// <summary>
        /// Divides the scalar by each component, so 1 / (2,4,8) gives (0.5,0.25,0.125).
        /// </summary>
        public static Vertex3f operator /(float v, Vertex3f v2)
        {
            return new Vertex3f(v / v2.x, v / v2.y, v / v2.z);
        }

        public static Vertex3f operator +(Vertex3f v2, float v)
        {
            return new Vertex3f(v2.x + v, v2.y + v, v2.z + v);
        }

        public static Vertex3f operator -(Vertex3f v2, float v)
        {
            return new Vertex3f(v2.x - v, v2.y - v, v2.z - v);
        }

        public static Vertex3f operator *(Vertex3f v2, float v)
        {
            return new Vertex3f(v2.x * v, v2.y * v, v2.z * v);
        }

        public static Vertex3f operator /(Vertex3f v2, float v)
        {
            return new Vertex3f(v2.x / v, v2.y / v, v2.z / v);
        }
    }
}
