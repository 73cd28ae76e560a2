/*
 * Holds three integer coordinates. Constructors and init overloads set them from values, from zero
 * or from another vertex; the other methods compare two vertices, measure distance and length, and
 * read one coordinate by index.
 */
using System;

namespace Calriren
{
    [Serializable()]
    public struct Vertex3i
    {        
        public int x,y,z;

        public Vertex3i(int X, int Y, int Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public Vertex3i(ref Vertex3i v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }        

        public void init()
        {
            x = y = z = 0;
        }

        public void init(int X, int Y, int Z)
        {
            x = X;
            y = Y;
            z = Z;
        }


        public void init(ref Vertex3i v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public bool isEqual(ref Vertex3i v)
        {
            // Equal only when all three coordinates match exactly.
            if ((x == v.x) && (y == v.y) && (z == v.z))
                return true;
            return false;  
        }

        public float distanceFrom(ref Vertex3i v)
        {
            // Squares the coordinate differences, sums them and takes the square root: from
            // (0,0,0) to (3,4,0) gives sqrt(9+16+0) = 5.
            return (float)Math.Sqrt((v.x - x) * (v.x - x) + (v.y - y) * (v.y - y) + (v.z - z) * (v.z - z));
        }

        public float length()
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// Index 0, 1 and 2 return x, y and z as float, and any other index throws.
        /// </summary>
        public float cell(int id)
        {
            switch (id)
            {
                case 0: return x;
                case 1: return y;
                case 2: return z;
                default:
                    throw (new Exception("Vertex out of Range"));
            }
        }
    }
}
