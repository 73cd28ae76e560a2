/*
 * Keeps one global camera as static state and turns per-frame input into a view matrix for OpenGL.
 * Input handlers set the public direction flags and call the setKey_ methods; update then runs
 * setCameraMoveAndMatrix, which scales every move by the time elapsed since the previous update,
 * and calcMatrix, which rebuilds fCamMatrix from position, rotation point, pitch and yaw. look
 * loads that matrix, and the getRealPos getters read its translation, so both depend on update
 * having run first. Pitch and yaw are in degrees and pass through correctRotation after every
 * change.
 */
using System;
using Calriren;
using System.Runtime.InteropServices;
using Tao.OpenGl;

namespace Calriren
{
    public static class PtCamera
    {
        /// <summary>
        /// Camera position in world units; setCameraMoveAndMatrix adds each frame's displacement to
        /// it.
        /// </summary>
        static Vertex3f fPosition = new Vertex3f(0, 0, 0);
        /// <summary>
        /// Point the view rotates about; calcMatrix translates by its negation before applying the
        /// rotations.
        /// </summary>
        static Vertex3f fRotationPoint = new Vertex3f(0, 0, 0);
        static float fPitch = 0;
        static float fYaw = 0;
        /// <summary>
        /// Column-major 4x4 view matrix; elements 12 to 14 hold the translation. It stays all zeros
        /// until the first calcMatrix.
        /// </summary>
        static float[] fCamMatrix = new float[16];


        public static bool MoveUp = false;
        public static bool MoveDown = false;
        public static bool ZoomIn = false;
        public static bool ZoomOut = false;
        public static bool RotateLeft = false;
        public static bool RotateRight = false;
        public static bool MoveLeft = false;
        public static bool MoveRight = false;
        public static bool RotateUp = false;
        public static bool RotateDown = false;
        /// <summary>
        /// Wheel delta summed by setKey_Wheel and cleared by every update.
        /// </summary>
        static int fMouseWheelDelta = 0;
        static int fMouseX = 0;
        static int fMouseY = 0;
        static int fMouseXOld = 0;
        static int fMouseYOld = 0;
        /// <summary>
        /// Base speed for keyboard moves and for the wheel zoom step.
        /// </summary>
        static float fMouseSpeed = 100;
        static float fMouseScrollZoomStep = 5;
        static float fMouseZoomSpeed = 200;
        static float fMouseSpeedRotation = 10f;
        /// <summary>
        /// Turns per second of automatic yaw; zero turns it off.
        /// </summary>
        static float fAutoRotationSpeed = 0;

        /// <summary>
        /// High-resolution tick counter, read once per update to time the frame.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out Int64 lpPerformanceCount);

        /// <summary>
        /// Ticks per second of that counter; the tick difference divided by it gives seconds.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out Int64 lpFrequency);

        //Per far muovere la mesh (globale)
        //Gli state machine degli oggetti si basano sul time step
        static Int64 fLastTimeStep = 0;
        //moltiplicatore di ogni spostamento della MODELLAZIONE
        public static float fCamSpeedMulti = 10;

        /// <summary>
        /// Sets position and angles directly and then normalises them, so a pitch of 120 is stored
        /// as 90 and a yaw of 400 as 40. The rotation point is left unchanged.
        /// </summary>
        public static void positionCamera(float positionX, float positionY, float positionZ, float pitch, float yaw)
        {
            fPosition.x = positionX;
            fPosition.y = positionY;
            fPosition.z = positionZ;
            fPitch = pitch;
            fYaw = yaw;
            correctRotation();
        }

        /// <summary>
        /// Copies the vertex into the static field in place; later changes to the caller's value do
        /// not affect the camera.
        /// </summary>
        public static void setRotationPoint(Vertex3f position)
        {
            fRotationPoint.init(position);
        }

        public static float AutoRotationSpeed
        {
            set
            {
                fAutoRotationSpeed = value;
            }
        }

        /// <summary>
        /// Only one 360 is added or removed per call, so a yaw of 370 becomes 10 while one of 800
        /// becomes 440. Pitch is clamped to 90 or -90 rather than wrapped, so the view cannot flip
        /// over the vertical.
        /// </summary>
        private static void correctRotation()
        {
            if (fYaw > 360)
            {
                fYaw -= 360;
            }
            if (fYaw < -360)
            {
                fYaw += 360;
            }
            if (fPitch > 90)
            {
                fPitch = 90;
            }
            if (fPitch < -90)
            {
                fPitch = -90;
            }
        }

        static float fMouseScrollDst = 0;

        public static bool MouseLeft = false;
        public static bool MouseRight = false;
        public static bool MouseMiddle = false;

