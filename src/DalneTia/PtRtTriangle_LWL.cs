/*
 * Stores one triangle for a ray tracer and for OpenGL preview drawing. An initData overload copies
 * vertices, and optionally UVs and per-vertex normals, then calls preCalc, which derives a face
 * normal and coefficients that let intersect and intersectShadow test a ray against the triangle
 * in a 2D projection. Each intersection test that gets past the distance check writes barycentric
 * weights into mU and mV, and getNormal and getMatDiffuse read those weights, so they belong right
 * after the test of the hit being shaded. Coordinates are kept with z negated relative to OpenGL,
 * and every render method negates z back.
 */
using System;
using Calriren;
using RenviRio;

namespace DalneTia
{
    public class PtRtTriangle_LWL
    {
        //vertex df.
        public Vertex3f fV1, fV2, fV3;
        public Vertex2f fUV1, fUV2, fUV3;
        public Vertex3f fFaceNormal;
        public Vertex3f fN1, fN2, fN3;

        //materialprop.
        public float mU, mV;

        //flags 
        public bool hasUvs;
        /// <summary>
        /// Also forced true by preCalc, so after any initData the triangle has vertex normals,
        /// either given or copied from the face normal.
        /// </summary>
        public bool hasNormal;
        /// <summary>
        /// True only when the three given vertex normals differ; getNormal interpolates only then.
        /// </summary>
        public bool isSmoothed;

        //refractive index
        public float refractiveIndex;
        public int parentMeshIndex;
        public byte selColorR, selColorG, selColorB;

        //for adding heighfield
        public int subBBID = -1;

        public int MatID;

        public int ID; //accelleration for grid traversal

        /// <summary>
        /// Index of the axis where the face normal's absolute component is largest (0 x, 1 y, 2 z);
        /// set by preCalc.
        /// </summary>
        private int fK;
        /// <summary>
        /// Plane and inverse-edge coefficients in the projection onto the two axes other than fK;
        /// they stay zero until an initData call runs preCalc.
        /// </summary>
        private float fNu, fBnu, fNd, fNv, fBnv, fCnu, fCnv;

        /// <summary>
        /// Starts every vector at zero and the refractive index at 1; a triangle must go through
        /// initData before intersection, because only preCalc fills the projection coefficients.
        /// </summary>
        public PtRtTriangle_LWL()
        {
            fV1 = new Vertex3f(0f, 0f, 0f);
            fV2 = new Vertex3f(0f, 0f, 0f);
            fV3 = new Vertex3f(0f, 0f, 0f);
            fUV1 = new Vertex2f(0f, 0f);
            fUV2 = new Vertex2f(0f, 0f);
            fUV3 = new Vertex2f(0f, 0f);
            fFaceNormal = new Vertex3f(0f, 0f, 0f);
            fN1 = new Vertex3f(0f, 0f, 0f);
            fN2 = new Vertex3f(0f, 0f, 0f);
            fN3 = new Vertex3f(0f, 0f, 0f);

            hasUvs = false;
            hasNormal = false;
            isSmoothed = false;
            refractiveIndex = 1f;
        }

        /// <summary>
        /// isGLData marks input in OpenGL's z convention; those z values, of positions and normals,
        /// are negated into the internal convention that the render methods undo.
        /// </summary>
        public void initData(
            Vertex3f vertex1, Vertex3f vertex2, Vertex3f vertex3,
            Vertex3f normal1, Vertex3f normal2, Vertex3f normal3, bool isGLData
            )
        {
            fV1.init(ref vertex1);
            fV2.init(ref vertex2);
            fV3.init(ref vertex3);
            fN1.init(ref normal1);
            fN2.init(ref normal2);
            fN3.init(ref normal3);

            if (isGLData)
            {
                fV1.z = -fV1.z;
                fV2.z = -fV2.z;
                fV3.z = -fV3.z;
                fN1.z = -fN1.z;
                fN2.z = -fN2.z;
                fN3.z = -fN3.z;
            }

            fFaceNormal.x = (fN1.x + fN2.x + fN3.x) / 3f;
            fFaceNormal.y = (fN1.y + fN2.y + fN3.y) / 3f;
            fFaceNormal.z = (fN1.z + fN2.z + fN3.z) / 3f;

            // Exact float comparison: the triangle counts as flat only if all three normals are
            // equal in every component, so any tiny difference turns smoothing on.
            if (fN1.x == fN2.x && fN2.x == fN3.x && fN1.y == fN2.y && fN2.y == fN3.y && fN1.z == fN2.z && fN2.z == fN3.z)
            {
                isSmoothed = false;
            }
            else
            {
                isSmoothed = true;
            }

            hasUvs = false;
            hasNormal = true;

            preCalc();
        }

