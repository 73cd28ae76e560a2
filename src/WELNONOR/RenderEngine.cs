using System;
using System.Drawing;
using System.Windows.Forms;
using Tao.OpenGl;
using Tao.Platform.Windows;
using Zenrelia;
using Calriren;

using DalneTia;

namespace WELNONOR
{
	/// <summary>
	/// Summary description for RenderEngine.
	/// </summary>
	public static class RenderEngine
	{

		#region fields

		/// <summary>
		/// screen and view parameter
		/// </summary>
		public static int fScreenWidth = 800;
		public static int fScreenHeight = 600;
		private static int	fScreenLeft	= 0;
		private static int	fScreenTop	= 0;
		private static double	fNear = 0.1;
		public static double	fFar = 20000.0f;
		private static double	fCamPerspective = 45;

		/// <summary>
		/// rendering desitination
		/// </summary>
		private static IntPtr	fHdc = System.IntPtr.Zero;

		/// <summary>
		/// grid, border and axis parameters
		/// </summary>
		public static int fGroundGridDL = 0;
		public static int fSphereDL = 0;

		/// <summary>
		/// off-screen rendering selection
		/// </summary>
		private static int[] fSelectionColor = new int[3];

		public static int PixelCount = 0;

		/// <summary>
		/// debugging
		/// </summary>
		private static Pt3dFont font;

		// camera follows particle
		public static bool CamFollowParticle = false;

		#endregion


		#region functions

		/// <summary>
		/// clean up render resources
		/// </summary>
		public static void free()
		{
			// delete ground quads and border lines, and the sphere
			if (fGroundGridDL > 0) Gl.glDeleteLists(fGroundGridDL, 1);
			if (fSphereDL > 0) Gl.glDeleteLists(fSphereDL, 1);

		}


		/// <summary>
		/// Initializes the renderer
		/// </summary>
		/// <param name="hdc"></param>
		/// <returns></returns>
		public static bool init(IntPtr hdc)
		{
			// execute when the window creates
			fHdc = hdc;

			// disable lighting
			Gl.glDisable(Gl.GL_LIGHTING);

			// enable better color transition between vertices
			Gl.glShadeModel(Gl.GL_SMOOTH);

			// enable dithering
			Gl.glEnable(Gl.GL_DITHER);

			// Perspective Calculations
			Gl.glHint(Gl.GL_PERSPECTIVE_CORRECTION_HINT, Gl.GL_NICEST);

			// enable culling for faster rendering
			Gl.glEnable(Gl.GL_CULL_FACE);
			// Front faces are wound counter-clockwise and back faces are culled; meshes wound the
			// other way will disappear.
			Gl.glCullFace(Gl.GL_BACK);		// cull face is set to the back
			Gl.glFrontFace(Gl.GL_CCW);

			// enable depth functions
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			// LEQUAL lets geometry at exactly the same depth pass, so a second pass over the same
			// surfaces still draws.
			Gl.glDepthFunc(Gl.GL_LEQUAL);

			// turn off normalization
			Gl.glDisable(Gl.GL_NORMALIZE);

			// new font
			font = new Pt3dFont();
			// Font textures are loaded from the textures folder next to the executable; if they
			// fail to load, init stops here and nothing below is set up.
			if (font.init(Application.StartupPath + "/textures/") == false)
				return false;

			// init your stuff here
			Pt3dObjects.createGrid(10000.0f, 10000.0f, 500.0f, out fGroundGridDL);
			Pt3dObjects.buildSphereDL(2,32, out fSphereDL);
			PtCamera.positionCamera(-164f, -66f, 1074.0f,
				-24.0f, -36.0f);
			PtCamera.setRotationPoint(new Vertex3f(0, 0, 0));
			PtTimer.initialize();
			PtRtLightManager_LWL.initDefault();
			
			return true;
		}


