/*
 * Holds an axis-aligned box given by a min and a max corner, builds those corners from vertices,
 * works out a center, a half-size and a two-entry bounds array from them, and tests the box
 * against rays, other boxes and triangles. The corners are set by initBB, by
 * setMinVertex/setMaxVertex, or by startMinMaxCapture followed by addMinMaxCapture calls.
 * generateBoundingBox must run after that and before any intersection test or
 * showCenterAndExtends, because those read only bounds, Center and HalfSize. The box also carries
 * its assigned triangles, either as indices in iSubTriangleList or as objects in subTriangleList,
 * and can draw itself and them with OpenGL, negating z on every vertex it sends. The ray tests
 * keep their per-axis distances in instance fields, so each call overwrites the previous values.
 */
using System;
using RenviRio;
using Tao.OpenGl;
using Calriren;
using System.Collections;

namespace DalneTia{

	/// <summary>
	/// Summary description for BoundingBox.
	/// </summary>
	public class PtBoundingBoxRt_LWL
	{
		/// <summary>
		/// Smallest x, y and z gathered so far; together with fMaxVertex it is the only input that
		/// generateBoundingBox reads.
		/// </summary>
		public Vertex3f fMinVertex;
		public Vertex3f fMaxVertex;
		//try make faster by instantiating these here:
		private float tmin;
		/// <summary>
		/// tmin through tzmax hold the ray's entry and exit distances per axis during a ray test;
		/// every intersect call rewrites them, so they only mean something right after such a call.
		/// </summary>
		private float tmax;
		private float tymin;
		private float tymax;
		private float tzmin;
		private float tzmax;
		
		
		/// <summary>
		/// Midpoint of the two corners, set by generateBoundingBox; intersectsBoundingBox and
		/// intersectWithTri measure everything from it.
		/// </summary>
		public Vertex3f Center;
		/// <summary>
		/// Half the extent on each axis, kept non-negative by Math.Abs in generateBoundingBox.
		/// </summary>
		public Vertex3f HalfSize;
		/// <summary>
		/// Index 0 holds the min corner and index 1 the max corner, so a ray's sign entry (which
		/// must be 0 or 1) picks the near face of each slab and 1 minus it picks the far face.
		/// </summary>
		Vertex3f[] bounds;

		/// <summary>
		/// The constructor does not allocate this array; it must be assigned with enough room
		/// before addTriX, which writes at iSubIndex and throws once iSubIndex reaches the length.
		/// </summary>
		public int[] iSubTriangleList;
		/// <summary>
		/// Number of indices written so far, which is also the next free slot.
		/// </summary>
		public int iSubIndex;
		public ArrayList subTriangleList;
		/// <summary>
		/// Counts addTri calls only; items put straight into subTriangleList are not counted.
		/// </summary>
		public int NumTris;


		/// <summary>
		/// Creates the corners and both bounds entries, so generateBoundingBox can fill bounds
		/// without allocating, but it leaves iSubTriangleList unset and Center and HalfSize unset
		/// until generateBoundingBox runs.
		/// </summary>
		public PtBoundingBoxRt_LWL()
		{					
			fMinVertex= new Vertex3f();
            fMaxVertex = new Vertex3f();
			bounds = new Vertex3f[2];			
			bounds[0]=new Vertex3f();
			bounds[1]=new Vertex3f();
			
			subTriangleList = new ArrayList();
		}
		/// <summary>
		/// Appends one triangle index and advances iSubIndex; duplicates are stored as given.
		/// </summary>
		public void addTriX(int val){
			iSubTriangleList[iSubIndex] = val;
			iSubIndex++;
		}

		public void addTri(PtRtTriangle_LWL tri){
			subTriangleList.Add(tri);
			NumTris++;
		}
	
		public void setMinVertex(Vertex3f vMin){
			fMinVertex.init(ref vMin);
		}

		public void setMaxVertex(Vertex3f vMax){
			fMaxVertex.init(ref vMax);
		}

