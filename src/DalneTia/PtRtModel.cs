/*
 * Holds a model's meshes for a ray tracer and compiles them into OpenGL display lists, together
 * with small 2D vector, bounding-box and primitive-shape helpers. Meshes come either from
 * createPlane (one quad split into two triangles) or from assignDataFromASE, which copies loader
 * meshes into slots by the id encoded in each mesh name. changeFibreLength can then move the far
 * end of every mesh along x. buildModelDLs reads meshs and a material list to record five display
 * lists, whose ids stay in the Draw* fields until clear deletes them. The static ni number format
 * is shared by every instance and is used to parse refractive indices from mesh names.
 */
using System;
using System.Globalization;

namespace DalneTia
{
	using Calriren;
	using Tao.OpenGl;
	using System.Collections;


	public class PtRtModel_LWL
	{
		/// <summary>
		/// Mesh array indexed by mesh id; buildModelDLs and changeFibreLength read every slot, so
		/// each slot must be non-null before they run.
		/// </summary>
		public PtRtMesh_LWL[] meshs;
		/// <summary>
		/// OpenGL display list ids, 0 meaning none; buildModelDLs assigns fresh ids to all five
		/// without deleting earlier ones, and clear is what releases them.
		/// </summary>
		public int DrawDL;
		public int DrawDLWithMat;
		public int DrawDLWithMatAlpha;
		public int DrawDL_Lines;
		public int DrawDLWithMatBlend;

		/// <summary>
		/// Static, so each new model resets it and every instance parses with the same separator.
		/// </summary>
		public static NumberFormatInfo ni;


		/// <summary>
		/// Starts with no meshes and no display lists, then fixes '.' as the decimal separator for
		/// later parsing.
		/// </summary>
		public PtRtModel_LWL()
		{
			clear();

			/*
			Get the default separator
			*/
			setDecimalSeparator(".");
		}

		#region utils


		/// <summary>
		/// Copies the installed UI culture's number format and changes only its decimal separator,
		/// so "1.5" parses as one and a half on any machine culture.
		/// </summary>
		private void setDecimalSeparator(string separator)
		{
			System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InstalledUICulture;
			ni = (NumberFormatInfo)ci.NumberFormat.Clone();

			/*
			Set the decimal separator
			*/
			ni.NumberDecimalSeparator = separator;        
		}

		#endregion

		/// <summary>
		/// Deletes only ids above 0 and then zeroes them, so a second call deletes nothing twice.
		/// </summary>
		public void clear()
		{
			meshs = null;

			if(DrawDL > 0)
			{
				Gl.glDeleteLists(DrawDL,1);
			}
			DrawDL = 0;

			if(DrawDLWithMat > 0)
			{
				Gl.glDeleteLists(DrawDLWithMat,1);
			}
			DrawDLWithMat = 0;

			if(DrawDLWithMatAlpha > 0)
			{
				Gl.glDeleteLists(DrawDLWithMatAlpha,1);
			}
			DrawDLWithMatAlpha = 0;

			if(DrawDL_Lines > 0)
			{
				Gl.glDeleteLists(DrawDL_Lines,1);
			}
			DrawDL_Lines = 0;

			if(DrawDLWithMatBlend > 0)
			{
				Gl.glDeleteLists(DrawDLWithMatBlend,1);
			}
			DrawDLWithMatBlend = 0;
		}


