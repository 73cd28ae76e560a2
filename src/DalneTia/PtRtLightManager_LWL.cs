/*
 * Holds three fixed lights as static state: a sun light at index 0 and two further lights at 1 and
 * 2, plus one global ambient level. initDefault must run first, with an OpenGL context current,
 * because it creates the light objects every other method dereferences and builds the sphere
 * display list that showLights draws. Setters mark the lights as changed and resetChange clears
 * that flag, so a consumer can poll LightWasChanged and rebuild lighting only after a move.
 * Positions are kept with z negated relative to OpenGL, and each GL method negates z again when it
 * hands a position to OpenGL.
 */
using Calriren;

namespace DalneTia
{
    public static class PtRtLightManager_LWL
    {
        /// <summary>
        /// Stays 0 until initDefault sets it to 3, matching the ids getLight answers for.
        /// </summary>
        private static int fNumLights = 0;
        /// <summary>
        /// Starts true so the first poll of LightWasChanged reports a change even before any setter
        /// runs.
        /// </summary>
        private static bool fLightWasChanged = true;
        /// <summary>
        /// Display list name filled by buildSphereDL in initDefault and drawn at light positions by
        /// showLights; 0 until then.
        /// </summary>
        private static int fLightDL = 0;

        public static PtRtLight_LWL fSunLight;
        private static PtRtLight_LWL fAmbientLight1;
        private static PtRtLight_LWL fAmbientLight2;
        /// <summary>
        /// A single intensity used for the red, green and blue ambient terms of light 0.
        /// </summary>
        private static float fGlobalAmbientColor;

        /// <summary>
        /// Replaces any existing lights with fresh objects, so calling it again discards earlier
        /// positions and colours and builds another display list.
        /// </summary>
        public static void initDefault()
        {
            fSunLight = new PtRtLight_LWL();
            fSunLight.initCubeLight(
                new Vertex3f(0f, 5000f, -5000f),
                new Vertex3f(1f, 1f, 1f), 10f);

            fAmbientLight1 = new PtRtLight_LWL();
            fAmbientLight1.initPointLight(
                new Vertex3f(0f, -500f, 2000f),
                new Vertex3f(0.2f, 0.2f, 0.2f));

            fAmbientLight2 = new PtRtLight_LWL();
            fAmbientLight2.initPointLight(
                new Vertex3f(-1000f, 0f, 0f),
                new Vertex3f(1f, 1f, 1f));

            fNumLights = 3;

            fGlobalAmbientColor = 0.4f;

            // Raised here so consumers pick up the new default lights even if resetChange had
            // cleared the flag.
            fLightWasChanged = true;

            // Needs a current OpenGL context, since it creates a display list.
            Pt3dObjects.buildSphereDL(5f, 32, out fLightDL);
        }

        /// <summary>
        /// Maps 0, 1 and 2 to the sun, first and second light; any other id, negative ones
        /// included, yields null, so callers looping from 0 to NumLights stay in range.
        /// </summary>
        public static PtRtLight_LWL getLight(int id)
        {
            switch (id)
            {
                case 0:
                    return fSunLight;
                case 1:
                    return fAmbientLight1;
                case 2:
                    return fAmbientLight2;
                default:
                    return null;
            }
        }

        public static int NumLights
        {
            get { return fNumLights; }
        }
        public static bool LightWasChanged
        {
            get { return fLightWasChanged; }
        }

        /// <summary>
        /// Copies pos into the existing light's position and raises the change flag; like the other
        /// setters it throws NullReferenceException if initDefault has not run.
        /// </summary>
        public static void setSunPosition(Vertex3f pos)
        {
            fSunLight.Position.init(ref pos);
            fLightWasChanged = true;
        }

        public static void setAmbient1Position(Vertex3f pos)
        {
            fAmbientLight1.Position.init(ref pos);
            fLightWasChanged = true;
        }

        public static void setAmbient2Position(Vertex3f pos)
        {
            fAmbientLight2.Position.init(ref pos);
            fLightWasChanged = true;
        }

        /// <summary>
        /// Meant to follow applying the lights, so the flag is raised again only by a later setter
        /// or initDefault.
        /// </summary>
        public static void resetChange()
        {
            fLightWasChanged = false;
        }

        public static Vertex3f getSunPosition()
        {
            return fSunLight.Position;
        }

        public static Vertex3f getAmbient1Position()
        {
            return fAmbientLight1.Position;
        }

        public static Vertex3f getAmbient2Position()
        {
            return fAmbientLight2.Position;
        }

        public static Vertex3f getSunColor()
        {
            return fSunLight.Color;
        }

        public static Vertex3f getAmbient1Color()
        {
            return fAmbientLight1.Color;
        }

        public static Vertex3f getAmbient2Color()
        {
            return fAmbientLight2.Color;
        }

        public static float getGlobalAmbientColor()
        {
            return fGlobalAmbientColor;
        }

