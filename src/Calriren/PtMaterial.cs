/*
 * Describes surface materials: colour vectors, shine, transparency, refraction index, five texture
 * slots and a nested array of sub-materials. MatTexture holds one texture slot,
 * PtSubMaterialSettings one sub-material, and PtMaterial the top-level material plus helpers that
 * set colours or fold transparency into the diffuse colour. Copying runs from PtMaterial.Clone
 * into PtSubMaterialSettings.copyArray and copy, which call each other down the subMats tree,
 * while every texture slot goes through MatTexture.copyOf. Each init leaves Alpha at 1 minus
 * Transparency.
 */
using System;

namespace Calriren
{
		[Serializable()]
		public class MatTexture
		{
			public string  mapName;
			public string  fileName;
			public string  mapClass;
			public string  mapType;
			public float   mapBlur;                                       	
			public int     mapSubNo;
 			public float 	mapAmount;
 			public bool 	assigned;
 			public int 		textureID;
 			
			/// <summary>
			/// Strings start empty rather than null, and mapSubNo and textureID start at -1, so a
			/// fresh slot's strings can be compared without null checks.
			/// </summary>
			public MatTexture()
			{
				mapName = "";       
				fileName = "";
				mapClass = "";
				mapSubNo = -1;
				mapAmount = 0.0f;
				assigned = false;
				textureID = -1;
				mapBlur = 0;
				mapType = "";
			}

			internal static MatTexture copyOf(MatTexture texture)
			{
				// MemberwiseClone copies every field, and all fields here are strings or value
				// types, so assigning to the copy's fields leaves the source unchanged; a null
				// source gives null.
				return texture == null ? null : (MatTexture)texture.MemberwiseClone();
			}
		}	


	[Serializable()]
	public class PtSubMaterialSettings
	{

		public string 	MatName;         	
		public string 	MatClass;
		public Vertex3f Ambient;	      	
		public Vertex3f Diffuse;	      	
		public Vertex3f Specular;        	
		public Vertex3f Reflection;	    	
		public Vertex3f Refraction;	    	
		public float 	Shine;           	
		public float 	ShineStrenght;
		public float 	Transparency;	    	
		public float 	RefractionIndex;
		public float 	Alpha;            	
		public int 	MapSubNo;
		public MatTexture TextureDiffuse;
		public MatTexture TextureReflect;
		public MatTexture TextureShineStrength;
		public MatTexture TextureBump;
		public MatTexture TextureGeneric;
		public PtSubMaterialSettings[] subMats;
		public int 	NumSubMaterials;            	
	
		/// <summary>
		/// The Vertex3f fields are created here because init calls init on them instead of
		/// assigning new instances.
		/// </summary>
		public PtSubMaterialSettings()
		{
			Ambient = new Vertex3f(0,0,0);			       
			Diffuse = new Vertex3f(0,0,0);			      
			Specular = new Vertex3f(0,0,0);			       
			Reflection = new Vertex3f(0,0,0);		    	   
			Refraction = new Vertex3f(0,0,0);		    	   
              
			NumSubMaterials = 0;
           
			init();
		}
		
		/// <summary>
		/// Resets in place: the Vertex3f fields keep their instances, each texture slot gets a new
		/// MatTexture, and NumSubMaterials drops to 0 while subMats is left as it is.
		/// </summary>
		public void init()
		{
			MatName = "";         	
			MatClass = "";
			Ambient.init(0,0,0);	      	
			Diffuse.init(0,0,0);	      	
			Specular.init(0,0,0);        	
			Reflection.init(0,0,0);	    	
			Refraction.init(0,0,0);	    	

			Shine = 0.0f;           	
			ShineStrenght = 0.0f;
			Transparency = 0.0f;	    	
			RefractionIndex = 1.0f;
			
			TextureDiffuse = new MatTexture();
			TextureReflect = new MatTexture();
			TextureShineStrength = new MatTexture();
			TextureBump = new MatTexture();
			TextureGeneric = new MatTexture();
			
			// Transparency was set to 0 just above, so Alpha comes out as 1.
			Alpha = 1.0f - Transparency;            	
			NumSubMaterials = 0;
			MapSubNo = -1;
		}

		/// <summary>
		/// After MemberwiseClone the five texture slots and the subMats array are replaced by
		/// copies, so edits to the copy's textures or sub-materials do not reach this object;
		/// copyArray calls copy on each element, so every nesting level is copied.
		/// </summary>
		internal PtSubMaterialSettings copy()
		{
			PtSubMaterialSettings result = (PtSubMaterialSettings)MemberwiseClone();
			result.TextureDiffuse = MatTexture.copyOf(TextureDiffuse);
			result.TextureReflect = MatTexture.copyOf(TextureReflect);
			result.TextureShineStrength = MatTexture.copyOf(TextureShineStrength);
			result.TextureBump = MatTexture.copyOf(TextureBump);
			result.TextureGeneric = MatTexture.copyOf(TextureGeneric);
			result.subMats = copyArray(subMats);
			return result;
		}

		internal static PtSubMaterialSettings[] copyArray(PtSubMaterialSettings[] source)
		{
			// A null array maps to null and null entries stay null, e.g. [a, null] becomes [copy
			// of a, null].
			if(source == null) return null;
			PtSubMaterialSettings[] result = new PtSubMaterialSettings[source.Length];
			for(int i = 0; i < source.Length; i++)
				result[i] = source[i] == null ? null : source[i].copy();
			return result;
		}
		   
	}						

	
	[Serializable()]
	public class PtMaterial
	{
		