		/// <summary>
		/// Resizes the screen
		/// </summary>
		/// <param name="left">left of screen</param>
		/// <param name="top">top of screen</param>
		/// <param name="width">width</param>
		/// <param name="height">height</param>
		public static void resize(int left, int top, int width, int height)
		{
			// get the size
			fScreenWidth = width;
			fScreenHeight = height;
			fScreenLeft = left;
			fScreenTop = top;

			// handle height
			if (fScreenHeight == 0)
				fScreenHeight = 1;

			// resize
			Gl.glViewport(fScreenLeft, fScreenTop, fScreenWidth, fScreenHeight);
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			Glu.gluPerspective(fCamPerspective,
				(double)(fScreenWidth - fScreenLeft)/(fScreenHeight - fScreenTop), fNear, fFar);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glLoadIdentity();
		}


		/// <summary>
		/// Renders a black screen
		/// </summary>
		public static void renderBlack()
		{
			Gl.glClearColor(0, 0, 0, 1.0f);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
			Gdi.SwapBuffers(fHdc);
		}


		/// <summary>
		/// any update function - time, keyevents
		/// </summary>
		public static void update()
		{
			PtTimer.calcTiming();
			// Particles are only stepped once a scene is loaded, but the timer and the camera
			// update on every call, so FPS and camera input keep running on a blank screen.
			if (Scene.IsLoaded)
			{
				ParticleEngine.update();

				// follow particle
				Vertex3f particlepos;
				// The rotation point follows the particle and only the camera's x moves to the
				// particle's x, so y, z, pitch and yaw stay as they were.
				if (CamFollowParticle && ParticleEngine.getActiveParticlePos(out particlepos))
				{
					// Position and angles are read before setRotationPoint, since the camera may
					// recompute them when its pivot changes.
					Vertex3f campos = new Vertex3f();
					campos.x = PtCamera.getPosX();
					campos.y = PtCamera.getPosY();
					campos.z = PtCamera.getPosZ();
					float pitch = PtCamera.getPitch();
					float yaw = PtCamera.getYaw();
					PtCamera.setRotationPoint(particlepos);
					PtCamera.positionCamera(particlepos.x, campos.y, campos.z, pitch, yaw);
				}
			}
			PtCamera.update();
		}


		public static void renderBlank()
		{
			// change projection for other rednering purpose
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			Glu.gluPerspective(fCamPerspective,
				(double)(fScreenWidth - fScreenLeft)/(fScreenHeight - fScreenTop), fNear, fFar);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glViewport(fScreenLeft, fScreenTop, fScreenWidth, fScreenHeight);

			// Clear The Screen And The Depth Buffer
			Gl.glClearColor(Config.bgColorR, Config.bgColorG, Config.bgColorB, 1.0f);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

			// reset view
			Gl.glLoadIdentity();					

			// move camera
			PtCamera.look();

			// render hud
			if (Config.showHUD)
				renderHud();

			// send to frontbuffer
			Gdi.SwapBuffers(fHdc);

		}