        /// <summary>
        /// UV-only variant: hasNormal false makes preCalc copy the face normal into all three
        /// vertex normals, and isSmoothed false keeps getNormal on the face normal.
        /// </summary>
        public void initData(
            Vertex3f vertex1, Vertex3f vertex2, Vertex3f vertex3,
            Vertex2f uv1, Vertex2f uv2, Vertex2f uv3, bool isGLData
            )
        {
            fV1.init(ref vertex1);
            fV2.init(ref vertex2);
            fV3.init(ref vertex3);
            fUV1.init(ref uv1);
            fUV2.init(ref uv2);
            fUV3.init(ref uv3);

            if (isGLData)
            {
                fV1.z = -fV1.z;
                fV2.z = -fV2.z;
                fV3.z = -fV3.z;
            }

            hasUvs = true;
            hasNormal = false;
            isSmoothed = false;

            preCalc();
        }

        public void initData(
            Vertex3f vertex1, Vertex3f vertex2, Vertex3f vertex3,
            Vertex2f uv1, Vertex2f uv2, Vertex2f uv3,
            Vertex3f normal1, Vertex3f normal2, Vertex3f normal3,
            bool isGLData
            )
        {
            fV1.init(ref vertex1);
            fV2.init(ref vertex2);
            fV3.init(ref vertex3);
            fUV1.init(ref uv1);
            fUV2.init(ref uv2);
            fUV3.init(ref uv3);
            fN1.init(ref normal1);
            fN2.init(ref normal2);
            fN3.init(ref normal3);

            if (isGLData)
            {
                fV1.z = -fV1.z;
                fV2.z = -fV2.z;
                fV3.z = -fV3.z;
                fN1.z = -fN1.z;
                fN2.z = -fN2.z;
                fN3.z = -fN3.z;
            }

            fFaceNormal.x = (fN1.x + fN2.x + fN3.x) / 3f;
            fFaceNormal.y = (fN1.y + fN2.y + fN3.y) / 3f;
            fFaceNormal.z = (fN1.z + fN2.z + fN3.z) / 3f;

            if (fN1.x == fN2.x && fN2.x == fN3.x && fN1.y == fN2.y && fN2.y == fN3.y && fN1.z == fN2.z && fN2.z == fN3.z)
            {
                isSmoothed = false;
            }
            else
            {
                isSmoothed = true;
            }

            hasUvs = true;
            hasNormal = true;

            preCalc();
        }