		/// <summary>
		/// Replaces meshs with one mesh of two triangles, (p1,p2,p3) and (p1,p3,p4), so the quad's
		/// corners get texture coordinates p1=(0,0), p2=(1,0), p3=(1,1), p4=(0,1). Both use
		/// material 0, and any existing display lists are left as they are.
		/// </summary>
		public void createPlane(Vertex3f p1,Vertex3f p2,Vertex3f p3,Vertex3f p4)
		{
			Vertex3f c1 = new Vertex3f();
			Vertex3f c2 = new Vertex3f();
			Vertex3f c3 = new Vertex3f();
			Vertex2f t1 = new Vertex2f();
			Vertex2f t2 = new Vertex2f();
			Vertex2f t3 = new Vertex2f();

			meshs = new PtRtMesh_LWL[1];			
			meshs[0] = new PtRtMesh_LWL();
			meshs[0].initData(0,2);
			
			c1.init(ref p1);c2.init(ref p2);c3.init(ref p3);
			t1.init(0,0);t2.init(1,0);t3.init(1,1);
			meshs[0].triangles[0].initData(c1,c2,c3,t1,t2,t3,false);
			meshs[0].triangles[0].MatID = 0;

			meshs[0].triangles[1] = new PtRtTriangle_LWL();
			c1.init(ref p1);c2.init(ref p3);c3.init(ref p4);
			t1.init(0,0);t2.init(1,1);t3.init(0,1);
			meshs[0].triangles[1].initData(c1,c2,c3,t1,t2,t3,false);
			meshs[0].triangles[1].MatID = 0;
		}

		/// <summary>
		/// Moves every vertex near a mesh's maximum x to x = newLength, stretching or shortening
		/// that end while other vertices keep their place.
		/// </summary>
		public void changeFibreLength(float newLength)
		{
			Vertex3f v1 = new Vertex3f();
			Vertex3f v2 = new Vertex3f();
			Vertex3f v3 = new Vertex3f();
			Vertex3f n1 = new Vertex3f();
			Vertex3f n2 = new Vertex3f();
			Vertex3f n3 = new Vertex3f();
			
			
			foreach(PtRtMesh_LWL m in meshs)
			{
				// Threshold 5 units below the box maximum: with max x 100, a vertex at x 97 moves
				// to newLength, while one at 90 stays put.
				float min_x = m.BB.fMaxVertex.x - 5.0f;
				for(int i = 0; i < m.triangles.Length; i++)
				{
					v1.init(m.triangles[i].fV1);
					v2.init(m.triangles[i].fV2);
					v3.init(m.triangles[i].fV3);
					
					n1.init(m.triangles[i].fN1);
					n2.init(m.triangles[i].fN2);
					n3.init(m.triangles[i].fN3);
					
					if(v1.x >= min_x)v1.x = newLength;
					if(v2.x >= min_x)v2.x = newLength;
					if(v3.x >= min_x)v3.x = newLength;
					
					// The triangle is rebuilt from the edited copies; v1..v3 are copies of its
					// vertices, so the triangle only changes here.
					m.triangles[i].initData(v1, v2, v3, n1, n2, n3, false);
				}
				// The box's max x is set directly to the new length, then its corners are rebuilt
				// from it.
				m.BB.fMaxVertex.x = newLength;
				m.BB.generateBoundingBox();
			}
		}