		public string  	MatName;
		public string 	MatClass;
		public Vertex3f Ambient;	      	
		public Vertex3f Diffuse;	      	
		public Vertex3f Specular;        	
		public Vertex3f Reflection;	    	
		public Vertex3f Refraction;	    	
		public float 	Shine;           	
		public float 	ShineStrenght;   
		public float 	Transparency;	    	
		public float 	RefractionIndex; 
		public float 	Alpha;	    
		public MatTexture TextureDiffuse;
		public MatTexture TextureReflect;
		public MatTexture TextureShineStrength;
		public MatTexture TextureBump;
		public MatTexture TextureGeneric;
		public PtSubMaterialSettings[] subMats;
		public int 	NumSubMaterials;            	
		public int MapNo;

		public PtMaterial()
		{
			Ambient = new Vertex3f(0,0,0);			       
			Diffuse = new Vertex3f(0,0,0);			      
			Specular = new Vertex3f(0,0,0);			       
			Reflection = new Vertex3f(0,0,0);		    	   
			Refraction = new Vertex3f(0,0,0);		    	   
			NumSubMaterials = 0;
			MapNo = -1;    
			init();
		}
		
		/// <summary>
		/// Same copy path as PtSubMaterialSettings.copy, returned as object, so callers cast to
		/// PtMaterial.
		/// </summary>
		public object Clone()
		{
			PtMaterial obj = (PtMaterial)MemberwiseClone();
			obj.TextureDiffuse = MatTexture.copyOf(TextureDiffuse);
			obj.TextureReflect = MatTexture.copyOf(TextureReflect);
			obj.TextureShineStrength = MatTexture.copyOf(TextureShineStrength);
			obj.TextureBump = MatTexture.copyOf(TextureBump);
			obj.TextureGeneric = MatTexture.copyOf(TextureGeneric);
			obj.subMats = PtSubMaterialSettings.copyArray(subMats);

			return obj;

		}
		       
		public void init()
		{
			MatName = "";         	
			MatClass = "";
			Ambient.init(0,0,0);	      	
			Diffuse.init(0,0,0);	      	
			Specular.init(0,0,0);        	
			Reflection.init(0,0,0);	    	
			Refraction.init(0,0,0);	    	

			Shine = 0.0f;           	
			ShineStrenght = 0.0f;
			Transparency = 0.0f;	    	
			RefractionIndex = 1.0f;
			
			TextureDiffuse = new MatTexture();
			TextureReflect = new MatTexture();
			TextureShineStrength = new MatTexture();
			TextureBump = new MatTexture();
			TextureGeneric = new MatTexture();
			
			Alpha = 1.0f - Transparency;
			NumSubMaterials = 0;
			MapNo = -1;     	

		}
		
		/// <summary>
		/// Changes only colours and scalars; MatName, MatClass, textures, subMats and MapNo stay.
		/// Ambient, Reflection and Refraction become zero, and Alpha ends at 1 because Transparency
		/// is set to 0 first.
		/// </summary>
		public void setMaterial(Vertex3f diffuse, Vertex3f specular)
		{
			Ambient.init(0,0,0);
			Diffuse.init(ref diffuse);	      
			Specular.init(ref specular);        
			Reflection.init(0,0,0);
			Refraction.init(0,0,0);
			Transparency = 0.0f;
			RefractionIndex = 1.0f;
			Shine = 0.0f;
        	ShineStrenght = 0.0f;	    			
        	Alpha = 1.0f - Transparency;
		}
		
		public void setMaterial(Vertex3f diffuse, Vertex3f specular, Vertex3f reflection)
		{
			Ambient.init(0,0,0);
			Diffuse.init(ref diffuse);	      
			Specular.init(ref specular);
			Reflection.init(ref reflection);
			Refraction.init(0,0,0);
			Transparency = 0.0f;
			RefractionIndex = 1.0f;

			Shine = 0.0f;           	
			ShineStrenght = 0.0f;	    					
			Alpha = 1.0f - Transparency;
		}

		/// <summary>
		/// Transparency, refraction index and shine strength come from the caller while Shine stays
		/// 0 and Ambient is zeroed; transparency 0.25 gives Alpha 0.75.
		/// </summary>
		public void setMaterial(Vertex3f diffuse, Vertex3f specular, Vertex3f reflection, 
								Vertex3f refraction, float shineStrenght, float transparency, float refractionIndex)
		{
			Ambient.init(0,0,0);
			Diffuse.init(ref diffuse);	      
			Specular.init(ref specular);
			Reflection.init(ref reflection);
			Refraction.init(ref refraction);
			
			Transparency = transparency;
			RefractionIndex = refractionIndex;

			Shine = 0.0f;           	
			ShineStrenght = shineStrenght;	    			
			Alpha = 1.0f - Transparency;
		}

		/// <summary>
		/// Scales the current Diffuse by 1 minus Transparency: 0.25 turns (0.8, 0.4, 0.2) into
		/// (0.6, 0.3, 0.15). A second call scales again, so two calls at 0.5 leave a quarter, and
		/// Transparency 1 gives black.
		/// </summary>
		public void setDiffuseOnTransparency()
		{
			if(Transparency == 0.0f) return;
			
			float alphaFact = 1.0f - Transparency;
			
			Diffuse.x *= alphaFact;
			Diffuse.y *= alphaFact;
			Diffuse.z *= alphaFact;
		}
}
}