        /// <summary>
        /// Builds edges u = V2 - V1 and v = V3 - V1, then drops the normal's largest axis and works
        /// in the other two, which keeps the projected triangle as large as possible and the 2D
        /// solve well conditioned.
        /// </summary>
        private void preCalc()
        {
            Vertex3f u, v;
            u = new Vertex3f(fV2.x - fV1.x, fV2.y - fV1.y, fV2.z - fV1.z);
            v = new Vertex3f(fV3.x - fV1.x, fV3.y - fV1.y, fV3.z - fV1.z);

            //normal = cross(v,u).
            PtMath3d.vectorCrossProduct(ref v, ref u, out fFaceNormal);

            // The vertex normals copied here are the unnormalised cross product, since normalize
            // runs only at the end.
            if (hasNormal == false)
            {
                fN1.init(ref fFaceNormal);
                fN2.init(ref fFaceNormal);
                fN3.init(ref fFaceNormal);
            }
            hasNormal = true;

            float fn1, fn2, fn3;
            fn1 = Math.Abs(fFaceNormal.x);
            fn2 = Math.Abs(fFaceNormal.y);
            fn3 = Math.Abs(fFaceNormal.z);
            fK = 0;

            // Ties go to the later axis. Example: normal (3, 3, 1) fails fn1 > fn2, then fn2 > fn3
            // holds, so fK = 1; normal (0, 0, 5) gives fK = 2.
            if (fn1 > fn2)
            {
                if (fn1 > fn3)
                {
                    fK = 0;
                }
                else
                {
                    fK = 2;
                }
            }
            else
            {
                if (fn2 > fn3)
                {
                    fK = 1;
                }
                else
                {
                    fK = 2;
                }
            }


            // KP1 and KP2 are the two projection axes read from modulo3LookUp for fK + 1 and fK +
            // 2.
            int KP1 = PtRtTypeDefs.modulo3LookUp[fK + 1];
            int KP2 = PtRtTypeDefs.modulo3LookUp[fK + 2];

            // Divides the plane equation by the dominant normal component so its coefficient
            // becomes 1: for any point P on the plane, P[fK] + fNu*P[KP1] + fNv*P[KP2] = fNd. A
            // zero normal makes recip infinite, which float arithmetic carries on without
            // throwing.
            float recip = 1 / fFaceNormal.cell(fK);

            fNu = fFaceNormal.cell(KP1) * recip;
            fNv = fFaceNormal.cell(KP2) * recip;
            fNd = fFaceNormal.dotProduct(fV1) * recip;

            // Inverse of the 2D determinant of the projected edges; the four coefficients below
            // form the inverse matrix, mapping the hit point minus V1 straight to mU, the weight
            // along V2 - V1, and mV, the weight along V3 - V1.
            float recipDet = 1 / (v.cell(KP1) * u.cell(KP2) - v.cell(KP2) * u.cell(KP1));

            fBnu = v.cell(KP1) * recipDet;
            fBnv = -v.cell(KP2) * recipDet;
            fCnu = u.cell(KP2) * recipDet;
            fCnv = -u.cell(KP1) * recipDet;

            // Normalised only after the coefficients are derived; the ratios above do not depend
            // on the normal's length.
            fFaceNormal.normalize();
        }

        #region - normal
        /// <summary>
        /// Interpolates the vertex normals with the weights left by the latest intersection test on
        /// this triangle. Example: mU = 0.25, mV = 0.5 gives 0.25*N1 + 0.25*N2 + 0.5*N3 before
        /// normalisation.
        /// </summary>
        public Vertex3f getNormal(ref Vertex3f aPos, bool useSmoothing)
        {
            if (useSmoothing == true && isSmoothed == true)
            {
                Vertex3f smNormal = new Vertex3f(0f, 0f, 0f);
                smNormal.x = fN1.x + mU * (fN2.x - fN1.x) + mV * (fN3.x - fN1.x);
                smNormal.y = fN1.y + mU * (fN2.y - fN1.y) + mV * (fN3.y - fN1.y);
                smNormal.z = fN1.z + mU * (fN2.z - fN1.z) + mV * (fN3.z - fN1.z);
                smNormal.normalize();

                return smNormal;
            }
            else
            {
                return fFaceNormal;
            }
        }
        #endregion

        #region - material

        /// <summary>
        /// Applies the same barycentric weights to the UVs to get the texture coordinate; without
        /// an assigned diffuse texture the material's flat diffuse colour is returned.
        /// </summary>
        public Vertex3f getMatDiffuse(ref Vertex3f aPos, ref PtMaterial mat, ref PtRtTexture_LWL[] textures)
        {
            if (mat.TextureDiffuse.assigned == true)
            {
                float u = fUV1.x + mU * (fUV2.x - fUV1.x) + mV * (fUV3.x - fUV1.x);
                float v = fUV1.y + mU * (fUV2.y - fUV1.y) + mV * (fUV3.y - fUV1.y);

                return textures[mat.TextureDiffuse.textureID].getColor(u, v);
            }

            return mat.Diffuse;
        }


