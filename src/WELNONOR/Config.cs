/*
 * Holds the program's settings as public static fields and keeps most of them in the current
 * user's registry. regIniRead builds a key from appCaption and appVersion, lets the four window
 * settings objects read first, then treats the LastFile value as the sign that settings were
 * saved; without it, or after any exception, initDefaults supplies the values. regIniSave writes
 * to the same key, storing values passed as int as DWORDs and everything else, the bools and the
 * floats cast to double included, as strings that regIniRead converts back. A value can start from
 * the field initializer, initDefaults or a regIniRead fallback, and these three do not all agree.
 */
namespace WELNONOR
{
    /// <summary>
    /// All state is static, so every part of the process shares one copy, and the values last until
    /// the process ends.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Read back without a file check, unlike lastPatternFile and lastPresetFile, and its
        /// registry value doubles as the marker regIniRead looks for.
        /// </summary>
        public static string lastFile = "";
        public static string lastPatternFile = "";
        public static string lastPresetFile = "";

        // gl. settings :
        public static float particleSize			= 1.0f;
        public static bool  showGroundGrid          = true;
        public static bool  showBorders             = true;
        public static bool  showAxis				= false;
        public static bool  showSubGridShape		= true;
        public static bool  showHUD					= true;
        public static bool  showBB                  = false; // show bounding box
        public static bool  showClipPlane			= true;
        public static bool  showModelGrid			= true;
        public static bool  showLights              = false;
        public static bool  enableLight0			= true;
        public static bool  enableLight1			= true;
        public static bool  enableLight2			= true;

        public static bool  depthDraw               = true;
        public static bool  showReceiver			= true;
        public static bool  emitterDepthDraw        = true;
        public static bool useMeshOpt				= true;
        public static bool showCore					= true;
        public static bool alphaBlendCladding		= true;

        /// <summary>
        /// The background colour uses the same values in the initializer, initDefaults and the
        /// regIniRead fallbacks.
        /// </summary>
        public static float bgColorR				= 0.254f;
        public static float bgColorG				= 0.2465f;
        public static float bgColorB				= 0.356f;
        /// <summary>
        /// The initializer and initDefaults use 0.15, 0.13 and 0.22, but regIniRead falls back to
        /// 0.5 for each channel when the key exists and that channel's value is missing.
        /// </summary>
        public static float gridColorR				= 0.15f;
        public static float gridColorG				= 0.13f;
        public static float gridColorB				= 0.22f;

        public static float emitterPosX             = 10.0f;
        public static float emitterPosY             = 0.0f;
        public static float emitterPosZ             = 0.0f;
        /// <summary>
        /// Starts at 10000 here but falls back to 5000 in regIniRead; receiverSize likewise goes
        /// from 1000 here to 100 as the read fallback.
        /// </summary>
        public static float receiverPosX			= 10000.0f;
        public static float receiverPosY			= 0.0f;
        public static float receiverPosZ			= 0.0f;
        public static float receiverSize			= 1000.0f;

        //emitter :
        public static float emitterAngleX           = 10.0f;
        public static float emitterAngleY           = 10.0f;
        /// <summary>
        /// Saved as a double, which SetValue stores as a string such as "7", and read back through
        /// Convert.ToInt32; the read fallback is 15, against 7 here and in initDefaults.
        /// </summary>
        public static int   emitterPatternWidth		= 7;
        public static int   emitterPatternHeight	= 7;
        public static float emitterExp              = 1;
        public static float emitterParticleSpeed    = 250.0f;

        public static float emitterEmittsPerSecond  = 4.0f;
        public static float emitterParticlesEmitTime= 1.0f;
        /// <summary>
        /// The delay and the lifetime below start at 6000 here, but initDefaults sets 0 and 15; the
        /// emit time above is 1 here and in initDefaults yet 6000 as the read fallback.
        /// </summary>
        public static float emitterParticlesEmitDelay= 6000.0f;
        public static float emitterParticleLifeTime = 6000.0f;

        public static float emitterEmissionPlaneHalfSizeX = 10.0f;
        public static float emitterEmissionPlaneHalfSizeY = 10.0f;
        public static float emitterSpread			= 0.0f;
        public static float emitterPitch			= 0.0f; // in degrees
        public static float emitterYaw				= 0.0f; // in degrees
        public static float emitterParticleSize     = 20.0f;
        /// <summary>
        /// Starts at 400 here and 500 in initDefaults; stored as a DWORD, unlike the pattern size
        /// above.
        /// </summary>
        public static int emitterMaxParticles		= 400;
        public static int emitterSamplesX			= 1;
        public static int emitterSamplesY			= 1;