		/// <summary>
		/// Returns a new Vertex3f constructed from the corner, not the field itself.
		/// </summary>
		public Vertex3f getMinVertex(){
			return new Vertex3f(fMinVertex);
		}
		
		public Vertex3f getMaxVertex(){
			return new Vertex3f(fMaxVertex);
		}



		/// <summary>
		/// Sets both corners to the first vertex, so later addMinMaxCapture calls only widen from
		/// there; without this call the corners keep whatever they held before.
		/// </summary>
		public void startMinMaxCapture(ref Vertex3f v){
			this.fMinVertex.init(ref v);
			this.fMaxVertex.init(ref v);
		}

		/// <summary>
		/// Widens each axis independently, so the resulting min and max corners need not be
		/// vertices that were passed in.
		/// </summary>
		public void addMinMaxCapture(ref Vertex3f v){
			if(v.x<fMinVertex.x) fMinVertex.x = v.x;
			if(v.y<fMinVertex.y) fMinVertex.y = v.y;
			if(v.z<fMinVertex.z) fMinVertex.z = v.z;
			if(v.x>fMaxVertex.x) fMaxVertex.x = v.x;
			if(v.y>fMaxVertex.y) fMaxVertex.y = v.y;
			if(v.z>fMaxVertex.z) fMaxVertex.z = v.z;
		}

		/// <summary>
		/// Takes the per-axis min and max over four vertices; for x values 3, -1, 7 and 2,
		/// fMinVertex.x becomes -1 and fMaxVertex.x becomes 7.
		/// </summary>
		public void initBB(ref Vertex3f v1, ref Vertex3f v2, ref Vertex3f v3, ref Vertex3f v4){
			
			//init min vertex
			fMinVertex.x = v1.x;
			if(v2.x<fMinVertex.x) fMinVertex.x = v2.x;
			if(v3.x<fMinVertex.x) fMinVertex.x = v3.x;
			if(v4.x<fMinVertex.x) fMinVertex.x = v4.x;
			
			fMinVertex.y = v1.y;
			if(v2.y<fMinVertex.y) fMinVertex.y = v2.y;
			if(v3.y<fMinVertex.y) fMinVertex.y = v3.y;
			if(v4.y<fMinVertex.y) fMinVertex.y = v4.y;
            
			
			fMinVertex.z = v1.z;
			if(v2.z<fMinVertex.z) fMinVertex.z = v2.z;
			if(v3.z<fMinVertex.z) fMinVertex.z = v3.z;
			if(v4.z<fMinVertex.z) fMinVertex.z = v4.z;
			
			//init max vertex
			fMaxVertex.x = v1.x;
			if(v2.x>fMaxVertex.x) fMaxVertex.x = v2.x;
			if(v3.x>fMaxVertex.x) fMaxVertex.x = v3.x;
			if(v4.x>fMaxVertex.x) fMaxVertex.x = v4.x;
			
			fMaxVertex.y = v1.y;
			if(v2.y>fMaxVertex.y) fMaxVertex.y = v2.y;
			if(v3.y>fMaxVertex.y) fMaxVertex.y = v3.y;
			if(v4.y>fMaxVertex.y) fMaxVertex.y = v4.y;
            
			
			fMaxVertex.z = v1.z;
			if(v2.z>fMaxVertex.z) fMaxVertex.z = v2.z;
			if(v3.z>fMaxVertex.z) fMaxVertex.z = v3.z;
			if(v4.z>fMaxVertex.z) fMaxVertex.z = v4.z;
            
		}

		/// <summary>
		/// Center is the per-axis midpoint and HalfSize is half the per-axis span; for x from -1 to
		/// 7, Center.x is 3 and HalfSize.x is 4.
		/// </summary>
		public void generateBoundingBox(){
	
			
			bounds[0].init(ref fMinVertex);
			bounds[1].init(ref fMaxVertex);
			
			Center = new Vertex3f();
			Center.x = (fMinVertex.x + fMaxVertex.x) / 2.0f;
			Center.y = (fMinVertex.y + fMaxVertex.y) / 2.0f;
			Center.z = (fMinVertex.z + fMaxVertex.z) / 2.0f;
			HalfSize = new Vertex3f();
			// If a corner pair is reversed, for example min x 4 and max x 2, the abs still gives a
			// half-size of 1 around the center at 3.
			HalfSize.x = Math.Abs((fMaxVertex.x - fMinVertex.x) / 2.0f);
			HalfSize.y = Math.Abs((fMaxVertex.y - fMinVertex.y) / 2.0f);
			HalfSize.z = Math.Abs((fMaxVertex.z - fMinVertex.z) / 2.0f);       
		}