        public static CameraType cameraType = CameraType.CT_ROTPOINT;

        /// <summary>
        /// Goes through positionCamera, so the preset angles are normalised as well; the rotation
        /// point is not reset.
        /// </summary>
        public static void resetPosition()
        {
            positionCamera(0, -66, 1074, -24, -36);
        }

        /// <summary>
        /// Runs every step on each call: it reads the timer, turns the wheel, key, auto-rotation
        /// and mouse-drag input into a displacement and angle changes, and then stores the time and
        /// mouse position as the reference for the next call.
        /// </summary>
        public static void setCameraMoveAndMatrix()
        {
            long frequency;
            Int64 currentFrameStep;
            QueryPerformanceCounter(out currentFrameStep);
            QueryPerformanceFrequency(out frequency);
            //secondi trascorsi dall'ultimo frame
            double stepStateTime = (double)(currentFrameStep - fLastTimeStep) / frequency;
            if (stepStateTime > 0.2f)
            {
                stepStateTime = 0.2f;
            }

            Vertex3f dst = new Vertex3f(0, 0, 0);

            // Each wheel notch (a delta of 120) since the last update adds 20 * fCamSpeedMulti to
            // the zoom still to travel, and that distance is spent over the following frames for
            // smooth zooming.
            if (fMouseWheelDelta > 0)
            {
                fMouseScrollDst += 20f * fCamSpeedMulti * fMouseWheelDelta / 120f;
            }
            else if (fMouseWheelDelta < 0)
            {
                fMouseScrollDst -= 20f * fCamSpeedMulti * -fMouseWheelDelta / 120f;
            }
            // With the defaults, 100 * 5 * 10 gives 5000 units per second, or 80 per frame at
            // 0.016 s. A single notch (200 pending) then leaves 120, then 40, then 0, moving 80 in
            // each of those three frames.
            float stepSpeed = fMouseSpeed * fMouseScrollZoomStep * (float)stepStateTime * fCamSpeedMulti;
            if (fMouseScrollDst > 0)
            {
                dst.z = -stepSpeed;
                fMouseScrollDst -= stepSpeed;
                if (fMouseScrollDst < 0)
                {
                    fMouseScrollDst = 0;
                }
            }
            else if (fMouseScrollDst < 0)
            {
                dst.z = stepSpeed;
                fMouseScrollDst += stepSpeed;
                if (fMouseScrollDst > 0)
                {
                    fMouseScrollDst = 0;
                }
            }

            // Assignment rather than addition: a held zoom key replaces that frame's wheel
            // movement even though the pending wheel distance was already reduced.
            if (ZoomIn)
            {
                dst.z = -fMouseZoomSpeed * (float)stepStateTime * fCamSpeedMulti;
            }
            else if (ZoomOut)
            {
                dst.z = fMouseZoomSpeed * (float)stepStateTime * fCamSpeedMulti;
            }

            if (MoveUp)
            {
                dst.y = fMouseSpeed * (float)stepStateTime * fCamSpeedMulti;
            }
            else if (MoveDown)
            {
                dst.y = -fMouseSpeed * (float)stepStateTime * fCamSpeedMulti;
            }

            // Horizontal moves also shift the rotation point by the same unrotated amount, so
            // orbiting stays centred on the view; vertical and zoom moves leave it in place.
            if (MoveLeft)
            {
                dst.x = -fMouseSpeed * (float)stepStateTime * fCamSpeedMulti;
                fRotationPoint.x += dst.x;
            }
            else if (MoveRight)
            {
                dst.x = fMouseSpeed * (float)stepStateTime * fCamSpeedMulti;
                fRotationPoint.x += dst.x;
            }

            // Manual rotation takes priority, and auto-rotation runs only while neither key is
            // held; a speed of 0.5 turns yaw by 180 degrees per second.
            if (RotateLeft)
            {
                fYaw -= fMouseSpeedRotation * (float)stepStateTime * fCamSpeedMulti;
            }
            else if (RotateRight)
            {
                fYaw += fMouseSpeedRotation * (float)stepStateTime * fCamSpeedMulti;
            }
            else if (fAutoRotationSpeed != 0)
            {
                fYaw -= (float)stepStateTime * fAutoRotationSpeed * 360;
            }

            if (RotateUp)
            {
                fPitch -= fMouseSpeedRotation * (float)stepStateTime * fCamSpeedMulti;
            }
            else if (RotateDown)
            {
                fPitch += fMouseSpeedRotation * (float)stepStateTime * fCamSpeedMulti;
            }

            fMouseWheelDelta = 0;
            // Each pixel of drag turns the view by 10 * 10 * 0.0015 = 0.15 degrees with the
            // default multiplier, so dragging 10 pixels right lowers yaw by 1.5.
            if (MouseRight)
            {
                //vuol dire ke "stiamo ruotando" col mouse
                float mouseMoveX = (float)fMouseX - fMouseXOld;
                float mouseMoveY = (float)fMouseY - fMouseYOld;
                fPitch -= mouseMoveY * fMouseSpeedRotation * fCamSpeedMulti * 0.0015f;
                fYaw -= mouseMoveX * fMouseSpeedRotation * fCamSpeedMulti * 0.0015f;
            }
            correctRotation();

            // In free mode the displacement is rotated by pitch and then yaw so moves follow the
            // view direction; in other modes it is added along world axes.
            if (cameraType == CameraType.CT_FREE)
            {
                PtMath3d.vectorRotateX3(ref dst, Zenrelia.PtMath.degToRad(fPitch));
                PtMath3d.vectorRotateY3(ref dst, Zenrelia.PtMath.degToRad(fYaw));
            }
            //dopo, finalmente... sposto effettivamente la camera
            fPosition.x += dst.x;
            fPosition.y += dst.y;
            fPosition.z += dst.z;
            fLastTimeStep = currentFrameStep;
            // Making the current mouse position the old one means the next drag delta holds only
            // new motion.
            fMouseXOld = fMouseX;
            fMouseYOld = fMouseY;
        }

