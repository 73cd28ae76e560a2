using System;

using Tao.OpenGl;

namespace Calriren
{
    /// <summary>
    /// The implementation of the PtMath3d class.
    /// </summary>
    public struct PtMath3d
    {
        /// <summary>
        /// Rotates the around the x- axis.
        /// </summary>
        /// <param name='v'>
        /// The vertex to rotate.
        /// </param>
        /// <param name='angle'>
        /// The rotation angle in radians.
        /// </param>
        public static void vectorRotateX3( ref Vertex3f v, float angle )
        {
            // Results go into r first because y and z are each needed to compute the other.
            // Updating v in place would use the new y when computing z.
            Vertex3f r = new Vertex3f( );
            float sinFi = (float)Math.Sin( angle );
            float cosFi = (float)Math.Cos( angle );

            r.x = v.x;
            r.y = v.y * cosFi + v.z * -sinFi;
            r.z = v.y * sinFi + v.z * cosFi;

            v.x = r.x;
            v.y = r.y;
            v.z = r.z;
        }

        /// <summary>
        /// Rotates the around the y axis.
        /// </summary>
        /// <param name='v'>
        /// The vertex to rotate.
        /// </param>
        /// <param name='angle'>
        /// The rotation angle in radians.
        /// </param>
        public static void vectorRotateY3( ref Vertex3f v, float angle )
        {
            // Uses a temporary for the same reason as vectorRotateX3, since x and z depend on each
            // other. The sign placement rotates z toward x for positive angles.
            Vertex3f r = new Vertex3f( );
            float sinFi = (float)Math.Sin( angle );
            float cosFi = (float)Math.Cos( angle );

            r.x = v.x * cosFi + v.z * sinFi;
            r.y = v.y;
            r.z = v.x * -sinFi + v.z * cosFi;

            v.x = r.x;
            v.y = r.y;
            v.z = r.z;
        }

        /// <summary>
        /// Rotates the around the z- axis.
        /// </summary>
        /// <param name='v'>
        /// The vertex to rotate.
        /// </param>
        /// <param name='angle'>
        /// The rotation angle in radians.
        /// </param>
        public static void vectorRotateZ3( ref Vertex3f v, float angle )
        {
            // Uses a temporary because x and y depend on each other. Example: (1,0,0) rotated by
            // π/2 gives about (0,1,0).
            Vertex3f r = new Vertex3f( );

            float sinFi = (float)Math.Sin( angle );
            float cosFi = (float)Math.Cos( angle );

            r.x = v.x * cosFi - v.y * sinFi;
            r.y = v.x * sinFi + v.y * cosFi;
            r.z = v.z;

            v.x = r.x;
            v.y = r.y;
            v.z = r.z;
        }

        /// <summary>
        /// Vectors the dot product.
        /// </summary>
        /// <returns>
        /// The dot product.
        /// </returns>
        /// <param name='v1'>
        /// V1.
        /// </param>
        /// <param name='v2'>
        /// V2.
        /// </param>
        public static float vectorDotProduct( ref Vertex3f v1, ref Vertex3f v2 )
        {
            return v1.x * v2.x + v1.y * v2.y + v1.z * v2.z;
        }

        /// <summary>
        /// Vectors the subtract.
        /// </summary>
        /// <param name='v1'>
        /// V1.
        /// </param>
        /// <param name='v2'>
        /// V2.
        /// </param>
        /// <param name='v'>
        /// V.
        /// </param>
        public static void vectorSubtract( ref Vertex3f v1, ref Vertex3f v2, out Vertex3f v )
        {
            v = new Vertex3f( v1.x - v2.x, v1.y - v2.y, v1.z - v2.z );
        }

        /// <summary>
        /// Vectors the cross product.
        /// </summary>
        /// <param name='v1'>
        /// cross V1 X V2.
        /// </param>
        /// <param name='v2'>
        /// cross V1 X V2.
        /// </param>
        /// <param name='v'>
        /// cross V1 X V2.
        /// </param>
        public static void vectorCrossProduct( ref Vertex3f v1, ref Vertex3f v2, out Vertex3f v )
        {
            v = new Vertex3f( );
            // Right-handed cross product. Example: (1,0,0) × (0,1,0) = (0,0,1). Parallel inputs
            // give the zero vector.
            v.x = v1.y * v2.z - v1.z * v2.y;
            v.y = v1.z * v2.x - v1.x * v2.z;
            v.z = v1.x * v2.y - v1.y * v2.x;
        }

        /// <summary>
        /// Vectors the normalize.
        /// </summary>
        /// <param name='v'>
        /// The vector to normalize.
        /// </param>
        public static void vectorNormalize( ref Vertex3f v )
        {
            // Example: (3,0,4) has length 5 and becomes (0.6,0,0.8).
            float len = (float)Math.Sqrt( v.x * v.x + v.y * v.y + v.z * v.z );
            // A zero-length vector is left unchanged rather than divided by zero. The caller still
            // gets (0,0,0), not a unit vector.
            if ( len > 0 )
            {
                v.x /= len;
                v.y /= len;
                v.z /= len;
            }
        }

