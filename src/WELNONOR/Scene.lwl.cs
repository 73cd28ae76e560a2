/*
 * Loads an ASE file into the static model, gathers its materials into MatList, and builds the
 * model's display lists from them. It then builds a square receiver plane from Config, resets the
 * particle engine, builds its pattern table and counts the triangles. It also sets the far
 * distance from the fibre length and the receiver position. Other code reads the shared static
 * fields this class fills in.
 */
using System;
using System.Collections;
using LansaTor;
using DalneTia;

namespace WELNONOR
{
    public static class Scene
    {
        /// <summary>
        /// model is replaced only after the ASE data is assigned; receiver is rebuilt on each
        /// successful load.
        /// </summary>
        public static PtRtModel_LWL model, receiver;
        public static bool IsLoaded = false;
        public static ArrayList MatList = null;        
        public static long TriCount = 0;

        /// <summary>
        /// Only MatList is dropped; model, receiver and IsLoaded keep their values.
        /// </summary>
        public static void clear()
        {
            MatList = null;
        }

        public static bool loadScene(String filename)
        {
            MatList = new ArrayList();

            PtAseLoader3_LWL loader = new PtAseLoader3_LWL();
            // A failed read shows a message, clears MatList and returns false before any shared
            // state changes.
            if (!loader.loadFromFile(filename, true, true, true, false, 1.0f))
            {
                System.Windows.Forms.MessageBox.Show("Error reading ase file [" + filename + "]");
                clear();
                return false;
            }
            Calriren.PtProfiler.start("Scene [getMaterials]");
            MatList = new ArrayList();
            loader.getMaterials(ref MatList);

            Calriren.PtProfiler.stop("Scene [getMaterials]");
            PtRtModel_LWL loaded = new PtRtModel_LWL();
            Calriren.PtProfiler.start("Scene [assignDataFromASE]");
            bool assigned = loaded.assignDataFromASE(ref loader, 0);
            Calriren.PtProfiler.stop("Scene [assignDataFromASE]");
            if (!assigned)
            {
                System.Windows.Forms.MessageBox.Show("Error reading ase file [" + filename + "]");
                clear();
                return false;
            }
            // Kept false until the model, receiver and pattern table are built; a file that does
            // not load leaves the last scene in place.
            IsLoaded = false;
            model = loaded;
            Calriren.PtProfiler.start("Scene [buildModelDL]");
            model.buildModelDLs(ref MatList);
            Calriren.PtProfiler.stop("Scene [buildModelDL]");

            buildReceiver();
            WELNONOR.ParticleEngine.reset();

            IsLoaded = true;
            WELNONOR.ParticleEngine.buildPatternLUT(WELNONOR.Config.halfSample);

            // Reset first so that a reload does not add to the previous count; sums triangles over
            // every mesh.
            TriCount = 0;
            for (int i = 0; i < model.meshs.Length; i++)
            {
                TriCount += model.meshs[i].triangles.Length;
            }

            
            // When the configured fibre length differs from 5000, the model is changed and its
            // display lists are built again.
            if (Config.fibreLength != 5000.0f)
            {
                model.changeFibreLength(Config.fibreLength);
                model.buildModelDLs(ref MatList);
            }
            // The far distance sits 5000 beyond the farther of the fibre end and the receiver:
            // fibreLength 8000 with receiverPosX 3000 gives 13000, but receiverPosX 9000 gives
            // 14000.
            Config.GLFar = Config.fibreLength + 5000.0f;
            if (Config.receiverPosX > Config.fibreLength)
            {
                Config.GLFar = Config.receiverPosX + 5000.0f;
               
            }
            RenderEngine.fFar = Config.GLFar;
            
            // Runs last, after any fibre length change.
            WELNONOR.ParticleEngine.CalcMeshDistances();

            return true;
        }

        /// <summary>
        /// Builds a square of side 2 × receiverSize in the plane x = receiverPosX, centred on
        /// (receiverPosY, receiverPosZ). Size 10 at centre (0,0) gives corners (y,z) = (-10,-10),
        /// (10,-10), (10,10), (-10,10), in order around the edge.
        /// </summary>
        public static void buildReceiver()
        {
            receiver = new PtRtModel_LWL();

            receiver.createPlane(
                new Calriren.Vertex3f(Config.receiverPosX,
                    Config.receiverPosY - (Config.receiverSize),
                    Config.receiverPosZ - (Config.receiverSize)),
                new Calriren.Vertex3f(Config.receiverPosX,
                    Config.receiverPosY + (Config.receiverSize),
                    Config.receiverPosZ - (Config.receiverSize)),
                new Calriren.Vertex3f(Config.receiverPosX,
                    Config.receiverPosY + (Config.receiverSize),
                    Config.receiverPosZ + (Config.receiverSize)),
                new Calriren.Vertex3f(Config.receiverPosX,
                    Config.receiverPosY - (Config.receiverSize),
                    Config.receiverPosZ + (Config.receiverSize)));
            
        }
    }
}