		/// <summary>
		/// Returns false when a slot stays empty: a mesh id missing or out of range, or two meshes
		/// with the same id.
		/// </summary>
		public bool assignDataFromASE(ref LansaTor.PtAseLoader3_LWL loader,int matOffset)
		{
			int numMeshes = 0;
			int numDrawTriangles = 0;
			string[] matStringData;
			float matRI = 1.0f;
			int meshId = 0;

			/*
			Count the number of meshes to know how many meshes to create
			*/
			foreach(LansaTor.PtMesh_LWL m in loader.fGlMeshs)
			{
				numMeshes++;
			}

			// One slot per loader mesh; a slot is filled only if some loader mesh has that slot's
			// index as its id.
			meshs = new PtRtMesh_LWL[numMeshes];

			/*
			Now that we have the information, let's assign the data to each buffer
			*/
			for(int j = 0; j < numMeshes; j++)
			{
				// Slot j takes the first loader mesh whose id is j and that has at least one
				// triangle. The break stops later meshs with the same id from overwriting it, so
				// another slot then has no match and stays null.
				foreach(LansaTor.PtMesh_LWL m in loader.fGlMeshs)
				{
					// A name must split on '_' into exactly three parts, e.g. "glass_2_1.5" gives
					// id 2 and index 1.5; any other name keeps id 0 and index 1.0.
					string matName = m.Name;
					matStringData = matName.Split( new Char [] {'_'} );	
					matRI = 1.0f;
					meshId = 0;

					try
					{
						if(matStringData.Length == 3)
						{
							/*
							The second stringData value refers to the mesh id, and the third one
							to the refractive index
							*/
							meshId = Convert.ToInt32(matStringData[1]);
							// Parsed with ni, so '.' is the separator; if this throws after the id
							// parsed, the mesh keeps its parsed id but refractive index 1.0, since
							// the catch swallows the error.
							matRI = (float)Convert.ToDouble(matStringData[2], ni);
						}
					}catch{;}

					if(meshId == j)
					{
						// Integer division drops leftover vertices: 10 draw vertices give 3
						// triangles. A mesh with under 3 vertices gives 0 and is skipped, so the
						// search goes on to the next loader mesh.
						numDrawTriangles = m.numDrawVertices/3;

						if(numDrawTriangles != 0)
						{
							meshs[j] = new PtRtMesh_LWL();
							meshs[j].initData(m.Matref + matOffset, numDrawTriangles);
							meshs[j].refractiveIndex = matRI;
							meshs[j].meshId = meshId;

							/*
							Handle the case where the triangles from this mesh don't have texture
							coordinates.
							*/
							for(int i = 0; i < numDrawTriangles; i++)
							{
								// Meshes with texture coordinates use the overload that also takes
								// UVs; every triangle keeps the mesh's material, index and id so a
								// ray hit can be traced back to it.
								if(m.numDrawUVs > 0)
								{
									meshs[j].triangles[i] = new PtRtTriangle_LWL();
									meshs[j].triangles[i].initData(m.drawVertices[i*3], m.drawVertices[i*3+1], m.drawVertices[i*3+2],
													m.drawUVs[i*3], m.drawUVs[i*3+1], m.drawUVs[i*3+2],
													m.drawNormals[i*3], m.drawNormals[i*3+1], m.drawNormals[i*3+2],true);
									meshs[j].triangles[i].MatID = m.Matref + matOffset;
									meshs[j].triangles[i].refractiveIndex = matRI;
									meshs[j].triangles[i].parentMeshIndex = meshId;
								}
								else
								{
									meshs[j].triangles[i] = new PtRtTriangle_LWL();
									meshs[j].triangles[i].initData(m.drawVertices[i*3], m.drawVertices[i*3+1], m.drawVertices[i*3+2],
													m.drawNormals[i*3], m.drawNormals[i*3+1], m.drawNormals[i*3+2],true);
									meshs[j].triangles[i].MatID = m.Matref + matOffset;
									meshs[j].triangles[i].refractiveIndex = matRI;
									meshs[j].triangles[i].parentMeshIndex = meshId;
								}
							}
							
							/*
								Build a bounding box for this mesh
							*/
							meshs[j].BB.startMinMaxCapture(ref m.drawVertices[0]);
							// The box covers every entry of drawVertices, including any leftover
							// vertices beyond the last whole triangle.
							for(int i = 1; i < m.drawVertices.Length; i++)
							{
								meshs[j].BB.addMinMaxCapture(ref m.drawVertices[i]);
							}
							meshs[j].BB.generateBoundingBox();
							break;
						}
					}
				}			
			}
			// True only when no slot is null; an empty loader gives an empty array and so true.
			return Array.IndexOf(meshs, null) < 0;
		}