        #endregion

        /// <summary>
        /// Measures from the triangle's centroid to the ray origin; it ignores the ray direction
        /// and is not a hit distance.
        /// </summary>
        public float distanceFromCam(ref PtRay ray)
        {
            Vertex3f hp = new Vertex3f(0f, 0f, 0f);
            hp.x = (fV1.x + fV2.x + fV3.x) / 3;
            hp.y = (fV1.y + fV2.y + fV3.y) / 3;
            hp.z = (fV1.z + fV2.z + fV3.z) / 3;

            return hp.distanceFrom(ref ray.Origin);
        }

        #region - intersect

        /// <summary>
        /// distance is in and out: pass the nearest hit found so far, a large value at first, and
        /// it is lowered to t only when this triangle is hit closer.
        /// </summary>
        public IntersectionType intersect(ref PtRay ray, ref float distance)
        {
            int KP1 = PtRtTypeDefs.modulo3LookUp[fK + 1];
            int KP2 = PtRtTypeDefs.modulo3LookUp[fK + 2];

            // point of intersection
            float nd = 1 / (ray.Direction.cell(fK) + fNu * ray.Direction.cell(KP1) + fNv * ray.Direction.cell(KP2));
            // t is where the ray meets the plane, found by putting Origin + t*Direction into the
            // scaled plane equation; a ray parallel to the plane makes nd infinite and t infinite
            // or NaN.
            float t = (fNd - ray.Origin.cell(fK) - fNu * ray.Origin.cell(KP1) - fNv * ray.Origin.cell(KP2)) * nd;

            // Written as negated comparisons so a NaN t, which fails every comparison, counts as a
            // miss; t must be positive and strictly less than the incoming distance.
            if (!(distance > t) || !(t > 0.0f))
                return IntersectionType.IT_MISS;

            // Hit point minus V1 in the two projection axes.
            float hu = ray.Origin.cell(KP1) + t * ray.Direction.cell(KP1) - fV1.cell(KP1);
            float hv = ray.Origin.cell(KP2) + t * ray.Direction.cell(KP2) - fV1.cell(KP2);

            float u, v;
            // mU and mV are stored in the fields as each test runs, so a miss after this point can
            // still leave them changed; edges and corners count as inside. Example: mU = 0.6, mV =
            // 0.5 passes both sign checks but sums to 1.1 and misses.
            if ((u = this.mU = hv * fBnu + hu * fBnv) < 0.0)
                return IntersectionType.IT_MISS;

            if ((v = this.mV = hu * fCnu + hv * fCnv) < 0.0)
                return IntersectionType.IT_MISS;

            if (u + v > 1.0)
                return IntersectionType.IT_MISS;


            distance = t;

            // A ray running along the normal meets the back side and reports IT_INPRIM; otherwise
            // it reports IT_OUT.
            float dp = ray.Direction.dotProduct(fFaceNormal);

            if (dp > 0)
                return IntersectionType.IT_INPRIM;
            else
                return IntersectionType.IT_OUT;

        }

        //more efficient for shadows no normal-vector interpolation is necessery
        public bool intersectShadow(ref PtRay ray, ref float distance)
        {
            // Same test as intersect without the side classification; it still overwrites mU and
            // mV, so a shadow test between a hit and its shading changes the weights getNormal and
            // getMatDiffuse use.
            int KP1 = PtRtTypeDefs.modulo3LookUp[fK + 1];
            int KP2 = PtRtTypeDefs.modulo3LookUp[fK + 2];

            // point of intersection
            float nd = 1 / (ray.Direction.cell(fK) + fNu * ray.Direction.cell(KP1) + fNv * ray.Direction.cell(KP2));
            float t = (fNd - ray.Origin.cell(fK) - fNu * ray.Origin.cell(KP1) - fNv * ray.Origin.cell(KP2)) * nd;

            if (!(distance > t) || !(t > 0.0f))
                return false;

            float hu = ray.Origin.cell(KP1) + t * ray.Direction.cell(KP1) - fV1.cell(KP1);
            float hv = ray.Origin.cell(KP2) + t * ray.Direction.cell(KP2) - fV1.cell(KP2);

            float u, v;
            if ((u = this.mU = hv * fBnu + hu * fBnv) < 0.0)
                return false;

            if ((v = this.mV = hu * fCnu + hv * fCnv) < 0.0)
                return false;

            if (u + v > 1.0)
                return false;


            distance = t;
            return true;
        }
        #endregion

