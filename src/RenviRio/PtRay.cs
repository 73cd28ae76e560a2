/*
 * Stores a ray's origin and direction together with a precomputed reciprocal direction and
 * per-axis sign flags, all derived by setInverse. The two-argument constructor calls setInverse,
 * and setInverse has to be called again whenever Direction changes.
 */
using Calriren;

namespace RenviRio
{
    public class PtRay
    {
        public Vertex3f Origin;
        public Vertex3f Direction;
        public Vertex3f InvDirection;
        /// <summary>
        /// 1 where that axis of InvDirection is negative, otherwise 0.
        /// </summary>
        public int[] sign;

        public PtRay()
        {
            Origin.init(0.0f, 0.0f, 0.0f);
            Direction.init(0.0f, 0.0f, 0.0f);
            InvDirection.init(0.0f, 0.0f, 0.0f);

            sign = new int[3];
        }

        /// <summary>
        /// A zero component divides to infinity without an exception. For example, direction (2,
        /// -4, 0) gives InvDirection (0.5, -0.25, +infinity) and sign (0, 1, 0), and a -0.0
        /// component gives -infinity with sign 1.
        /// </summary>
        public void setInverse()
        {
            InvDirection.init(1.0f / Direction.x, 
                            1.0f / Direction.y, 
                            1.0f / Direction.z);

            if( InvDirection.x < 0.0f)
                sign[0] = 1;
            else
                sign[0] = 0;
            
            if( InvDirection.y < 0.0f)
                sign[1] = 1;
            else
                sign[1] = 0;

            if( InvDirection.z < 0.0f)
                sign[2] = 1;
            else
                sign[2] = 0;

        }

        public PtRay(Vertex3f origin, Vertex3f direction)
        {
            Origin = origin;
            Direction = direction;
            InvDirection.init(1.0f / direction.x,
                              1.0f / direction.y,
                              1.0f / direction.z);
            sign = new int[3];
            setInverse();
        }
    }
}