        public static bool emitterAutoEmitt         = true;
		/// <summary>
		/// Not touched by initDefaults, regIniRead or regIniSave, so it starts false each run and
		/// never comes from the registry.
		/// </summary>
		public static bool paused					= false;
        public static bool useEmitterPatternCalcCos = false;
        public static float emitterCosCalcAngleX    = 90;
        public static float emitterCosCalcAngleY    = 90;
        public static float emitterCosIntensity     = 1;
        public static float emitterCosM             = 1;


        public static bool halfSample = false;
        public static float defNAir = 1.0f;

		/// <summary>
		/// The camera values agree in the initializers, initDefaults and the read fallbacks, so the
		/// start view is the same whichever path sets it.
		/// </summary>
		public static float camX					= 0.0f;
		public static float camY					= -16.9f;
		public static float camZ					= 430.9f;
		public static float camPitch				= -24.6f;
		public static float camYaw					= 0.0f;
		public static float camSpeedMulti			= 2.0f;

        public static Zenrelia.PtWindowSettings windowMain = new Zenrelia.PtWindowSettings("formMaster");
        public static Zenrelia.PtWindowSettings windowSettings = new Zenrelia.PtWindowSettings("formSettings");
        public static Zenrelia.PtWindowSettings windowProfiler = new Zenrelia.PtWindowSettings("formProfiler");
        public static Zenrelia.PtWindowSettings windowImg = new Zenrelia.PtWindowSettings("formImg");

        /// <summary>
        /// Both form part of the registry key, so they must be set before regIniRead or regIniSave;
        /// a different version string points at a different key where no LastFile exists yet, so
        /// initDefaults applies.
        /// </summary>
        public static string appCaption = "";
        public static string appVersion = "";

        /// <summary>
        /// Stays true until a save: regIniSave always writes false, so each read after a completed
        /// save yields false, while initDefaults and a missing value give true.
        /// </summary>
        public static bool  firstStart              = true;
        public static float fibreLength				= 5000f;
        public static float GLFar				    = 20000.0f;