        /// <summary>
        /// Rotates the around x around the origin.
        /// </summary>
        /// <param name='m'>
        /// The matrix to rotate.
        /// </param>
        /// <param name='angle'>
        /// The rotation angle in radians.
        /// </param>
        public static void matrixRotateX4( ref float[] m, float angle )
        {
            // Resets all 16 slots first, so any earlier content of m, including translation, is
            // discarded.
            setMatrixIdentity( ref m );
            // Cosines go on the diagonal at 5 and 10, and the sine pair at 6 and 9. An angle of 0
            // yields the identity.
            m[5] = (float)Math.Cos( angle );
            m[10] = m[5];
            m[6] = (float)Math.Sin( angle );
            m[9] = -m[6];
        }

        /// <summary>
        /// Rotates the around y around the origin.
        /// </summary>
        /// <param name='m'>
        /// The matrix to rotate.
        /// </param>
        /// <param name='angle'>
        /// The rotation angle in radians.
        /// </param>
        public static void matrixRotateY4( ref float[] m, float angle )
        {
            // Resets m like matrixRotateX4. The sine pair sits at 2 and 8, with 2 negated.
            setMatrixIdentity( ref m );
            m[0] = (float)Math.Cos( angle );
            m[10] = m[0];
            m[2] = (float)-Math.Sin( angle );
            m[8] = -m[2];
        }

        /// <summary>
        /// Sets the m to the identity.
        /// </summary>
        /// <param name='m'>
        /// matrix to set to the identity.
        /// </param>
        public static void setMatrixIdentity( ref float[] m )
        {
            // m must have at least 16 elements, or an IndexOutOfRangeException is thrown partway
            // through writing.
            m[0] = 1.0f;
            m[1] = 0.0f;
            m[2] = 0.0f;
            m[3] = 0.0f;
            m[4] = 0.0f;
            m[5] = 1.0f;
            m[6] = 0.0f;
            m[7] = 0.0f;
            m[8] = 0.0f;
            m[9] = 0.0f;
            m[10] = 1.0f;
            m[11] = 0.0f;
            m[12] = 0.0f;
            m[13] = 0.0f;
            m[14] = 0.0f;
            m[15] = 1.0f;
        }

        /// <summary>
        /// Matrixes the invert.
        /// </summary>
        /// <param name='m'>
        /// The matrix to invert.
        /// </param>
        public static void matrixInvert( ref float[] m )
        {
            //assume only orthogonal transformations: R = T x Rx x Ry
            float[] im = new float[16];

            // Rotation part is assumed orthonormal, so its inverse is its transpose and no
            // determinant is computed. The translation is read before the copy below overwrites
            // slots 3 and 7.
            float tx = -m[3];
            float ty = -m[7];
            float tz = -m[11];
            // Transposes the upper-left 3×3 into im. Translation slots of im stay zero, and row 3
            // (12..15) is never touched.
            for ( int i = 0; i < 3; ++i )
                for ( int j = 0; j < 3; ++j )
                    im[i + j * 4] = m[j + i * 4];

            // Copies slots 0..10. Slots 3 and 7 receive zero here, but both are recomputed just
            // below.
            for ( int i = 0; i < 11; ++i )
                m[i] = im[i];

            // New translation is -Rᵀ·t, using the already transposed rows. Example: rotation
            // identity and t = (2,0,0) gives (-2,0,0).
            m[3] = tx * m[0] + ty * m[1] + tz * m[2];
            m[7] = tx * m[4] + ty * m[5] + tz * m[6];
            m[11] = tx * m[8] + ty * m[9] + tz * m[10];
        }

        /// <summary>
        /// Transforms the vertex by a matrix.
        /// </summary>
        /// <returns>
        /// The transformed vertex.
        /// </returns>
        /// <param name='m'>
        /// The matrix.
        /// </param>
        /// <param name='v'>
        /// The Vertex.
        /// </param>
        public static Vertex3f matrixTransform( ref float[] m, Vertex3f v )
        {
            // Reads the translation from slots 3, 7 and 11, the same layout matrixInvert assumes,
            // and ignores row 3, so no perspective divide.
            float x = (m[0] * v.x) + (m[1] * v.y) + (m[2] * v.z) + m[3];
            float y = (m[4] * v.x) + (m[5] * v.y) + (m[6] * v.z) + m[7];
            float z = (m[8] * v.x) + (m[9] * v.y) + (m[10] * v.z) + m[11];
            return new Vertex3f( x, y, z );
        }