		/// <summary>
		/// Records five lists from meshs, using each mesh's MatID as an index into matList, so
		/// every slot must be filled and every MatID must be in range. Each per-material list
		/// resets diffuse and color to opaque white after every mesh, so material state does not
		/// leak into later drawing.
		/// </summary>
		public void buildModelDLs(ref ArrayList matList)
		{
			/*
			****************
			1. DrawDL -> Without material, used for the tracer ray
			****************
			*/
			DrawDL = Gl.glGenLists(1);
			Gl.glNewList(DrawDL,Gl.GL_COMPILE);
			for(int k = 0; k < meshs.Length; ++k)
			{
				for(int i = 0; i < meshs[k].triangles.Length; i++)
				{
					meshs[k].triangles[i].render();
				}
			}
			Gl.glEndList();

			/*
			****************
			2. DrawDLWithMat -> With material
			****************
			*/
			PtMaterial mat;
			float[] defMat = new float[]{1.0f,1.0f,1.0f, 1.0f};
			float[] glMat = new float[]{0.0f,0.0f,0.0f, 0.0f};
			DrawDLWithMat = Gl.glGenLists(1);
			Gl.glNewList(DrawDLWithMat,Gl.GL_COMPILE);
			for(int k = 0; k < meshs.Length; ++k)
			{
				// Material state is still recorded for transparent meshes, but only meshes with
				// Transparency 0 emit geometry here.
				mat = (PtMaterial)matList[meshs[k].MatID];
				glMat[0] = mat.Diffuse.x;
				glMat[1] = mat.Diffuse.y;
				glMat[2] = mat.Diffuse.z;
				glMat[3] = 1.0f;
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, glMat);
				Gl.glColor4f(glMat[0],glMat[1],glMat[2],glMat[3]);
				if(mat.Transparency == 0)
				{
					for(int i = 0; i < meshs[k].triangles.Length; i++)
					{
						meshs[k].triangles[i].renderWithNormals();
					}
				}
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, defMat);
				Gl.glColor4f(1.0f,1.0f,1.0f,1.0f);
			}
			Gl.glEndList();

			
			/*
			****************
			3. DrawDLWithMatAlpha -> With material, transparent triangles
			****************
			*/
			DrawDLWithMatAlpha = Gl.glGenLists(1);
			Gl.glNewList(DrawDLWithMatAlpha,Gl.GL_COMPILE);
			for(int k = 0; k < meshs.Length; ++k)
			{
				mat = (PtMaterial)matList[meshs[k].MatID];
				glMat[0] = mat.Diffuse.x;
				glMat[1] = mat.Diffuse.y;
				glMat[2] = mat.Diffuse.z;
				// Alpha is the inverse of transparency: Transparency 0.3 gives alpha 0.7.
				glMat[3] = 1.0f-mat.Transparency;
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, glMat);
				Gl.glColor4f(glMat[0],glMat[1],glMat[2],glMat[3]);
				if(mat.Transparency > 0)
				{
					for(int i = 0; i < meshs[k].triangles.Length; i++)
					{
						meshs[k].triangles[i].renderWithNormals();
					}
				}
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, defMat);
				Gl.glColor4f(1.0f,1.0f,1.0f,1.0f);
			}
			Gl.glEndList();

			/*
			****************
			4. DrawDLWithMatBlend -> With material, opaque triangles at half alpha
			****************
			*/
			DrawDLWithMatBlend = Gl.glGenLists(1);
			Gl.glNewList(DrawDLWithMatBlend,Gl.GL_COMPILE);
			for(int k = 0; k < meshs.Length; ++k)
			{
				mat = (PtMaterial)matList[meshs[k].MatID];
				glMat[0] = mat.Diffuse.x;
				glMat[1] = mat.Diffuse.y;
				glMat[2] = mat.Diffuse.z;
				// Same opaque meshes as DrawDLWithMat, but with alpha fixed at 0.5 whatever the
				// material says.
				glMat[3] = .5f;
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, glMat);
				Gl.glColor4f(glMat[0],glMat[1],glMat[2],glMat[3]);
				if(mat.Transparency == 0)
				{
					for(int i = 0; i < meshs[k].triangles.Length; i++)
					{
						meshs[k].triangles[i].renderWithNormals();
					}
				}
				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, defMat);
				Gl.glColor4f(1.0f,1.0f,1.0f,1.0f);
			}
			Gl.glEndList();


			/*
			****************
			5. DrawDL_Lines -> Without material, triangle outlines
			****************
			*/
			DrawDL_Lines = Gl.glGenLists(1);
			Gl.glNewList(DrawDL_Lines,Gl.GL_COMPILE);
			for(int k = 0; k < meshs.Length; ++k)
			{
				for(int i = 0; i < meshs[k].triangles.Length; i++)
				{
					meshs[k].triangles[i].renderLines();
				}
			}
			Gl.glEndList();

		}
	}
}



namespace Calriren
{
	#region START OF BASIC TYPES

	/// <summary>
	/// Two-component float vector with in-place setters and component-wise operators; as a struct
	/// it is copied on assignment, so init calls change only the copy they are made on.
	/// </summary>
	[System.Serializable]
	public struct Vertex2f
	{
		public float x, y;