        #region render

        /// <summary>
        /// Negates z on the way out to restore OpenGL's convention; no normal or colour is set, so
        /// the current state applies.
        /// </summary>
        public void render()
        {
            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_TRIANGLES);

            Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);
            Tao.OpenGl.Gl.glVertex3f(fV2.x, fV2.y, -fV2.z);
            Tao.OpenGl.Gl.glVertex3f(fV3.x, fV3.y, -fV3.z);

            Tao.OpenGl.Gl.glEnd();
        }

        /// <summary>
        /// Repeating V1 closes the outline, since a line strip does not join its ends.
        /// </summary>
        public void renderLines()
        {
            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINE_STRIP);

            Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);
            Tao.OpenGl.Gl.glVertex3f(fV2.x, fV2.y, -fV2.z);
            Tao.OpenGl.Gl.glVertex3f(fV3.x, fV3.y, -fV3.z);
            Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);

            Tao.OpenGl.Gl.glEnd();
        }

        /// <summary>
        /// Uses per-vertex normals only when isSmoothed, otherwise the face normal at every vertex;
        /// normals get the same z negation as positions.
        /// </summary>
        public void renderWithNormals()
        {
            if (isSmoothed)
            {
                Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_TRIANGLES);

                Tao.OpenGl.Gl.glNormal3f(fN1.x, fN1.y, -fN1.z);
                Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);
                Tao.OpenGl.Gl.glNormal3f(fN2.x, fN2.y, -fN2.z);
                Tao.OpenGl.Gl.glVertex3f(fV2.x, fV2.y, -fV2.z);
                Tao.OpenGl.Gl.glNormal3f(fN3.x, fN3.y, -fN3.z);
                Tao.OpenGl.Gl.glVertex3f(fV3.x, fV3.y, -fV3.z);

                Tao.OpenGl.Gl.glEnd();
            }
            else
            {
                Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_TRIANGLES);

                Tao.OpenGl.Gl.glNormal3f(fFaceNormal.x, fFaceNormal.y, -fFaceNormal.z);
                Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);
                Tao.OpenGl.Gl.glNormal3f(fFaceNormal.x, fFaceNormal.y, -fFaceNormal.z);
                Tao.OpenGl.Gl.glVertex3f(fV2.x, fV2.y, -fV2.z);
                Tao.OpenGl.Gl.glNormal3f(fFaceNormal.x, fFaceNormal.y, -fFaceNormal.z);
                Tao.OpenGl.Gl.glVertex3f(fV3.x, fV3.y, -fV3.z);

                Tao.OpenGl.Gl.glEnd();
            }
        }

        /// <summary>
        /// Every vertex gets the same selColor bytes, so the whole triangle is one byte-exact
        /// colour as long as lighting and texturing do not alter it.
        /// </summary>
        public void renderForSelection()
        {
            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_TRIANGLES);

            Tao.OpenGl.Gl.glColor3ub(this.selColorR, this.selColorG, this.selColorB);
            Tao.OpenGl.Gl.glVertex3f(fV1.x, fV1.y, -fV1.z);
            Tao.OpenGl.Gl.glColor3ub(this.selColorR, this.selColorG, this.selColorB);
            Tao.OpenGl.Gl.glVertex3f(fV2.x, fV2.y, -fV2.z);
            Tao.OpenGl.Gl.glColor3ub(this.selColorR, this.selColorG, this.selColorB);
            Tao.OpenGl.Gl.glVertex3f(fV3.x, fV3.y, -fV3.z);

            Tao.OpenGl.Gl.glEnd();

        }
        #endregion

    }
}