		/// <summary>
		/// render the scene
		/// </summary>
		public static bool render()
		{
			// early out
			if (Scene.IsLoaded == false)
			{
				// With no scene loaded this still clears the screen, places the camera and draws
				// the HUD, and returns false so callers can tell that no scene was drawn.
				renderBlank();
				return false;
			}

			// change projection for other rednering purpose
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			// Aspect is (width - left) / (height - top), not width / height; with left = top = 0
			// and an 800x600 window it gives 800 / 600 = 1.333.
			Glu.gluPerspective(fCamPerspective,
				(double)(fScreenWidth - fScreenLeft)/(fScreenHeight - fScreenTop), fNear, fFar);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glViewport(fScreenLeft, fScreenTop, fScreenWidth, fScreenHeight);

			// Clear The Screen And The Depth Buffer
			Gl.glClearColor(Config.bgColorR, Config.bgColorG, Config.bgColorB, 1.0f);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

			// reset view
			Gl.glLoadIdentity();					

			// move camera
			PtCamera.look();

			
			// draw grid
			if (Config.showGroundGrid)
			{
				Gl.glColor3f(Config.gridColorR, Config.gridColorG, Config.gridColorB);
				Gl.glPushMatrix();
				// This offset shifts the grid display list, and the small negative y keeps the
				// grid just below y = 0 so it does not z-fight with geometry lying on the ground.
				Gl.glTranslatef(-2500.0f, -0.1f, 2500.0f);
				Gl.glCallList(fGroundGridDL);
				Gl.glPopMatrix();
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
			}
			if (Config.showAxis)
			{
				Gl.glColor3f(1.0f, 0.0f, 0.0f);		// x-axis
	 			Gl.glBegin(Gl.GL_LINES);							
					Gl.glVertex3f(0.0f, 0.0f, 0.0f);		
					Gl.glVertex3f(-500.0f, 0.0f, 0.0f);	
				Gl.glEnd();	
				Gl.glColor3f(0.0f, 1.0f, 0.0f);		// y-axis
	 			Gl.glBegin(Gl.GL_LINES);							
					Gl.glVertex3f(0.0f, 0.0f, 0.0f);		
					Gl.glVertex3f(0.0f, 500.0f, 0.0f);	
				Gl.glEnd();	
				Gl.glColor3f(0.0f, 0.0f, 1.0f);		// z-axis
	 			Gl.glBegin(Gl.GL_LINES);							
					Gl.glVertex3f(0.0f, 0.0f, 0.0f);		
					Gl.glVertex3f(0.0f, 0.0f, -500.0f);	
				Gl.glEnd();	
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
			}

			// clip plane - x-y
			if (Config.showClipPlane == true)
			{
				double[] ClipPlane = new double[4];
				ClipPlane[0] = 0;
				ClipPlane[1] = 0;
				ClipPlane[2] = -1;
				ClipPlane[3] = 0;
 				Gl.glEnable(Gl.GL_CLIP_PLANE0);
				Gl.glClipPlane(Gl.GL_CLIP_PLANE0, ClipPlane);
			}
			else
			{
				Gl.glDisable(Gl.GL_CLIP_PLANE0);
			}

			// enable backside culling
			Gl.glEnable(Gl.GL_CULL_FACE);

			// render with lights on
			if (Config.enableLight0) PtRtLightManager_LWL.activateSunLight_GL();
			if (Config.enableLight1) PtRtLightManager_LWL.activateAmbient1_GL();
			if (Config.enableLight2) PtRtLightManager_LWL.activateAmbient2_GL();
			Gl.glEnable(Gl.GL_DEPTH_TEST);

			// Opaque cladding is drawn before the blended core so the core is blended over it;
			// when the cladding is blended it is drawn last, over the core.
			if (Config.alphaBlendCladding == false)
				Gl.glCallList(Scene.model.DrawDLWithMat);
			if (Config.showCore)
			{
				Gl.glEnable(Gl.GL_BLEND);
				Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
				Gl.glCallList(Scene.model.DrawDLWithMatAlpha);
				Gl.glDisable(Gl.GL_BLEND);
			}
			if (Config.alphaBlendCladding == true)
			{
				Gl.glEnable(Gl.GL_BLEND);
				Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
				Gl.glCallList(Scene.model.DrawDLWithMatBlend);
				Gl.glDisable(Gl.GL_BLEND);
			}
			// disable lights
			if (Config.enableLight0) PtRtLightManager_LWL.deActivateSunLight_GL();
			if (Config.enableLight1) PtRtLightManager_LWL.deActivateAmbient1_GL();
			if (Config.enableLight2) PtRtLightManager_LWL.deActivateAmbient2_GL();
			Gl.glColor4f(1, 1, 1, 1);
			// The clip plane affects only the fibre model; it is turned off before the grid lines,
			// emitter, receiver and rays.
			Gl.glDisable(Gl.GL_CLIP_PLANE0);

			// grid lines
			if (Config.showModelGrid)
			{
				Gl.glColor3f(0.0f, 0.0f, 0.0f);
				Gl.glCallList(Scene.model.DrawDL_Lines);
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
			}

			// show emitter cylinder
			ParticleEngine.showEmitter();

			// show receiver
			if (Config.showReceiver)
			{
				// Culling is off for the receiver so its meshes are seen from both sides, and it
				// is turned back on afterwards.
				Gl.glDisable(Gl.GL_CULL_FACE);
				Gl.glColor3f(0.6f, 0.6f, 0.6f);
				for (int i=0; i<Scene.receiver.meshs.Length; i++)
					Scene.receiver.meshs[i].render();
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
				Gl.glEnable(Gl.GL_CULL_FACE);
			}

			// rays coming from surfaces
			ParticleEngine.render();

			// show lights
			if (Config.showLights)
				PtRtLightManager_LWL.showLights();

			// show bounding boxes
			if (Config.showBB)
			{
				Gl.glColor3f(1.0f, 0.0f, 0.0f);
				for (int j=0; j<Scene.model.meshs.Length; j++)
					Scene.model.meshs[j].BB.showBoundingBox();
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
			}

			// axis values
			if (Config.showAxis)
			{
				Gl.glColor3f(1.0f, 0.0f, 0.0f);		// x-axis
				font.glPrint3D(-500, 0, 0, 1.5f, "-X", 0, true, true);
				Gl.glColor3f(0.0f, 1.0f, 0.0f);		// y-axis
				font.glPrint3D(0, 500, 0, 1.5f, "Y", 0, true, true);
				Gl.glColor3f(0.0f, 0.0f, 1.0f);		// z-axis
				font.glPrint3D(0, 0, -500, 1.5f, "-Z", 0, true, true);
			}

			// render hud
			if (Config.showHUD)
				renderHud();

			// send to frontbuffer
			Gdi.SwapBuffers(fHdc);

			return true;
		}