		/*
		#######################
		1. constructors
		#######################
		*/
		public Vertex2f(float X,float Y){x=X;y=Y;}
		public Vertex2f(Vertex2f v){x=v.x;y=v.y;}
		
		/*
		#######################
		2. my functions
		#######################
		*/

		/*
		Set values to 0.0f
		*/
		public void init(){
			this.x = 0.0f;
			this.y = 0.0f;
		}
		
		/*
		Set values to x,y
		*/
		public void init(float X,float Y){
			this.x = X;
			this.y = Y;
		}
		
		/*
		Set values to x,y
		*/
		public void init(double X,double Y){
			this.x = (float)X;
			this.y = (float)Y;
		}
		
		/*
		Set the current values to the new vertex values
		*/
		public void init(ref Vertex2f v){
			this.x = v.x;
			this.y = v.y;
		}
		
		/*
		Check if two vertices are equal
		*/
		public bool isEqual(ref Vertex2f v){
			if((this.x == v.x) && (this.y == v.y))return true;
			return false;
		}
		
		/*
		Calculate the distance between two points
		*/
		public float distanceFrom(ref Vertex2f v){
			return (float)(Math.Sqrt( (v.x - x)*(v.x - x) +
				(v.y - y)*(v.y - y)));
		}
		
		/*
		dotProduct of the vector with itself
		*/
		public float squareDot()
		{
			return this.x*this.x + this.y*this.y;
		}

		/*
		dotProduct for vector a = this , v = b
		*/
		public float dotProduct(Vertex2f v)
		{
			return this.x*v.x + this.y*v.y;
		}
		
		/*
		Make this vector a unit vector
		*/
		public void normalize(){
			// A zero vector is left unchanged instead of being divided by zero.
			float magnitude = (float)Math.Sqrt(x*x + y*y);
			if(magnitude > 0.0f)
			{
				this.x /= magnitude;
				this.y /= magnitude;
			}
		}
		
		/*
		Get the magnitude of the vector
		*/
		public float length(){
			return (float)Math.Sqrt(x*x + y*y);
		}

		
		/*
		#######################
		3. operators
		#######################
		*/
		public float cell(int id)
		{
			// Index 0 is x and 1 is y; any other index throws.
			switch(id)
			{
				case 0:
					return x;
				case 1:
					return y;
				default:
					throw new Exception("Vertex out of Range");
			}
		}
		public static Vertex2f operator +(Vertex2f v1,Vertex2f v2){
			return new Vertex2f(v1.x+v2.x,v1.y+v2.y);
		}
		public static Vertex2f operator -(Vertex2f v1,Vertex2f v2){
			return new Vertex2f(v1.x-v2.x,v1.y-v2.y);
		}
		/// <summary>
		/// Multiplies x and y component-wise and ignores the 3D vector's z.
		/// </summary>
		public static Vertex2f operator *(Vertex2f v1,Vertex3f v2){
			return new Vertex2f(v1.x*v2.x,v1.y*v2.y);
		}
		/// <summary>
		/// Float division: a zero component gives infinity or NaN, not an exception.
		/// </summary>
		public static Vertex2f operator /(Vertex2f v1,Vertex2f v2){
			return new Vertex2f(v1.x/v2.x,v1.y/v2.y);
		}
		
		public static Vertex2f operator +(float v,Vertex2f v2){
			return new Vertex2f(v+v2.x,v+v2.y);
		}
		/// <summary>
		/// The scalar is on the left, so 1 - (0.25, 0.5) gives (0.75, 0.5).
		/// </summary>
		public static Vertex2f operator -(float v,Vertex2f v2){
			return new Vertex2f(v-v2.x,v-v2.y);
		}
		public static Vertex2f operator *(float v,Vertex2f v2){
			return new Vertex2f(v*v2.x,v*v2.y);
		}
		public static Vertex2f operator /(float v,Vertex2f v2){
			return new Vertex2f(v/v2.x,v/v2.y);
		}
		