        /// <summary>
        /// Starts from a translation by the negated rotation point, combines it with the yaw and
        /// then pitch rotations, both built from negated angles, and finally subtracts the
        /// position's offset from the rotation point from the translation entries. When position
        /// and rotation point coincide, that last offset is zero.
        /// </summary>
        private static void calcMatrix()
        {
            float[] pitchMatrix = new float[16], yawMatrix = new float[16];
            PtMath3d.matrixRotateX4(ref pitchMatrix, Zenrelia.PtMath.degToRad(-fPitch));
            PtMath3d.matrixRotateY4(ref yawMatrix, Zenrelia.PtMath.degToRad(-fYaw));

            PtMath3d.setMatrixIdentity(ref fCamMatrix);

            fCamMatrix[12] = -fRotationPoint.x;
            fCamMatrix[13] = -fRotationPoint.y;
            fCamMatrix[14] = -fRotationPoint.z;

            PtMath3d.matrixMult4f(ref fCamMatrix, ref yawMatrix);
            PtMath3d.matrixMult4f(ref fCamMatrix, ref pitchMatrix);

            fCamMatrix[12] -= fPosition.x - fRotationPoint.x;
            fCamMatrix[13] -= fPosition.y - fRotationPoint.y;
            fCamMatrix[14] -= fPosition.z - fRotationPoint.z;
        }

        public static void setKey_Wheel(int mouseWheelDelta)
        {
            // Deltas add up until the next update, so several wheel events between frames all take
            // effect.
            fMouseWheelDelta += mouseWheelDelta;
        }
        /// <summary>
        /// Setting old and current together makes the first drag frame after a click move nothing.
        /// </summary>
        public static void setKey_MouseClick(int mouseX, int mouseY)
        {
            fMouseXOld = mouseX;
            fMouseYOld = mouseY;
            fMouseX = mouseX;
            fMouseY = mouseY;
        }
        public static void setKey_Mouse(int mouseX, int mouseY)
        {
            fMouseX = mouseX;
            fMouseY = mouseY;
        }
        /// <summary>
        /// Discards mouse motion not yet consumed, so the next update sees no drag.
        /// </summary>
        public static void resetKey_Mouse()
        {
            fMouseXOld = fMouseX;
            fMouseYOld = fMouseY;
        }

        public static void update()
        {
            setCameraMoveAndMatrix();
            calcMatrix();
        }

        /// <summary>
        /// Replaces whichever matrix mode is current, so the caller must have selected the one it
        /// wants.
        /// </summary>
        public static void look()
        {
            Gl.glLoadIdentity();
            Gl.glLoadMatrixf(fCamMatrix);
        }

        public static float getPosX()
        {
            return fPosition.x;
        }

        public static float getPosY()
        {
            return fPosition.y;
        }

        public static float getPosZ()
        {
            return fPosition.z;
        }

        /// <summary>
        /// Negated translation of the last computed matrix; it reads zero before the first update.
        /// </summary>
        public static float getRealPosX()
        {
            return -fCamMatrix[12];
        }

        public static float getRealPosY()
        {
            return -fCamMatrix[13];
        }

        public static float getRealPosZ()
        {
            return -fCamMatrix[14];
        }

        public static float getPitch()
        {
            return fPitch;
        }

        public static float getYaw()
        {
            return fYaw;
        }
    }
}