		/// <summary>
		/// Renders the HUD for the scene
		/// </summary>
		/// <returns>True if successful, False otherwise</returns>
		private static bool renderHud()
		{
			// Any exception while drawing the HUD makes it return false instead of ending the
			// frame; SwapBuffers still runs in the caller.
			try
			{
				int width = fScreenWidth;
				int height = 26;
				int x = 0;
				// The bottom bar sits at the window's bottom edge, 26 pixels high; with a height
				// of 600 it starts at y = 574.
				int y = fScreenHeight - height;
				// The top bar starts 1 pixel down so its top border line stays inside the window.
				int z = 1;

				// The overlay needs depth testing and culling off, and both are turned on again at
				// the end, because render() expects them on.
				Gl.glDisable(Gl.GL_CULL_FACE);	// Go turn backface culling off
				Gl.glDisable(Gl.GL_DEPTH_TEST);		// Make sure we don't check depth

				Gl.glMatrixMode(Gl.GL_PROJECTION);	// Set the matrix mode to projection
				Gl.glPushMatrix();				// Push the projection matrix
				Gl.glLoadIdentity();				// Reset it

				// Top and bottom are swapped so y grows downward from the top-left, matching
				// window coordinates for the boxes drawn here.
				Gl.glOrtho(0, fScreenWidth,
					   fScreenHeight, 0, -1.0,
						1.0);				// Do the ortho to make it all 2d

				Gl.glMatrixMode(Gl.GL_MODELVIEW);	// Set the matrix mode to model view
				Gl.glPushMatrix();				// Again, push and reset the
				Gl.glLoadIdentity();				// matrices to render correctly

				Gl.glEnable(Gl.GL_BLEND);
				Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

				Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.5f);	// blue, transparent
	 			Gl.glBegin(Gl.GL_QUADS);				// Start drawing the quad
					Gl.glVertex2i(x,			z);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width,		z);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width,	z + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x,			z + height);	// Make the 4th vertex (BOTTOM LEFT)
				Gl.glEnd();	// Stop drawing"

				Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);	// blue border
	 			Gl.glBegin(Gl.GL_LINE_STRIP);				// start drawing using the last vertext\s we defined...
					Gl.glVertex2i(x,			z);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width,	z);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width,	z + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x,			z + height);	// Make the 4th vertex (BOTTOM LEFT)
					Gl.glVertex2i(x,			z);		// Make the first vertex again (TOP LEFT)
				Gl.glEnd();	// Stop drawing"

				Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.5f);	// blue, transparent
	 			Gl.glBegin(Gl.GL_QUADS);				// Start drawing the quad
					Gl.glVertex2i(x,			y);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width,	y);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width,	y + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x,			y + height);	// Make the 4th vertex (BOTTOM LEFT)
				Gl.glEnd();	// Stop drawing"

				Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);	// blue border
	 			Gl.glBegin(Gl.GL_LINE_STRIP);				// start drawing using the last vertext\s we defined...
					Gl.glVertex2i(x,			y);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width,		y);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width,	y + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x,			y + height);	// Make the 4th vertex (BOTTOM LEFT)
					Gl.glVertex2i(x,			y);		// Make the first vertex again (TOP LEFT)
				Gl.glEnd();	// Stop drawing"

				Gl.glDisable(Gl.GL_BLEND);

				// Both matrix stacks are popped in the order they were pushed, so the 3D
				// projection and camera view come back unchanged.
				Gl.glMatrixMode(Gl.GL_PROJECTION);	// Set the matrix mode to projection
				Gl.glPopMatrix();				// Pop the projection matrix
				Gl.glMatrixMode(Gl.GL_MODELVIEW);	// Set the matrix mode to model view
				Gl.glPopMatrix();				// Pop the model view matrix

				Gl.glEnable(Gl.GL_DEPTH_TEST);		// bring the depth test back for 3d
				Gl.glEnable(Gl.GL_CULL_FACE);		// Bring the back face culling back for 3d

				Gl.glColor4f(1, 1, 1, 1);

				// fps
				font.glPrint(10, fScreenHeight - 20, 0.8f, "FPS: " + PtTimer.FPS.ToString("0.0") +
							"  Min: " + PtTimer.MinFPS.ToString("0.0") + "  Max: " + PtTimer.MaxFPS.ToString("0.0") +
							"  Time: " + PtTimer.RunningTime.ToString("0") + " sec", 0, fScreenWidth, fScreenHeight);

				// camera pos
				font.glPrint(10, 7, 0.8f, "Cam: " + PtCamera.getRealPosX().ToString("0.0") + "|"
					+ PtCamera.getRealPosY().ToString("0.0") + "|" + PtCamera.getRealPosZ().ToString("0.0") + " (Pitch: "
					+ PtCamera.getPitch().ToString("0.0") + "| Yaw: " + PtCamera.getYaw().ToString("0.0") + ")", 0, fScreenWidth, fScreenHeight);

				font.glPrint(20, fScreenHeight - 60, 0.8f, "Triangles: " + Scene.TriCount.ToString(), 0, fScreenWidth, fScreenHeight);

				font.glPrint(20, fScreenHeight - 80, 0.8f, "Max Particles: " + ParticleEngine.MaxParticles.ToString(), 0, fScreenWidth, fScreenHeight);
				font.glPrint(20, fScreenHeight - 100, 0.8f, "Curr Particles: " + ParticleEngine.CurrentParticles.ToString(), 0, fScreenWidth, fScreenHeight);
				if (Config.paused == true)
					font.glPrint(20, fScreenHeight - 120, 0.8f, "Paused", 0, fScreenWidth, fScreenHeight);
				if (CamFollowParticle)
					font.glPrint(20, fScreenHeight - 140, 0.8f, "CamFollowParticle", 0, fScreenWidth, fScreenHeight);

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// Renders the HUD helper box for the scene
		/// </summary>
		/// <returns>True if successful, False otherwise</returns>
		private static bool renderHelper()
		{
			try
			{
				int width = 200;
				int height = 180;
				// The box is placed 20 pixels in from the right edge; for an 800-pixel width, x =
				// 800 - 220 = 580.
				int x = fScreenWidth-(width+20);
				int y = 60;

				Gl.glDisable(Gl.GL_CULL_FACE);	// Go turn backface culling off
				Gl.glDisable(Gl.GL_DEPTH_TEST);		// Make sure we don't check depth

				Gl.glMatrixMode(Gl.GL_PROJECTION);	// Set the matrix mode to projection
				Gl.glPushMatrix();				// Push the projection matrix
				Gl.glLoadIdentity();				// Reset it

				Gl.glOrtho(0, fScreenWidth,
					   fScreenHeight, 0, -1.0,
						1.0);				// Do the ortho to make it all 2d

				Gl.glMatrixMode(Gl.GL_MODELVIEW);	// Set the matrix mode to model view
				Gl.glPushMatrix();				// Again, push and reset the
				Gl.glLoadIdentity();				// matrices to render correctly

				Gl.glEnable(Gl.GL_BLEND);
				Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

	 			Gl.glBegin(Gl.GL_QUADS);				// Start drawing the quad
					Gl.glColor4f(0.2f, 0.2f, 0.6f, 0.2f);	// blue, transparent
					Gl.glVertex2i(x, y);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width, y);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width, y + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x, y + height);	// Make the 4th vertex (BOTTOM LEFT)
				Gl.glEnd();	// Stop drawing"

	 			Gl.glBegin(Gl.GL_LINE_STRIP);				// start drawing using the last vertext\s we defined...
					Gl.glColor4f(0.7f, 0.7f, 0.9f, 0.7f);	// blue border
					Gl.glVertex2i(x, y);		// Make the first vertex (TOP LEFT)
					Gl.glVertex2i(x + width, y);		// Make the second vertext (TOP RIGHT)
					Gl.glVertex2i(x + width, y + height);	// Make the 3rd vertex (BOTTOM RIGHT)
					Gl.glVertex2i(x, y + height);	// Make the 4th vertex (BOTTOM LEFT)
					Gl.glVertex2i(x, y);		// Make the first vertex again (TOP LEFT)
				Gl.glEnd();	// Stop drawing"

				Gl.glDisable(Gl.GL_BLEND);

				Gl.glMatrixMode(Gl.GL_PROJECTION);	// Set the matrix mode to projection
				Gl.glPopMatrix();				// Pop the projection matrix
				Gl.glMatrixMode(Gl.GL_MODELVIEW);	// Set the matrix mode to model view
				Gl.glPopMatrix();				// Pop the model view matrix

				Gl.glEnable(Gl.GL_DEPTH_TEST);		// bring the depth test back for 3d
				Gl.glEnable(Gl.GL_CULL_FACE);		// Bring the back face culling back for 3d

				Gl.glColor4f(1, 1, 1, 1);

				// Text y is counted from the bottom, so fScreenHeight - y - 20 falls 20 pixels
				// below the top of the box, which is at y = 60 in top-down coordinates.
				font.glPrint(x+40, fScreenHeight - y - 20, 0.8f, "Camera Movement", 0, fScreenWidth, fScreenHeight);

				font.glPrint(x+10, fScreenHeight - y - 50, 0.8f, "LEFT: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 65, 0.8f, "RIGHT: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 80, 0.8f, "UP: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 95, 0.8f, "DOWN: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 110, 0.8f, "ROT LEFT: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 125, 0.8f, "ROT RIGHT: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 140, 0.8f, "ZOOM IN: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+10, fScreenHeight - y - 155, 0.8f, "ZOOM OUT: ", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 50, 0.8f, "period,num4", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 65, 0.8f, "minus,num6", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 80, 0.8f, "arrow up", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 95, 0.8f, "arrow down", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 110, 0.8f, "arrow left", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 125, 0.8f, "arrow right", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 140, 0.8f, "+,Wheel", 0, fScreenWidth, fScreenHeight);
				font.glPrint(x+100, fScreenHeight - y - 155, 0.8f, "-,Wheel", 0, fScreenWidth, fScreenHeight);

				return true;
			}
			catch
			{
				return false;
			}
		}


		public static void saveViewPortToFile(String filename)
		{

			int[] view = new int[4];

			Gl.glGetIntegerv(Gl.GL_VIEWPORT, view);

			// Get the current width and height for the viewport.

			int width = view[2] + view[0];
			int height = view[3] + view[1];

			// Allocate buffers for the image.
			byte[] im = new byte[width * height * 4];
	
			// Make sure pending rendering is done.
			Gl.glFinish();

			// Read the image back.
			Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT,4);
			Gl.glPixelStorei(Gl.GL_PACK_ROW_LENGTH,0);
			Gl.glPixelStorei(Gl.GL_PACK_SKIP_ROWS,0);
			Gl.glPixelStorei(Gl.GL_PACK_SKIP_PIXELS,0);
			// Reads BGRA rows from the bottom-left corner, so the first row in the buffer is the
			// bottom of the screen; the Rotate180FlipX below turns the image upright.
			Gl.glReadPixels(0,0,width,height, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, im);

			Bitmap myBitmap;
			Zenrelia.PtBitmap.array32ToBitmap32(ref im, out myBitmap, width, height);
			// Rotating 180 degrees and then flipping on X comes to a vertical flip, which turns
			// OpenGL's bottom-up rows into top-down bitmap order.
			myBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
			myBitmap.Save(filename);
			myBitmap.Dispose();
		}

		
		#endregion

	}
}