		public static Vertex2f operator +(Vertex2f v2,float v){
			return new Vertex2f(v2.x+v,v2.y+v);
		}
		public static Vertex2f operator -(Vertex2f v2,float v){
			return new Vertex2f(v2.x-v,v2.y-v);
		}
		public static Vertex2f operator *(Vertex2f v2,float v){
			return new Vertex2f(v2.x*v,v2.y*v);
		}
		public static Vertex2f operator /(Vertex2f v2,float v){
			return new Vertex2f(v2.x/v,v2.y/v);
		}
	}
	#endregion

	
	/// <summary>
	/// Axis-aligned box whose eight corners are rebuilt from a min and max vertex; BBox is null
	/// until initBB has run, and showBoundingBox reads it.
	/// </summary>
	public class PtBoundingBox
	{
		private Vertex3f fMinVertex;
		private Vertex3f fMaxVertex;

		public Vertex3f[] BBox;

		public PtBoundingBox()
		{
			this.fMinVertex = new Vertex3f();
			this.fMaxVertex = new Vertex3f();
		}

		/// <summary>
		/// Finds the per-axis minimum and maximum over four points separately, so the min and max
		/// corners need not be any of the inputs.
		/// </summary>
		public void initBB(ref Vertex3f v1,ref Vertex3f v2,ref Vertex3f v3,ref Vertex3f v4)
		{
			/*
			---------------------------
			1. Get the current min/max
			---------------------------
			*/
			this.fMinVertex.x = v1.x;
			if(v2.x < this.fMinVertex.x)this.fMinVertex.x = v2.x;
			if(v3.x < this.fMinVertex.x)this.fMinVertex.x = v3.x;
			if(v4.x < this.fMinVertex.x)this.fMinVertex.x = v4.x;
			this.fMinVertex.y = v1.y;
			if(v2.y < this.fMinVertex.y)this.fMinVertex.y = v2.y;
			if(v3.y < this.fMinVertex.y)this.fMinVertex.y = v3.y;
			if(v4.y < this.fMinVertex.y)this.fMinVertex.y = v4.y;
			this.fMinVertex.z = v1.z;
			if(v2.z < this.fMinVertex.z)this.fMinVertex.z = v2.z;
			if(v3.z < this.fMinVertex.z)this.fMinVertex.z = v3.z;
			if(v4.z < this.fMinVertex.z)this.fMinVertex.z = v4.z;
			
			this.fMaxVertex.x = v1.x;
			if(v2.x > this.fMaxVertex.x)this.fMaxVertex.x = v2.x;
			if(v3.x > this.fMaxVertex.x)this.fMaxVertex.x = v3.x;
			if(v4.x > this.fMaxVertex.x)this.fMaxVertex.x = v4.x;
			this.fMaxVertex.y = v1.y;
			if(v2.y > this.fMaxVertex.y)this.fMaxVertex.y = v2.y;
			if(v3.y > this.fMaxVertex.y)this.fMaxVertex.y = v3.y;
			if(v4.y > this.fMaxVertex.y)this.fMaxVertex.y = v4.y;
			this.fMaxVertex.z = v1.z;
			if(v2.z > this.fMaxVertex.z)this.fMaxVertex.z = v2.z;
			if(v3.z > this.fMaxVertex.z)this.fMaxVertex.z = v3.z;
			if(v4.z > this.fMaxVertex.z)this.fMaxVertex.z = v4.z;
			
			/*
			--------------------------
			2. Set the bounding box points
			--------------------------
			*/
			this.generateBoundingBox();
		}

