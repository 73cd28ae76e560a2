/*
 * Holds mesh data as public fields: indexed vertex, face and UV lists, and flattened draw arrays
 * of vertices, UVs and normals. Face and UV face records each store three indices in a Vertex3i,
 * and the code that fills them decides what those indices mean. Each init method allocates an
 * array of the given size and records its count but fills no entries, so the vertex, face and UV
 * face lists hold null elements until the caller assigns objects. clear drops all arrays and
 * counts, but it leaves Name, MinVertex and MaxVertex alone.
 */
using Calriren;

namespace LansaTor
{
    public class PtMeshVertex_LWL
    {
        public int ID;
        public Vertex3f vertex;

        public PtMeshVertex_LWL()
        {
            ID = 0;
            vertex = new Vertex3f(0.0f, 0.0f, 0.0f);
        }
    }

    public class PtMeshFace_LWL
    {
        public int ID;
        /// <summary>
        /// Set to 0 by default.
        /// </summary>
        public int smoothing_grp;
        public Vertex3i vertexID;

        public PtMeshFace_LWL()
        {
            ID = 0;
            smoothing_grp = 0;
            vertexID = new Vertex3i(0, 0, 0);
        }
    }

    public class PtMeshUVFace_LWL
    {
        public int ID;
        public Vertex3i vertexID;

        public PtMeshUVFace_LWL()
        {
            ID = 0;
            vertexID = new Vertex3i(0, 0, 0);
        }
    }

    public class PtMesh_LWL
    {
        public int NumVertices;
        public int NumFaces;
        public int NumUVVertices;
        public int NumUVFaces;

        public string Name;
        public PtMeshVertex_LWL[] vertexList;
        public PtMeshFace_LWL[] faceList;

        // UV
        public PtMeshVertex_LWL[] uvList;
        /// <summary>
        /// UV vertices reuse PtMeshVertex_LWL, so each UV coordinate sits in a Vertex3f, while
        /// these UV faces hold three indices each.
        /// </summary>
        public PtMeshUVFace_LWL[] uvFaceList;

        /// <summary>
        /// Reset to 0 by clear.
        /// </summary>
        public int Matref;

        // --[[DRAW ARRAYS]]--
        public int numDrawVertices;
        /// <summary>
        /// Each count is set by its matching init method and always equals the length of the array
        /// it describes.
        /// </summary>
        public int numDrawUVs;
        public int numDrawNormals;

        public Vertex3f[] drawVertices;
        public Vertex2f[] drawUVs;
        public Vertex3f[] drawNormals;

        /// <summary>
        /// MinVertex and MaxVertex are not touched by clear or by any init method, so they keep
        /// whatever the caller last set.
        /// </summary>
        public Vertex3f MinVertex;
        public Vertex3f MaxVertex;

        public PtMesh_LWL()
        {
            clear();
        }

        /// <summary>
        /// Does exactly what clear does, which lets one instance be reused for a new mesh.
        /// </summary>
        public void init()
        {
            clear();
        }

        public void clear()
        {
            NumVertices = 0;
            NumFaces = 0;
            NumUVVertices = 0;
            NumUVFaces = 0;

            vertexList = null;
            faceList = null;

            uvList = null;
            uvFaceList = null;

            Matref = 0;

            numDrawVertices = 0;
            numDrawUVs = 0;
            numDrawNormals = 0;

            drawVertices = null;
            drawUVs = null;
            drawNormals = null;
        }

        /// <summary>
        /// Replaces any existing list, discarding its contents; a negative size throws
        /// OverflowException.
        /// </summary>
        public void initVertexList(int size)
        {
            NumVertices = size;
            vertexList = new PtMeshVertex_LWL[NumVertices];
        }

        public void initFaceList(int size)
        {
            NumFaces = size;
            faceList = new PtMeshFace_LWL[NumFaces];
        }

        public void initUVList(int size)
        {
            NumUVVertices = size;
            uvList = new PtMeshVertex_LWL[NumUVVertices];
        }

        public void initUVFaceList(int size)
        {
            NumUVFaces = size;
            uvFaceList = new PtMeshUVFace_LWL[NumUVFaces];
        }

        /// <summary>
        /// The draw init methods follow the same rule: a fresh array sized to the count, with the
        /// previous one discarded.
        /// </summary>
        public void initDrawVertices(int size)
        {
            numDrawVertices = size;
            drawVertices = new Vertex3f[numDrawVertices];
        }

        public void initDrawUVs(int size)
        {
            numDrawUVs = size;
            drawUVs = new Vertex2f[numDrawUVs];
        }

        public void initDrawNormals(int size)
        {
            numDrawNormals = size;
            drawNormals = new Vertex3f[numDrawNormals];
        }

    }
}