        /// <summary>
        /// Matrixes the multiplication.
        /// </summary>
        /// <param name='resMatrix'>
        /// The first matrix.
        /// </param>
        /// <param name='m2'>
        /// The second matrix.
        /// </param>
        public static void matrixMult4f( ref float[] resMatrix, ref float[] m2 )
        {
            // Results go to a scratch array because every entry of resMatrix is still read after
            // earlier ones would be written. This also keeps the result right when both arguments
            // are the same array.
            float[] dest = new float[16];
            // Computes resMatrix × m2 with rows at 4-element strides. Order matters, since the
            // product is not commutative.
            dest[0] = resMatrix[0] * m2[0] + resMatrix[1] * m2[4] + resMatrix[2] * m2[8] + resMatrix[3] * m2[12];
            dest[1] = resMatrix[0] * m2[1] + resMatrix[1] * m2[5] + resMatrix[2] * m2[9] + resMatrix[3] * m2[13];
            dest[2] = resMatrix[0] * m2[2] + resMatrix[1] * m2[6] + resMatrix[2] * m2[10] + resMatrix[3] * m2[14];
            dest[3] = resMatrix[0] * m2[3] + resMatrix[1] * m2[7] + resMatrix[2] * m2[11] + resMatrix[3] * m2[15];

            dest[4] = resMatrix[4] * m2[0] + resMatrix[5] * m2[4] + resMatrix[6] * m2[8] + resMatrix[7] * m2[12];
            dest[5] = resMatrix[4] * m2[1] + resMatrix[5] * m2[5] + resMatrix[6] * m2[9] + resMatrix[7] * m2[13];
            dest[6] = resMatrix[4] * m2[2] + resMatrix[5] * m2[6] + resMatrix[6] * m2[10] + resMatrix[7] * m2[14];
            dest[7] = resMatrix[4] * m2[3] + resMatrix[5] * m2[7] + resMatrix[6] * m2[11] + resMatrix[7] * m2[15];

            dest[8] = resMatrix[8] * m2[0] + resMatrix[9] * m2[4] + resMatrix[10] * m2[8] + resMatrix[11] * m2[12];
            dest[9] = resMatrix[8] * m2[1] + resMatrix[9] * m2[5] + resMatrix[10] * m2[9] + resMatrix[11] * m2[13];
            dest[10] = resMatrix[8] * m2[2] + resMatrix[9] * m2[6] + resMatrix[10] * m2[10] + resMatrix[11] * m2[14];
            dest[11] = resMatrix[8] * m2[3] + resMatrix[9] * m2[7] + resMatrix[10] * m2[11] + resMatrix[11] * m2[15];

            dest[12] = resMatrix[12] * m2[0] + resMatrix[13] * m2[4] + resMatrix[14] * m2[8] + resMatrix[15] * m2[12];
            dest[13] = resMatrix[12] * m2[1] + resMatrix[13] * m2[5] + resMatrix[14] * m2[9] + resMatrix[15] * m2[13];
            dest[14] = resMatrix[12] * m2[2] + resMatrix[13] * m2[6] + resMatrix[14] * m2[10] + resMatrix[15] * m2[14];
            dest[15] = resMatrix[12] * m2[3] + resMatrix[13] * m2[7] + resMatrix[14] * m2[11] + resMatrix[15] * m2[15];

            resMatrix[0] = dest[0];
            resMatrix[1] = dest[1];
            resMatrix[2] = dest[2];
            resMatrix[3] = dest[3];
            resMatrix[4] = dest[4];
            resMatrix[5] = dest[5];
            resMatrix[6] = dest[6];
            resMatrix[7] = dest[7];
            resMatrix[8] = dest[8];
            resMatrix[9] = dest[9];
            resMatrix[10] = dest[10];
            resMatrix[11] = dest[11];
            resMatrix[12] = dest[12];
            resMatrix[13] = dest[13];
            resMatrix[14] = dest[14];
            resMatrix[15] = dest[15];
        }

        /// <summary>
        /// Matrixes the multiplication.
        /// </summary>
        /// <param name='matrix'>
        /// The matrix.
        /// </param>
        /// <param name='v'>
        /// The vertex.
        /// </param>
        /// <param name='resVertex'>
        /// The result vertex.
        /// </param>
        public static void matrixMult( ref float[] matrix, ref Vertex4f v, out Vertex4f resVertex )
        {
            resVertex = new Vertex4f();
            // Reads the matrix column by column (translation in 12..14), unlike matrixTransform,
            // which reads it by rows. The same array gives different results through the two
            // methods.
            resVertex.x = matrix[0] * v.x + matrix[4] * v.y + matrix[8] * v.z + matrix[12] * v.w;
            resVertex.y = matrix[1] * v.x + matrix[5] * v.y + matrix[9] * v.z + matrix[13] * v.w;
            resVertex.z = matrix[2] * v.x + matrix[6] * v.y + matrix[10] * v.z + matrix[14] * v.w;
            resVertex.w = matrix[3] * v.x + matrix[7] * v.y + matrix[11] * v.z + matrix[15] * v.w;
        }
    }
}