		/// <summary>
		/// Corners 0 to 3 run round the face at min z: (min,min), (max,min), (max,max), (min,max)
		/// in x,y; corners 4 to 7 repeat that order at max z.
		/// </summary>
		private void generateBoundingBox()
		{
			/*
			Build the bounding box vertices 
			*/
			this.BBox = new Vertex3f[8];
			for(int i = 0; i < 8; i++)
			{
				this.BBox[i] = new Vertex3f();
			}
			this.BBox[0].x = this.fMinVertex.x;
			this.BBox[0].y = this.fMinVertex.y;
			this.BBox[0].z = this.fMinVertex.z;

			this.BBox[1].x = this.fMaxVertex.x;
			this.BBox[1].y = this.fMinVertex.y;
			this.BBox[1].z = this.fMinVertex.z;

			this.BBox[2].x = this.fMaxVertex.x;
			this.BBox[2].y = this.fMaxVertex.y;
			this.BBox[2].z = this.fMinVertex.z;

			this.BBox[3].x = this.fMinVertex.x;
			this.BBox[3].y = this.fMaxVertex.y;
			this.BBox[3].z = this.fMinVertex.z;

			this.BBox[4].x = this.fMinVertex.x;
			this.BBox[4].y = this.fMinVertex.y;
			this.BBox[4].z = this.fMaxVertex.z; 

			this.BBox[5].x = this.fMaxVertex.x;
			this.BBox[5].y = this.fMinVertex.y;
			this.BBox[5].z = this.fMaxVertex.z;

			this.BBox[6].x = this.fMaxVertex.x;
			this.BBox[6].y = this.fMaxVertex.y;
			this.BBox[6].z = this.fMaxVertex.z; 

			this.BBox[7].x = this.fMinVertex.x;
			this.BBox[7].y = this.fMaxVertex.y;
			this.BBox[7].z = this.fMaxVertex.z; 
		}