		/// <summary>
		/// Draws three green lines through Center, one along each axis and each 2 times HalfSize
		/// long, with z negated as in the other draw methods.
		/// </summary>
		public void showCenterAndExtends(){
			Gl.glColor4f (0.0f,  1.0f,  0.0f,  1.0f);
			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(Center.x-HalfSize.x, Center.y, -Center.z);
			Gl.glVertex3f(Center.x+HalfSize.x, Center.y, -Center.z);
			Gl.glEnd();
			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(Center.x, Center.y-HalfSize.y, -Center.z);
			Gl.glVertex3f(Center.x, Center.y+HalfSize.y, -Center.z);
			Gl.glEnd();
			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(Center.x, Center.y, -Center.z-HalfSize.z);
			Gl.glVertex3f(Center.x, Center.y, -Center.z+HalfSize.z);
			Gl.glEnd();	
		}

		/// <summary>
		/// Boxes overlap unless they are separated on at least one axis; the comparisons are
		/// strict, so touching boxes count as intersecting, for example x ranges [-1,1] and [1,3].
		/// </summary>
		public bool intersectsBoundingBox(ref PtBoundingBoxRt_LWL bb){
		

			if(Center.x+HalfSize.x < bb.Center.x-bb.HalfSize.x ||
				Center.x-HalfSize.x > bb.Center.x+bb.HalfSize.x)
				return false;
			if(Center.y+HalfSize.y < bb.Center.y-bb.HalfSize.y ||
				Center.y-HalfSize.y > bb.Center.y+bb.HalfSize.y)
				return false;
			if(Center.z+HalfSize.z < bb.Center.z-bb.HalfSize.z ||
				Center.z-HalfSize.z > bb.Center.z+bb.HalfSize.z)
				return false;
	
				return true;
		}

		/// <summary>
		/// Draws the twelve edges: a closed rectangle at the min z and another at the max z, then
		/// four lines joining their matching corners.
		/// </summary>
		public void showBoundingBox(){
			Gl.glBegin(Gl.GL_LINE_STRIP);

			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMinVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMaxVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMaxVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMinVertex.z); 
			Gl.glEnd();

