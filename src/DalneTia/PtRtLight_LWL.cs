/*
 * Holds one light's position, colour, kind and size; each init method builds fresh Vertex3f values
 * from the arguments' components and sets the kind, while the empty constructor leaves every field
 * at its default until one of them runs.
 */
namespace DalneTia
{
	#region PtLight
	public class PtRtLight_LWL
	{
		public Calriren.Vertex3f Position;
		public Calriren.Vertex3f Color;

		public PtRtLightType_LWL LightType;
		/// <summary>
		/// Holds the cube's size or the sphere's radius exactly as passed in; point lights always
		/// get 1.
		/// </summary>
		public float Size;

		public PtRtLight_LWL()
		{

		}

		#region initPointLight
		public void initPointLight(Calriren.Vertex3f position, Calriren.Vertex3f color)
		{
			Position = new Calriren.Vertex3f(position.x, position.y, position.z);
			Color = new Calriren.Vertex3f(color.x, color.y, color.z);
			LightType = PtRtLightType_LWL.POINT;
			Size = 1;
		}
		#endregion

		#region initCubeLight
		public void initCubeLight(Calriren.Vertex3f position, Calriren.Vertex3f color, float size)
		{
			Position = new Calriren.Vertex3f(position.x, position.y, position.z);
			Color = new Calriren.Vertex3f(color.x, color.y, color.z);
			LightType = PtRtLightType_LWL.CUBE;
			Size = size;
		}
		#endregion

		#region initSphereLight
		public void initSphereLight(Calriren.Vertex3f position, Calriren.Vertex3f color, float radius)
		{
			Position = new Calriren.Vertex3f(position.x, position.y, position.z);
			Color = new Calriren.Vertex3f(color.x, color.y, color.z);
			LightType = PtRtLightType_LWL.SPHERE;
			Size = radius;
		}
		#endregion
	}
	#endregion
}