		/// <summary>
		/// Draws the two z faces as closed line strips, then the four edges joining them (0-4, 3-7,
		/// 1-5, 2-6), in red, and ends by restoring white.
		/// </summary>
		public void showBoundingBox()
		{
			Tao.OpenGl.Gl.glColor4f(1.0f,0.0f,0.0f,1.0f);
			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINE_STRIP);
				Tao.OpenGl.Gl.glVertex3f(BBox[0].x,BBox[0].y,BBox[0].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[1].x,BBox[1].y,BBox[1].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[2].x,BBox[2].y,BBox[2].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[3].x,BBox[3].y,BBox[3].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[0].x,BBox[0].y,BBox[0].z);
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINE_STRIP);
				Tao.OpenGl.Gl.glVertex3f(BBox[4].x,BBox[4].y,BBox[4].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[5].x,BBox[5].y,BBox[5].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[6].x,BBox[6].y,BBox[6].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[7].x,BBox[7].y,BBox[7].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[4].x,BBox[4].y,BBox[4].z);
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
				Tao.OpenGl.Gl.glVertex3f(BBox[0].x,BBox[0].y,BBox[0].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[4].x,BBox[4].y,BBox[4].z);
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
				Tao.OpenGl.Gl.glVertex3f(BBox[3].x,BBox[3].y,BBox[3].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[7].x,BBox[7].y,BBox[7].z);
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
				Tao.OpenGl.Gl.glVertex3f(BBox[1].x,BBox[1].y,BBox[1].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[5].x,BBox[5].y,BBox[5].z);
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
				Tao.OpenGl.Gl.glVertex3f(BBox[2].x,BBox[2].y,BBox[2].z);
				Tao.OpenGl.Gl.glVertex3f(BBox[6].x,BBox[6].y,BBox[6].z);
			Tao.OpenGl.Gl.glEnd();
			Tao.OpenGl.Gl.glColor4f(1.0f,1.0f,1.0f,1.0f);
		}
	}
	public static class Pt3dObjects
	{
		/// <summary>
		/// Builds a sphere centred at the origin and records it as one display list of quads.
		/// </summary>
		public static void buildSphereDL(float radius, int parts,out int displayList)
		{
			float[] vertices;
			Pt3dObjects.createSphere(radius, parts, 0.0f, 0.0f, 0.0f, out vertices);
			displayList = Tao.OpenGl.Gl.glGenLists(1);
			Tao.OpenGl.Gl.glNewList(displayList,Tao.OpenGl.Gl.GL_COMPILE);
			// Each quad takes 12 floats, four vertices of x, y, z.
			for(int i = 0; i < vertices.Length; i+=12)
			{
				Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_QUADS);
				Tao.OpenGl.Gl.glVertex3f(vertices[i  ],vertices[i+1],vertices[i+2]);
				Tao.OpenGl.Gl.glVertex3f(vertices[i+3],vertices[i+4],vertices[i+5]);
				Tao.OpenGl.Gl.glVertex3f(vertices[i+6],vertices[i+7],vertices[i+8]);
				Tao.OpenGl.Gl.glVertex3f(vertices[i+9],vertices[i+10],vertices[i+11]);
				Tao.OpenGl.Gl.glEnd();

			}
			Tao.OpenGl.Gl.glEndList();
		}

		private static void createSphere(float radius, 
			int parts, 
			float posX, float posY, float posZ,
			out float[] vertices)
		{
			Vertex3f[,] sphere = new Vertex3f[parts+1,parts+1];
			
			float var_x, var_y;
			
			//Calculate the step values. 2PI = 360 degrees
			float partAngle		= ((float)Math.PI * 2.0f)/parts;
			// The polar step covers pi while the azimuth step covers 2 pi; with parts 4 these are
			// pi/4 and pi/2.
			float partAngleH	= (float)Math.PI/parts;
			for(int i = 0; i <= parts; i++){
				for(int j = 0; j <= parts; j++){

					//Create the sphere vertex's
					var_x = j * partAngle;
					var_y = i * partAngleH;
					
					// y follows the polar angle only, so row i 0 is the top point (0, r, 0) and
					// row parts is the bottom; column parts lands on angle 2 pi, the same as
					// column 0, which closes the seam.
					sphere[j,i].x = radius * (float)Math.Sin(var_x) * (float)Math.Sin(var_y) + posX;
					sphere[j,i].z = radius * (float)Math.Cos(var_x) * (float)Math.Sin(var_y) + posZ;
					sphere[j,i].y = radius * (float)Math.Cos(var_y) + posY;
				}
			}
			
			int cont = 0;
			// parts by parts quads of 12 floats: parts 4 gives 16 quads and 192 floats.
			vertices = new float[parts*parts*12]; 
			for(int i = 0; i < parts; i++){
				for(int j = 0; j < parts; j++){
					// Each quad goes through the corners (j, i+1), (j+1, i+1), (j+1, i), (j, i) of
					// one grid cell.
					vertices[cont] = sphere[j  , (i+1)].x; cont++;
					vertices[cont] = sphere[j  , (i+1)].y; cont++;
					vertices[cont] = sphere[j  , (i+1)].z; cont++;
					//
					vertices[cont] = sphere[j+1, (i+1)].x; cont++;
					vertices[cont] = sphere[j+1, (i+1)].y; cont++;
					vertices[cont] = sphere[j+1, (i+1)].z; cont++;
					//
					vertices[cont] = sphere[j+1, i].x; cont++;
					vertices[cont] = sphere[j+1, i].y; cont++;
					vertices[cont] = sphere[j+1, i].z; cont++;
					//
					vertices[cont] = sphere[j  , i].x; cont++;
					vertices[cont] = sphere[j  , i].y; cont++;
					vertices[cont] = sphere[j  , i].z; cont++;
				}
			}
		}

		/// <summary>
		/// Records a grid on the y = 0 plane extending from the origin towards +x and -z as one
		/// display list of lines.
		/// </summary>
		public static void createGrid(float sizeX, float sizeZ, float steps, out int displayList)
		{
			displayList = Tao.OpenGl.Gl.glGenLists(1);
			Tao.OpenGl.Gl.glNewList(displayList,Tao.OpenGl.Gl.GL_COMPILE);
			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
			// The loop bounds and step are cast to int, so with sizeX 10.5 and steps 2 lines are
			// drawn at x = 0, 2, ..., 10.
			for(int i = 0; i <= (int)sizeX; i+=(int)steps)
			{
				Tao.OpenGl.Gl.glVertex3f(i,0,0);
				Tao.OpenGl.Gl.glVertex3f(i,0,-sizeZ);
			}
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
			for(int i = 0; i <= (int)sizeZ; i+=(int)steps)
			{
				Tao.OpenGl.Gl.glVertex3f(0,0,-i);
				Tao.OpenGl.Gl.glVertex3f(sizeX,0,-i);
			}
			Tao.OpenGl.Gl.glEnd();

			Tao.OpenGl.Gl.glEndList();
		}
	}
}