        /// <summary>
        /// Fallback used when regIniRead finds no saved settings or throws. It does not reset
        /// lastPresetFile, paused, the window settings or the app strings, and several of its
        /// values differ from the field initializers.
        /// </summary>
        public static void initDefaults()
        {
            lastFile = "";
            lastPatternFile = "";
            particleSize = 1.0f;
            showGroundGrid = true;
            showBorders = true;
            showAxis = true;
            showSubGridShape = true;
            showHUD = true;
            showBB = false; // show bounding box
            showClipPlane = false;
            showModelGrid = false;
            showLights = false;
            enableLight0 = true;
            enableLight1 = true;
            enableLight2 = true;

            depthDraw = true;
            showCore = true;
            alphaBlendCladding = true;
            showReceiver = false;
            emitterDepthDraw = true;

            bgColorR = 0.254f;
            bgColorG = 0.2465f;
            bgColorB = 0.356f;
            gridColorR = 0.15f;
            gridColorG = 0.13f;
            gridColorB = 0.22f;

            emitterPosX = 10.0f;
            emitterPosY = 0.0f;
            emitterPosZ = 0.0f;
            // 2000 * 2 + 995 = 4995, which differs from both the initializer (10000) and the
            // regIniRead fallback (5000).
            receiverPosX = 2000.0f * 2.0f + 995.0f;
            receiverPosY = 0.0f;
            receiverPosZ = 0.0f;
            receiverSize = 1000.0f;

            //emitter :
            emitterAngleX = 10.0f;
            emitterAngleY = 10.0f;
            emitterPatternWidth = 7;
            emitterPatternHeight = 7;
            emitterExp = 1;
            emitterParticleSpeed = 250.0f;

            // 2.5 here against 4 in the initializer and the read fallback.
            emitterEmittsPerSecond = 2.5f;
            emitterParticlesEmitTime = 1.0f;
            emitterParticlesEmitDelay = 0.0f;
            emitterParticleLifeTime = 15.0f;

            emitterEmissionPlaneHalfSizeX = 10.0f;
            emitterEmissionPlaneHalfSizeY = 10.0f;
            emitterSpread = 0.0f;
            emitterPitch = 0.0f; // in degrees
            emitterYaw = 0.0f; // in degrees
            emitterParticleSize = 5.0f;
            emitterMaxParticles = 500;
            emitterSamplesX = 1;
            emitterSamplesY = 1;

            emitterAutoEmitt = true;
            useEmitterPatternCalcCos = false;
            emitterCosCalcAngleX = 90;
            emitterCosCalcAngleY = 90;
            emitterCosIntensity = 1;
            emitterCosM = 1;
            halfSample = false;
            defNAir = 1.0f;

            camX = 0.0f;
            camY = -16.9f;
            camZ = 430.9f;
            camPitch = -24.6f;
            camYaw = 0.0f;
            camSpeedMulti = 2.0f;

            firstStart = true;
            fibreLength = 5000f;
            GLFar = 20000.0f;
    
            useMeshOpt = true;
        }
        /// <summary>
        /// Loads every setting from HKCU\Software\zenrelia\&lt;caption&gt;\&lt;version&gt;\settings.
        /// Any exception, for example a cast of a value stored under another type, abandons the
        /// rest of the read and calls initDefaults. Values already read are then overwritten, so
        /// the outcome is all-or-nothing apart from the fields initDefaults skips.
        /// </summary>
        public static void regIniRead()
        {
            string key;
            string tmp;

            // The same string is built in regIniSave; both must stay identical or the read looks
            // in a key the save never wrote.
            key = "HKEY_CURRENT_USER\\Software\\zenrelia\\"
                + appCaption + "\\" + appVersion
                + "\\settings";

            try
            {
                // These setDefaults calls and the readSettings calls below all run before the
                // LastFile check, so window settings are read even when the other values then come
                // from initDefaults.
                windowMain.setDefaults(0, 0, 800, 600, true, false);
                windowSettings.setDefaults(800, 0, false);
                windowProfiler.setDefaults(50, 50, false);
                windowImg.setDefaults(10, 10, false);

                windowMain.readSettings(key);
                windowSettings.readSettings(key);
                windowProfiler.readSettings(key);
                windowImg.readSettings(key);

                // LastFile is saved first, so without it no settings were saved yet and the
                // defaults apply rather than each value's own fallback.
                if (Microsoft.Win32.Registry.GetValue(key, "LastFile", null) == null)
                {
                    initDefaults();
                    return;
                }
                // Past the check the key is known to exist, so each later GetValue returns its own
                // fallback for a missing value rather than null; the (int) casts further down
                // would throw on null.
                lastFile = (string)Microsoft.Win32.Registry.GetValue(key, "LastFile", "");
                tmp = (string)Microsoft.Win32.Registry.GetValue(key, "lastPatternFile", "");
                // File.Exists is false for an empty or vanished path, and the field then keeps its
                // current value instead of taking the stored one.
                if (System.IO.File.Exists(tmp)) lastPatternFile = tmp;
                tmp = (string)Microsoft.Win32.Registry.GetValue(key, "lastPresetFile", "");
                if (System.IO.File.Exists(tmp)) lastPresetFile = tmp;
                particleSize = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "particleSize", 1.0));
                showAxis = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showAxis", false));
                showGroundGrid = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showGroundGrid", true));
                showBorders = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showBorders", true));
                showSubGridShape = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showSubGridShape", true));
                showHUD = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showHUD", true));
                // These two fall back to true here, while initDefaults sets both to false.
                showClipPlane = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showClipPlane", true));
                showModelGrid = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showModelGrid", true));
                showLights = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showLights", false));
                enableLight0 = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "enableLight0", true));
                enableLight1 = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "enableLight1", true));
                enableLight2 = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "enableLight2", true));
                showBB = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showBB", false));
                // showCore, alphaBlendCladding and useMeshOpt fall back to false here, while the
                // initializers and initDefaults set all three to true.
                showCore = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showCore", false));
                alphaBlendCladding = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "alphaBlendCladding", false));
                showReceiver = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "showReceiver", true));
                emitterDepthDraw = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "emitterDepthDraw", true));
                useEmitterPatternCalcCos = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "useEmitterPatternCalcCos", false));
                useMeshOpt = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "useMeshOpt", false));
                



                bgColorR = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "bgColorR", 0.254));
                bgColorG = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "bgColorG", 0.2465));
                bgColorB = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "bgColorB", 0.356));
                gridColorR = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "gridColorR", 0.5));
                gridColorG = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "gridColorG", 0.5));
                gridColorB = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "gridColorB", 0.5));

                // All six channels are bounded by 0 and 1; no other value read in this method goes
                // through a range check.
                bgColorR = Zenrelia.PtMath.clamp(bgColorR, 0.0f, 1.0f);
                bgColorG = Zenrelia.PtMath.clamp(bgColorG, 0.0f, 1.0f);
                bgColorB = Zenrelia.PtMath.clamp(bgColorB, 0.0f, 1.0f);
                gridColorR = Zenrelia.PtMath.clamp(gridColorR, 0.0f, 1.0f);
                gridColorG = Zenrelia.PtMath.clamp(gridColorG, 0.0f, 1.0f);
                gridColorB = Zenrelia.PtMath.clamp(gridColorB, 0.0f, 1.0f);


                // Falls back to -570, while the initializer and initDefaults use 10.
                emitterPosX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterPosX", -570.0));
                emitterPosY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterPosY", 0.0));
                emitterPosZ = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterPosZ", 0.0));
                receiverPosX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "receiverPosX", 5000.0));
                receiverPosY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "receiverPosY", 0.0));
                receiverPosZ = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "receiverPosZ", 0.0));
                receiverSize = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "receiverSize", 100.0));

                camX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camX", 0.0));
                camY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camY", -16.9));
                camZ = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camZ", 430.9));
                camPitch = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camPitch", -24.6));
                camYaw = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camYaw", 0.0));
                camSpeedMulti = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "camSpeedMulti", 2.0));

                // The angle fallbacks are 45 and the pattern size fallbacks 15, against 10 and 7
                // in the initializers and initDefaults.
                emitterAngleX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterAngleX", 45.0));
                emitterAngleY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterAngleY", 45.0));
                emitterExp = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterExp", 1.0));
                emitterPatternWidth = System.Convert.ToInt32(Microsoft.Win32.Registry.GetValue(key, "emitterPatternWidth", 15));
                emitterPatternHeight = System.Convert.ToInt32(Microsoft.Win32.Registry.GetValue(key, "emitterPatternHeight", 15));


                emitterCosCalcAngleX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterCosCalcAngleX", 90.0));
                emitterCosCalcAngleY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterCosCalcAngleY", 90.0));
                emitterCosIntensity = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterCosIntensity", 1.0));
                emitterCosM = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterCosM", 1.0));


                emitterParticleSpeed = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterParticleSpeed", 250.0));

                emitterEmittsPerSecond = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterEmittsPerSecond", 4.0));
                emitterParticlesEmitTime = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterParticlesEmitTime", 6000.0));
                emitterParticlesEmitDelay = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterParticlesEmitDelay", 6000.0));
                emitterParticleLifeTime = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterParticleLifeTime", 6000.0));

                emitterEmissionPlaneHalfSizeX = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterEmissionPlaneHalfSizeX", 10.0));
                emitterEmissionPlaneHalfSizeY = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterEmissionPlaneHalfSizeY", 10.0));
                emitterSpread = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterSpread", 0.0));
                emitterPitch = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterPitch", 0.0));
                emitterYaw = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterYaw", 0.0));
                emitterParticleSize = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "emitterParticleSize", 20.0));
                // A plain unboxing cast, matching the DWORDs regIniSave writes for these three; a
                // value stored under another type makes the cast throw and sends the whole read to
                // initDefaults.
                emitterMaxParticles = (int)Microsoft.Win32.Registry.GetValue(key, "emitterMaxParticles", 400);
                emitterSamplesX = (int)Microsoft.Win32.Registry.GetValue(key, "emitterSamplesX", 1);
                emitterSamplesY = (int)Microsoft.Win32.Registry.GetValue(key, "emitterSamplesY", 1);

                emitterAutoEmitt = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "emitterAutoEmitt", true));
                halfSample = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "halfSample", false));

                defNAir = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "defNAir", 1.0));
                fibreLength = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "fibreLength", 5000.0));
                GLFar = (float)System.Convert.ToDouble(Microsoft.Win32.Registry.GetValue(key, "GLFar", 20000.0));
                // A missing value gives true; after any save regIniSave has written false here.
                firstStart = System.Convert.ToBoolean(Microsoft.Win32.Registry.GetValue(key, "firstStart", true));

            }
            catch
            {
                // The exception object is dropped, so nothing records which value failed to read.
                initDefaults();
            }
        }
        /// <summary>
        /// The empty catch hides any failure: values written before it stay, and later ones keep
        /// their previous registry contents.
        /// </summary>
        public static void regIniSave()
        {
            string key;

            key = "HKEY_CURRENT_USER\\Software\\zenrelia\\"
                + appCaption + "\\" + appVersion
                + "\\settings";

            try
            {
                // The windows are written before LastFile, so a first save that fails between the
                // two leaves window values without the marker; the next read keeps those window
                // values but takes initDefaults for the rest.
                windowMain.saveSettings(key);
                windowSettings.saveSettings(key);
                windowProfiler.saveSettings(key);
                windowImg.saveSettings(key);

                // Written even when empty, so once a save reaches this line the next read finds
                // the marker and uses stored values.
                Microsoft.Win32.Registry.SetValue(key, "LastFile", lastFile);
                Microsoft.Win32.Registry.SetValue(key, "lastPatternFile", lastPatternFile);
                Microsoft.Win32.Registry.SetValue(key, "lastPresetFile", lastPresetFile);
                // particleSize is saved as a float. SetValue stores that as a string, which
                // ToDouble in regIniRead then parses.
                Microsoft.Win32.Registry.SetValue(key, "particleSize", particleSize);

                // SetValue stores a bool as its text, "True" or "False", which Convert.ToBoolean
                // in regIniRead parses back.
                Microsoft.Win32.Registry.SetValue(key, "showAxis", showAxis);
                Microsoft.Win32.Registry.SetValue(key, "showGroundGrid", showGroundGrid);
                Microsoft.Win32.Registry.SetValue(key, "showBorders", showBorders);
                Microsoft.Win32.Registry.SetValue(key, "showSubGridShape", showSubGridShape);
                Microsoft.Win32.Registry.SetValue(key, "showHUD", showHUD);
                Microsoft.Win32.Registry.SetValue(key, "showClipPlane", showClipPlane);
                Microsoft.Win32.Registry.SetValue(key, "showModelGrid", showModelGrid);
                Microsoft.Win32.Registry.SetValue(key, "showLights", showLights);
                Microsoft.Win32.Registry.SetValue(key, "enableLight0", enableLight0);
                Microsoft.Win32.Registry.SetValue(key, "enableLight1", enableLight1);
                Microsoft.Win32.Registry.SetValue(key, "enableLight2", enableLight2);
                Microsoft.Win32.Registry.SetValue(key, "showBB", showBB);
                Microsoft.Win32.Registry.SetValue(key, "showCore", showCore);
                Microsoft.Win32.Registry.SetValue(key, "alphaBlendCladding", alphaBlendCladding);
                Microsoft.Win32.Registry.SetValue(key, "showReceiver", showReceiver);
                Microsoft.Win32.Registry.SetValue(key, "emitterDepthDraw", emitterDepthDraw);
                Microsoft.Win32.Registry.SetValue(key, "useMeshOpt", useMeshOpt);




                // The cast to double makes SetValue store the number as a string, which ToDouble in
                // regIniRead parses; a missing value gives ToDouble the boxed default instead.
                Microsoft.Win32.Registry.SetValue(key, "bgColorR", (double)bgColorR);
                Microsoft.Win32.Registry.SetValue(key, "bgColorG", (double)bgColorG);
                Microsoft.Win32.Registry.SetValue(key, "bgColorB", (double)bgColorB);
                Microsoft.Win32.Registry.SetValue(key, "gridColorR", (double)gridColorR);
                Microsoft.Win32.Registry.SetValue(key, "gridColorG", (double)gridColorG);
                Microsoft.Win32.Registry.SetValue(key, "gridColorB", (double)gridColorB);


                Microsoft.Win32.Registry.SetValue(key, "emitterPosX", (double)emitterPosX);
                Microsoft.Win32.Registry.SetValue(key, "emitterPosY", (double)emitterPosY);
                Microsoft.Win32.Registry.SetValue(key, "emitterPosZ", (double)emitterPosZ);
                Microsoft.Win32.Registry.SetValue(key, "receiverPosX", (double)receiverPosX);
                Microsoft.Win32.Registry.SetValue(key, "receiverPosY", (double)receiverPosY);
                Microsoft.Win32.Registry.SetValue(key, "receiverPosZ", (double)receiverPosZ);
                Microsoft.Win32.Registry.SetValue(key, "receiverSize", (double)receiverSize);

                Microsoft.Win32.Registry.SetValue(key, "emitterCosCalcAngleX", (double)emitterCosCalcAngleX);
                Microsoft.Win32.Registry.SetValue(key, "emitterCosCalcAngleY", (double)emitterCosCalcAngleY);
                Microsoft.Win32.Registry.SetValue(key, "emitterCosIntensity", (double)emitterCosIntensity);
                Microsoft.Win32.Registry.SetValue(key, "emitterCosM", (double)emitterCosM);

                Microsoft.Win32.Registry.SetValue(key, "camX", (double)camX);
                Microsoft.Win32.Registry.SetValue(key, "camY", (double)camY);
                Microsoft.Win32.Registry.SetValue(key, "camZ", (double)camZ);
                Microsoft.Win32.Registry.SetValue(key, "camPitch", (double)camPitch);
                Microsoft.Win32.Registry.SetValue(key, "camYaw", (double)camYaw);
                Microsoft.Win32.Registry.SetValue(key, "camSpeedMulti", (double)camSpeedMulti);

                Microsoft.Win32.Registry.SetValue(key, "emitterAngleX", (double)emitterAngleX);
                Microsoft.Win32.Registry.SetValue(key, "emitterAngleY", (double)emitterAngleY);
                Microsoft.Win32.Registry.SetValue(key, "emitterExp", (double)emitterExp);
                // Cast to double, so the integer goes in as a string such as "7" that ToInt32 in
                // regIniRead parses; these two are not DWORDs, unlike emitterMaxParticles below.
                Microsoft.Win32.Registry.SetValue(key, "emitterPatternWidth", (double)emitterPatternWidth);
                Microsoft.Win32.Registry.SetValue(key, "emitterPatternHeight", (double)emitterPatternHeight);
                Microsoft.Win32.Registry.SetValue(key, "emitterParticleSpeed", (double)emitterParticleSpeed);

                Microsoft.Win32.Registry.SetValue(key, "emitterEmittsPerSecond", (double)emitterEmittsPerSecond);
                Microsoft.Win32.Registry.SetValue(key, "emitterParticlesEmitTime", (double)emitterParticlesEmitTime);
                Microsoft.Win32.Registry.SetValue(key, "emitterParticlesEmitDelay", (double)emitterParticlesEmitDelay);
                Microsoft.Win32.Registry.SetValue(key, "emitterParticleLifeTime", (double)emitterParticleLifeTime);

                Microsoft.Win32.Registry.SetValue(key, "emitterEmissionPlaneHalfSizeX", (double)emitterEmissionPlaneHalfSizeX);
                Microsoft.Win32.Registry.SetValue(key, "emitterEmissionPlaneHalfSizeY", (double)emitterEmissionPlaneHalfSizeY);
                Microsoft.Win32.Registry.SetValue(key, "emitterSpread", (double)emitterSpread);
                Microsoft.Win32.Registry.SetValue(key, "emitterPitch", (double)emitterPitch);
                Microsoft.Win32.Registry.SetValue(key, "emitterYaw", (double)emitterYaw);
                Microsoft.Win32.Registry.SetValue(key, "emitterParticleSize", (double)emitterParticleSize);
                // These three go in as DWORDs because they are passed as int, matching the (int)
                // casts in regIniRead.
                Microsoft.Win32.Registry.SetValue(key, "emitterMaxParticles", emitterMaxParticles);
                Microsoft.Win32.Registry.SetValue(key, "emitterSamplesX", emitterSamplesX);
                Microsoft.Win32.Registry.SetValue(key, "emitterSamplesY", emitterSamplesY);

                Microsoft.Win32.Registry.SetValue(key, "emitterAutoEmitt", emitterAutoEmitt);
                Microsoft.Win32.Registry.SetValue(key, "useEmitterPatternCalcCos", useEmitterPatternCalcCos);
                Microsoft.Win32.Registry.SetValue(key, "halfSample", halfSample);

                Microsoft.Win32.Registry.SetValue(key, "defNAir", (double)defNAir);

                Microsoft.Win32.Registry.SetValue(key, "fibreLength", (double)fibreLength);
                Microsoft.Win32.Registry.SetValue(key, "GLFar", (double)GLFar);
                // Written as false regardless of the field, so after any completed save regIniRead
                // reports that the program has started before.
                Microsoft.Win32.Registry.SetValue(key, "firstStart", false);
            }
            catch
            {
            }
        }

    }
}