        //Render-Stuff
        public static void activateSunLight_GL()
        {
            // OpenGL transforms a light position by the modelview matrix current at glLightfv
            // time, so this must run after the camera transform is loaded. The w of 1.0 makes the
            // light positional, and z is negated into OpenGL's convention: a stored (0, 5000,
            // -5000) is sent as (0, 5000, 5000, 1).
            float[] pos =
            { 
                fSunLight.Position.x, 
                fSunLight.Position.y, 
                -fSunLight.Position.z, 
                1.0f
            };

            // Only light 0 carries the global ambient term; lights 1 and 2 set position and
            // diffuse only.
            float[] globalAmbBrightness =
            {
                fGlobalAmbientColor,
                fGlobalAmbientColor,
                fGlobalAmbientColor,
                1.0f
            };

            float[] dif =
            {
                fSunLight.Color.x,
                fSunLight.Color.y,
                fSunLight.Color.z,
                1.0f
            };

            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT0, Tao.OpenGl.Gl.GL_POSITION, pos);
            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT0, Tao.OpenGl.Gl.GL_AMBIENT, globalAmbBrightness);
            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT0, Tao.OpenGl.Gl.GL_DIFFUSE, dif);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHT0);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Disabling GL_LIGHTING turns off all fixed-function lighting, so lights 1 and 2 stop
        /// lighting too even while still enabled.
        /// </summary>
        public static void deActivateSunLight_GL()
        {
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHT0);
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Same layout as the sun light but on GL_LIGHT1 and with no ambient term; the modelview
        /// rule for the position applies here as well.
        /// </summary>
        public static void activateAmbient1_GL()
        {
            float[] pos =
            { 
                fAmbientLight1.Position.x, 
                fAmbientLight1.Position.y, 
                -fAmbientLight1.Position.z, 
                1.0f
            };

            float[] dif =
            {
                fAmbientLight1.Color.x,
                fAmbientLight1.Color.y,
                fAmbientLight1.Color.z,
                1.0f
            };

            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT1, Tao.OpenGl.Gl.GL_POSITION, pos);
            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT1, Tao.OpenGl.Gl.GL_DIFFUSE, dif);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHT1);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        public static void deActivateAmbient1_GL()
        {
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHT1);
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Mirrors activateAmbient1_GL on GL_LIGHT2 with the second light's data.
        /// </summary>
        public static void activateAmbient2_GL()
        {
            float[] pos =
            { 
                fAmbientLight2.Position.x, 
                fAmbientLight2.Position.y, 
                -fAmbientLight2.Position.z, 
                1.0f
            };

            float[] dif =
            {
                fAmbientLight2.Color.x,
                fAmbientLight2.Color.y,
                fAmbientLight2.Color.z,
                1.0f
            };

            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT2, Tao.OpenGl.Gl.GL_POSITION, pos);
            Tao.OpenGl.Gl.glLightfv(Tao.OpenGl.Gl.GL_LIGHT2, Tao.OpenGl.Gl.GL_DIFFUSE, dif);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHT2);
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        public static void deActivateAmbient2_GL()
        {
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHT2);
            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Draws a line from the origin to each light in that light's colour, then a sphere at the
        /// sun's position; the other two lights get a sphere only when their type is AREA or
        /// SPHERE. It uses the current matrix and leaves lighting state untouched.
        /// </summary>
        public static void showLights()
        {
            Tao.OpenGl.Gl.glColor3f(fSunLight.Color.x, fSunLight.Color.y, fSunLight.Color.z);

            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);

            Tao.OpenGl.Gl.glVertex3f(0f, 0f, 0f);
            Tao.OpenGl.Gl.glVertex3f(fSunLight.Position.x, fSunLight.Position.y, -fSunLight.Position.z);

            Tao.OpenGl.Gl.glEnd();

            // Push and pop keep the translation from leaking into later drawing.
            Tao.OpenGl.Gl.glPushMatrix();

            Tao.OpenGl.Gl.glTranslatef(fSunLight.Position.x, fSunLight.Position.y, -fSunLight.Position.z);
            Tao.OpenGl.Gl.glCallList(fLightDL);

            Tao.OpenGl.Gl.glPopMatrix();

            Tao.OpenGl.Gl.glColor3f(fAmbientLight1.Color.x, fAmbientLight1.Color.y, fAmbientLight1.Color.z);

            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);

            Tao.OpenGl.Gl.glVertex3f(0f, 0f, 0f);
            Tao.OpenGl.Gl.glVertex3f(fAmbientLight1.Position.x, fAmbientLight1.Position.y, -fAmbientLight1.Position.z);

            Tao.OpenGl.Gl.glEnd();

            if (fAmbientLight1.LightType == PtRtLightType_LWL.AREA || fAmbientLight1.LightType == PtRtLightType_LWL.SPHERE)
            {
                Tao.OpenGl.Gl.glPushMatrix();

                Tao.OpenGl.Gl.glTranslatef(fAmbientLight1.Position.x, fAmbientLight1.Position.y, -fAmbientLight1.Position.z);
                Tao.OpenGl.Gl.glCallList(fLightDL);

                Tao.OpenGl.Gl.glPopMatrix();
            }

            Tao.OpenGl.Gl.glColor3f(fAmbientLight2.Color.x, fAmbientLight2.Color.y, fAmbientLight2.Color.z);

            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);

            Tao.OpenGl.Gl.glVertex3f(0f, 0f, 0f);
            Tao.OpenGl.Gl.glVertex3f(fAmbientLight2.Position.x, fAmbientLight2.Position.y, -fAmbientLight2.Position.z);

            Tao.OpenGl.Gl.glEnd();

            if (fAmbientLight2.LightType == PtRtLightType_LWL.AREA || fAmbientLight2.LightType == PtRtLightType_LWL.SPHERE)
            {
                Tao.OpenGl.Gl.glPushMatrix();

                Tao.OpenGl.Gl.glTranslatef(fAmbientLight2.Position.x, fAmbientLight2.Position.y, -fAmbientLight2.Position.z);
                Tao.OpenGl.Gl.glCallList(fLightDL);

                Tao.OpenGl.Gl.glPopMatrix();
            }

            // Leaves the current colour as opaque yellow for whatever is drawn next.
            Tao.OpenGl.Gl.glColor4f(1f, 1f, 0f, 1f);
        }
    }
}
