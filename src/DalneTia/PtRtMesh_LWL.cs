/*
 * Holds one mesh as an array of triangle objects plus material id, refractive index, an id, a
 * selection colour and a bounding box. initData allocates the triangles and render draws them in
 * array order.
 */
using System;

namespace DalneTia
{
    /// <summary>
    /// Object composed by triangles.
    /// </summary>
    public class PtRtMesh_LWL
    {
        public int MatID;
        public PtRtTriangle_LWL[] triangles;
        public float refractiveIndex;
        public int meshId;
        public byte SelectionColorR;
        public byte SelectionColorG;
        public byte SelectionColorB;
        public PtBoundingBoxRt_LWL BB;

        /// <summary>
        /// Object composed by triangles.
        /// </summary>
        public PtRtMesh_LWL()
        {
            // The triangle array starts null, so initData must run before render is called.
            clear();
            BB = new PtBoundingBoxRt_LWL();
        }

        public void clear()
        {
            triangles = null;
        }

        /// <summary>
        /// Replaces any previous array and fills each slot with a new triangle, so no entry is
        /// null; a count of zero gives an empty mesh that draws nothing.
        /// </summary>
        public void initData(int matId, int triCount)
        {
            MatID = matId;
            triangles = new PtRtTriangle_LWL[triCount];
            for (int t = 0; t < triCount; t++)
            {
                triangles[t] = new PtRtTriangle_LWL();
            }
        }

        public void render()
        {
            for (int t = 0; t < triangles.Length; t++)
            {
                triangles[t].render();
            }
        }
    }
}