			Gl.glBegin(Gl.GL_LINE_STRIP);
			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMaxVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMinVertex.y, -fMaxVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMaxVertex.y, -fMaxVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMaxVertex.y, -fMaxVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMaxVertex.z); 
			Gl.glEnd();

			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMinVertex.y, -fMaxVertex.z);
			Gl.glEnd();

			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(fMinVertex.x, fMaxVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMinVertex.x, fMaxVertex.y, -fMaxVertex.z);
			Gl.glEnd();


			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(fMaxVertex.x, fMinVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMinVertex.y, -fMaxVertex.z);
			Gl.glEnd();

			Gl.glBegin(Gl.GL_LINES);
			Gl.glVertex3f(fMaxVertex.x, fMaxVertex.y, -fMinVertex.z); 
			Gl.glVertex3f(fMaxVertex.x, fMaxVertex.y, -fMaxVertex.z);
			Gl.glEnd();
		}

		/// <summary>
		/// Corners 0 to 3 lie at min z and corners 4 to 7 at max z, each going round min x/min y,
		/// max x/min y, max x/max y, min x/max y.
		/// </summary>
		public void showBoundingBoxSolid(){
			Vertex3f[] corners = new Vertex3f[8];
			for(int i = 0;i<8;i++){
				corners[i] = new Vertex3f();				
			}
			corners[0].x = fMinVertex.x; 
			corners[0].y = fMinVertex.y; 
			corners[0].z = fMinVertex.z; 

			corners[1].x = fMaxVertex.x; 
			corners[1].y = fMinVertex.y; 
			corners[1].z = fMinVertex.z; 

			corners[2].x = fMaxVertex.x; 
			corners[2].y = fMaxVertex.y; 
			corners[2].z = fMinVertex.z; 
	
			corners[3].x = fMinVertex.x; 
			corners[3].y = fMaxVertex.y; 
			corners[3].z = fMinVertex.z; 
		
			corners[4].x = fMinVertex.x; 
			corners[4].y = fMinVertex.y; 
			corners[4].z = fMaxVertex.z; 

			corners[5].x = fMaxVertex.x; 
			corners[5].y = fMinVertex.y; 
			corners[5].z = fMaxVertex.z; 
	
			corners[6].x = fMaxVertex.x; 
			corners[6].y = fMaxVertex.y; 
			corners[6].z = fMaxVertex.z; 

			corners[7].x = fMinVertex.x; 
			corners[7].y = fMaxVertex.y; 
			corners[7].z = fMaxVertex.z; 
		
			// Thirty-six vertices make twelve triangles, two per face, covering the min z, max z,
			// max y, min y, max x and min x faces in that order.
			Gl.glBegin(Gl.GL_TRIANGLES);

			Gl.glVertex3f(corners[0].x, corners[0].y, -corners[0].z); 
			Gl.glVertex3f(corners[1].x, corners[1].y, -corners[1].z); 
			Gl.glVertex3f(corners[2].x, corners[2].y, -corners[2].z); 
			Gl.glVertex3f(corners[0].x, corners[0].y, -corners[0].z); 
		
			Gl.glVertex3f(corners[2].x, corners[2].y, -corners[2].z); 
			Gl.glVertex3f(corners[3].x, corners[3].y, -corners[3].z); 

			Gl.glVertex3f(corners[5].x, corners[5].y, -corners[5].z); 
			Gl.glVertex3f(corners[4].x, corners[4].y, -corners[4].z); 
			Gl.glVertex3f(corners[7].x, corners[7].y, -corners[7].z); 

			Gl.glVertex3f(corners[5].x, corners[5].y, -corners[5].z); 
			Gl.glVertex3f(corners[7].x, corners[7].y, -corners[7].z); 
			Gl.glVertex3f(corners[6].x, corners[6].y, -corners[6].z); 

			Gl.glVertex3f(corners[3].x, corners[3].y, -corners[3].z); 
			Gl.glVertex3f(corners[2].x, corners[2].y, -corners[2].z); 
			Gl.glVertex3f(corners[6].x, corners[6].y, -corners[6].z); 

			Gl.glVertex3f(corners[3].x, corners[3].y, -corners[3].z); 
			Gl.glVertex3f(corners[6].x, corners[6].y, -corners[6].z); 
			Gl.glVertex3f(corners[7].x, corners[7].y, -corners[7].z); 

			Gl.glVertex3f(corners[4].x, corners[4].y, -corners[4].z); 
			Gl.glVertex3f(corners[5].x, corners[5].y, -corners[5].z); 
			Gl.glVertex3f(corners[1].x, corners[1].y, -corners[1].z); 
		
			Gl.glVertex3f(corners[4].x, corners[4].y, -corners[4].z); 
			Gl.glVertex3f(corners[1].x, corners[1].y, -corners[1].z); 
			Gl.glVertex3f(corners[0].x, corners[0].y, -corners[0].z); 

			Gl.glVertex3f(corners[1].x, corners[1].y, -corners[1].z); 
			Gl.glVertex3f(corners[5].x, corners[5].y, -corners[5].z); 
			Gl.glVertex3f(corners[6].x, corners[6].y, -corners[6].z); 

			Gl.glVertex3f(corners[1].x, corners[1].y, -corners[1].z); 
			Gl.glVertex3f(corners[6].x, corners[6].y, -corners[6].z); 
			Gl.glVertex3f(corners[2].x, corners[2].y, -corners[2].z); 

			Gl.glVertex3f(corners[4].x, corners[4].y, -corners[4].z); 
			Gl.glVertex3f(corners[0].x, corners[0].y, -corners[0].z); 
			Gl.glVertex3f(corners[3].x, corners[3].y, -corners[3].z); 

			Gl.glVertex3f(corners[4].x, corners[4].y, -corners[4].z); 
			Gl.glVertex3f(corners[3].x, corners[3].y, -corners[3].z); 
			Gl.glVertex3f(corners[7].x, corners[7].y, -corners[7].z); 
			Gl.glEnd();
		}
		
		
		/// <summary>
		/// Each item is cast to PtRtTriangle_LWL by the foreach, so anything else stored in
		/// subTriangleList throws when it is reached.
		/// </summary>
		public void renderSubTris(){
			foreach(PtRtTriangle_LWL triangle in subTriangleList){
				triangle.render();
			}
		}

		/// <summary>
		/// Slab test that divides by the direction, using its sign to choose which face is entered
		/// first; for box (0,0,0)-(1,1,1), origin (-1,0,0) and direction (1,0.5,0.25), x gives
		/// 1..2, y gives 0..2 and z gives 0..4, so the shared interval is 1..2.
		/// </summary>
		public bool intersect2(ref PtRay ray,float t0,float t1){
			if(ray.Direction.x>=0){
				tmin = (bounds[0].x - ray.Origin.x) / ray.Direction.x;
				tmax = (bounds[1].x - ray.Origin.x) / ray.Direction.x;
			}else{
				tmin = (bounds[1].x - ray.Origin.x) / ray.Direction.x;
				tmax = (bounds[0].x - ray.Origin.x) / ray.Direction.x;
			
			}
			if(ray.Direction.y>=0){
				tymin = (bounds[0].y - ray.Origin.y) / ray.Direction.y;
				tymax = (bounds[1].y - ray.Origin.y) / ray.Direction.y;
			}else{
				tymin = (bounds[1].y - ray.Origin.y) / ray.Direction.y;
				tymax = (bounds[0].y - ray.Origin.y) / ray.Direction.y;			
			}
		
			// If one axis's interval ends before the other's begins, no point of the ray lies
			// inside both slabs, so the box is missed.
			if ( (tmin > tymax) || (tymin > tmax) )
				return false;
			if (tymin > tmin)
				tmin = tymin;
			if (tymax < tmax)
				tmax = tymax;
		
			if(ray.Direction.z>=0){
			tzmin = (bounds[0].z - ray.Origin.z) / ray.Direction.z;
			tzmax = (bounds[1].z - ray.Origin.z) / ray.Direction.z;
			}else{
			
			tzmin = (bounds[1].z - ray.Origin.z) / ray.Direction.z;
			tzmax = (bounds[0].z - ray.Origin.z) / ray.Direction.z;
			
			}
		
			if ( (tmin > tzmax) || (tzmin > tmax) ) 
				return false;
			if (tzmin > tmin)
				tmin = tzmin;
			if (tzmax < tmax)
				tmax = tzmax;
		
			// Accepts the hit when the interval inside the box overlaps the open range t0 to t1,
			// not only when the entry point falls in it.
			if( (tmin < t1) && (tmax > t0) )
				return true; 
			else
				return false;

		}

		
		/// <summary>
		/// Same slab test as intersect2, but it multiplies by the ray's precomputed inverse
		/// direction and picks the faces by indexing bounds with sign; x and y do not affect the
		/// result.
		/// </summary>
		public bool intersect(int x, int y, ref PtRay r, float t0, float t1){
			tmin = (bounds[r.sign[0]].x - r.Origin.x) * r.InvDirection.x;
			tmax = (bounds[1-r.sign[0]].x - r.Origin.x) * r.InvDirection.x;
			tymin = (bounds[r.sign[1]].y - r.Origin.y) * r.InvDirection.y;
			tymax = (bounds[1-r.sign[1]].y - r.Origin.y) * r.InvDirection.y;
			
			if ( (tmin > tymax) || (tymin > tmax) )
				return false;
			if (tymin > tmin)
				tmin = tymin;
			if (tymax < tmax)
				tmax = tymax;
			tzmin = (bounds[r.sign[2]].z - r.Origin.z) * r.InvDirection.z;
			tzmax = (bounds[1-r.sign[2]].z - r.Origin.z) * r.InvDirection.z;
			if ( (tmin > tzmax) || (tzmin > tmax) ) 
				return false;
			if (tzmin > tmin)
				tmin = tzmin;
			if (tzmax < tmax)
				tmax = tzmax;
			if( (tmin < t1) && (tmax > t0) )
				return true; 
			else
				return false;
		}

		/// <summary>
		/// Same test as the overload above, also writing the point where the ray enters the box
		/// when the test passes.
		/// </summary>
		public bool intersect(int x, int y, ref PtRay r, float t0, float t1, ref Vertex3f interSectionPoint){
			tmin = (bounds[r.sign[0]].x - r.Origin.x) * r.InvDirection.x;
			tmax = (bounds[1-r.sign[0]].x - r.Origin.x) * r.InvDirection.x;
			tymin = (bounds[r.sign[1]].y - r.Origin.y) * r.InvDirection.y;
			tymax = (bounds[1-r.sign[1]].y - r.Origin.y) * r.InvDirection.y;
			
			if ( (tmin > tymax) || (tymin > tmax) )
				return false;
			if (tymin > tmin)
				tmin = tymin;
			if (tymax < tmax)
				tmax = tymax;
			tzmin = (bounds[r.sign[2]].z - r.Origin.z) * r.InvDirection.z;
			tzmax = (bounds[1-r.sign[2]].z - r.Origin.z) * r.InvDirection.z;
			if ( (tmin > tzmax) || (tzmin > tmax) ) 
				return false;
			if (tzmin > tmin)
				tmin = tzmin;
			if (tzmax < tmax)
				tmax = tzmax;
			if( (tmin < t1) && (tmax > t0) ){		
				// The point is taken at tmin along Direction; when the origin is inside the box
				// tmin is not positive, so the point is at or behind the origin.
				interSectionPoint.x = r.Origin.x + r.Direction.x*tmin;
				interSectionPoint.y = r.Origin.y + r.Direction.y*tmin;
				interSectionPoint.z = r.Origin.z + r.Direction.z*tmin;
				return true; 
			}
			else
				return false;
		}

		/// <summary>
		/// Writes the smallest and largest of three values into min and max; intersectWithTri
		/// reuses p0 and p1 as these outputs.
		/// </summary>
		private void FINDMINMAX(float x0,float x1,float x2,ref float min,ref float max){
		min = max = x0;
		if(x1<min) min=x1;
		if(x2<min) min=x2;
		if(x1>max)max = x1;
		if(x2>max)max = x2;
		}

		/// <summary>
		/// Relative to vert, which lies on the plane, picks the box corner lowest along the normal
		/// (vmin) and the highest (vmax); a normal component of zero takes the else branch, which
		/// is harmless because that component adds nothing.
		/// </summary>
		private bool planeBoxOverlap(ref Vertex3f normal, ref Vertex3f vert, ref Vertex3f maxBox){

			Vertex3f vmin = new Vertex3f(), vmax = new Vertex3f();
			if(normal.x>0.0f){
				vmin.x = -maxBox.x - vert.x;
				vmax.x = maxBox.x - vert.x;
			}else{
				vmin.x = maxBox.x - vert.x;
				vmax.x = -maxBox.x - vert.x;
			}
			if(normal.y>0.0f){
				vmin.y = -maxBox.y - vert.y;
				vmax.y = maxBox.y - vert.y;
			}else{
				vmin.y = maxBox.y - vert.y;
				vmax.y = -maxBox.y - vert.y;
			}
			if(normal.z>0.0f){
				vmin.z = -maxBox.z - vert.z;
				vmax.z = maxBox.z - vert.z;
			}
			else{
				vmin.z = maxBox.z - vert.z;
				vmax.z = -maxBox.z - vert.z;
			}
			// If even the lowest corner lies on the positive side of the plane, the whole box
			// does, so the plane misses it; otherwise the box touches the plane when the highest
			// corner reaches it.
			if(normal.dotProduct(vmin) > 0.0f) return false;
			if(normal.dotProduct(vmax) >= 0.0f) return true;

			return false;

		}
		
		/// <summary>
		/// Separating-axis test between the box and a triangle, with the triangle moved so the box
		/// center is the origin; it returns false at the first axis that separates them and true
		/// only if nine edge axes, the three box axes and the triangle's plane all fail to
		/// separate.
		/// </summary>
		public bool intersectWithTri(ref Vertex3f a_V0, ref Vertex3f a_V1, ref Vertex3f a_V2){
	
			Vertex3f v0 = new Vertex3f(), v1 = new Vertex3f(), v2 = new Vertex3f();

			Vertex3f e0 = new Vertex3f(); Vertex3f e1 = new Vertex3f(); Vertex3f e2 = new Vertex3f(); //The three edges of the triangle
			Vertex3f ln = new Vertex3f();//the normal of the triangle

			//translate triangle to AABB origin
			
			v0.x = a_V0.x-Center.x;v0.y = a_V0.y-Center.y;v0.z = a_V0.z-Center.z;
			v1.x = a_V1.x-Center.x;v1.y = a_V1.y-Center.y;v1.z = a_V1.z-Center.z;
			v2.x = a_V2.x-Center.x;v2.y = a_V2.y-Center.y;v2.z = a_V2.z-Center.z;
			
			//compute triangle edges
			e0.x = v1.x-v0.x;e0.y = v1.y-v0.y;e0.z = v1.z-v0.z;
			e1.x = v2.x-v1.x;e1.y = v2.y-v1.y;e1.z = v2.z-v1.z;
			e2.x = v0.x-v2.x;e2.y = v0.y-v2.y;e2.z = v0.z-v2.z;


			//3 tests

			//test 1, axis made up in cross-products of the coord axes and the triangle edges
		
			float min = 0.0f;
			float max = 0.0f 	;
			float p0, p1;
			float rad;
			// Each block projects onto the cross product of a box axis with an edge; the box's
			// projected radius uses the edge's absolute components, so for e0 = (0,1,0) the first
			// axis reduces to the triangle's z range tested against ±HalfSize.z.
			float fex = (float) Math.Abs(e0.cell(0));
			float fey = (float) Math.Abs( e0.cell(1));
			float fez = (float) Math.Abs(e0.cell(2));

			float fc_1 = e0.cell(2);
			float fc_2 = e0.cell(1);
			float fa_1 = fez;
			float fa_2 = fey;
			// Two of the three vertices give the same projection, because the axis is
			// perpendicular to the edge joining them, so only one of those two and the third
			// vertex are projected.
			p0 = fc_1 * v0.cell(1) - fc_2 * v0.cell(2);
			p1 = fc_1 * v2.cell(1) - fc_2 * v2.cell(2);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.y + fa_2 * this.HalfSize.z;
			if(min>rad || max<-rad) return false;

			fc_1 = e0.cell(2);
			fc_2 = e0.cell(0);
			fa_1 = fez;
			fa_2 = fex;
			p0 = -fc_1 * v0.cell(0) + fc_2 * v0.cell(2);
			p1 = -fc_1 * v2.cell(0) + fc_2 * v2.cell(2);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(2);
			if(min>rad || max<-rad) return false;

			fc_1 = e0.cell(1);
			fc_2 = e0.cell(0);
			fa_1 = fey;
			fa_2 = fex;
			p1 = fc_1 * v1.cell(0) - fc_2 * v1.cell(1);
			p0 = fc_1 * v2.cell(0) - fc_2 * v2.cell(1);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(1);
			if(min>rad || max<-rad) return false;

			
			fex = (float) Math.Abs(e1.cell(0));
			fey = (float) Math.Abs(e1.cell(1));
			fez = (float) Math.Abs(e1.cell(2));

			fc_1 = e1.cell(2);
			fc_2 = e1.cell(1);
			fa_1 = fez;
			fa_2 = fey;

			p0 = fc_1 * v0.cell(1) - fc_2 * v0.cell(2);
			p1 = fc_1 * v2.cell(1) - fc_2 * v2.cell(2);

			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.y + fa_2 * this.HalfSize.z;

			if(min>rad || max<-rad) return false;

			fc_1 = e1.cell(2);
			fc_2 = e1.cell(0);
			fa_1 = fez;
			fa_2 = fex;
			p0 = -fc_1 * v0.cell(0) + fc_2 * v0.cell(2);
			p1 = -fc_1 * v2.cell(0) + fc_2 * v2.cell(2);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(2);
			if(min>rad || max<-rad) return false;

			fc_1 = e1.cell(1);
			fc_2 = e1.cell(0);
			fa_1 = fey;
			fa_2 = fex;
			p0 = fc_1 * v0.cell(0) - fc_2 * v0.cell(1);
			p1 = fc_1 * v1.cell(0) - fc_2 * v1.cell(1);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(1);
			if(min>rad || max<-rad) return false;
	
			fex = (float) Math.Abs(e2.cell(0));
			fey = (float) Math.Abs(e2.cell(1));
			fez = (float) Math.Abs(e2.cell(2));

			fc_1 = e2.cell(2);
			fc_2 = e2.cell(1);
			fa_1 = fez;
			fa_2 = fey;
			p0 = fc_1 * v0.cell(1) - fc_2 * v0.cell(2);
			p1 = fc_1 * v1.cell(1) - fc_2 * v1.cell(2);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }		
			rad = fa_1 * this.HalfSize.cell(1) + fa_2 * this.HalfSize.cell(2);
			if(min>rad || max<-rad) return false;

			fc_1 = e2.cell(2);
			fc_2 = e2.cell(0);
			fa_1 = fez;
			fa_2 = fex;
			p0 = -fc_1 * v0.cell(0) + fc_2 * v0.cell(2);
			p1 = -fc_1 * v1.cell(0) + fc_2 * v1.cell(2);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(2);
			if(min>rad || max<-rad) return false;

			fc_1 = e2.cell(1);
			fc_2 = e2.cell(0);
			fa_1 = fey;
			fa_2 = fex;
			p1 = fc_1 * v1.cell(0) - fc_2 * v1.cell(1);
			p0 = fc_1 * v2.cell(0) - fc_2 * v2.cell(1);
			if(p0<p1){ 	min = p0; max = p1; }
			else { min = p1; max = p0; }
			rad = fa_1 * this.HalfSize.cell(0) + fa_2 * this.HalfSize.cell(1);
			if(min>rad || max<-rad) return false;

			//first test overlap in the {x,y,z}-directions
			//find min, max of the triangle each direction, and test for overlap in that direction
			//this is equal to testing against the edges of AABB whichis aligned to the tri-axes

			FINDMINMAX(v0.cell(0),v1.cell(0),v2.cell(0), ref p0, ref p1);
			// The three box axes: the triangle's range on each axis must reach into -HalfSize to
			// +HalfSize.
			if(p0>this.HalfSize.cell(0) || p1<-this.HalfSize.cell(0)) return false;
			FINDMINMAX(v0.cell(1),v1.cell(1),v2.cell(1), ref p0, ref p1);
			if(p0>this.HalfSize.cell(1) || p1<-this.HalfSize.cell(1)) return false;
			FINDMINMAX(v0.cell(2),v1.cell(2),v2.cell(2), ref p0, ref p1);
			if(p0>this.HalfSize.cell(2) || p1<-this.HalfSize.cell(2)) return false;

			//test if the box intersects the plane of the triangle
			//compute plane equation of triangle: normal*x+distance

			PtMath3d.vectorCrossProduct(ref e0, ref e1, out ln);
			
			// v0 serves as the point on the triangle's plane and HalfSize as the box corner, since
			// the box is centered at the origin after the shift.
			if(!this.planeBoxOverlap(ref ln, ref v0, ref this.HalfSize)) return false;


			return true;
		}
	}	
}
