/*
 * Reads a .ase text file into PtMaterial entries and PtMesh_LWL meshes, then can turn the meshes
 * into flat per-corner arrays for drawing. loadFromFile reads and trims every line into
 * fFileStrings. parseFile then walks that array with the shared cursor fCurrentId: it passes the
 * scene block, copies each material's lines into fMatString (walked with its own cursor
 * fCurrentMatArrayId), and reads each geometry object's vertices, faces, texture coordinates,
 * optional normals and material reference. Much of the reading expects tags at fixed line offsets
 * from one another, so each reader leaves its cursor where the next step expects it. The public
 * transformation methods then rotate axes, take bounds, scale, expand faces into draw arrays and
 * compute normals, all on the meshes in fGlMeshs. Floats are parsed with a shared number format
 * whose decimal separator is a period, and many errors are reported through message boxes.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using Calriren;

namespace LansaTor {
    public class PtAseLoader3_LWL {

        #region ASE Tags
        // ------------------------------------------------------------------
        // ASE File Parsing Tags
        // ------------------------------------------------------------------
        const String ASE_SCENE = "*SCENE";
        /// <summary>
        /// Each tag keeps its leading asterisk; the regex builders put a backslash in front so the
        /// asterisk matches literally instead of acting as a quantifier.
        /// </summary>
        const String ASE_MAGIC = "*3DSMAX_ASCIIEXPORT";
        const String ASE_MATERIAL_LIST = "*MATERIAL_LIST";
        const String ASE_MATERIAL_COUNT = "*MATERIAL_COUNT";
        const String ASE_GEOMOBJECT = "*GEOMOBJECT";
        const String ASE_NODE_NAME = "*NODE_NAME";
        const String ASE_NODE_TM = "*NODE_TM";
        const String ASE_MESH = "*MESH";
        const String ASE_MESH_NUMVERTEX = "*MESH_NUMVERTEX";
        const String ASE_MESH_NUMFACES = "*MESH_NUMFACES";
        const String ASE_MESH_VERTEX_LIST = "*MESH_VERTEX_LIST";
        const String ASE_MESH_VERTEX = "*MESH_VERTEX";
        const String ASE_MESH_FACE_LIST = "*MESH_FACE_LIST";
        const String ASE_MESH_FACE = "*MESH_FACE";
        const String ASE_EMPTY = " ";
        const String ASE_MESH_NORMALS = "*MESH_NORMALS";
        const String ASE_MESH_FACENORMAL = "*MESH_FACENORMAL";
        const String ASE_MESH_VERTEXNORMAL = "*MESH_VERTEXNORMAL";

        const String ASE_MATERIAL_NAME = "*MATERIAL_NAME";
        const String ASE_MATERIAL_CLASS = "*MATERIAL_CLASS";
        const String ASE_MATERIAL_AMBIENT = "*MATERIAL_AMBIENT";
        const String ASE_MATERIAL_DIFFUSE = "*MATERIAL_DIFFUSE";
        const String ASE_MATERIAL_SPECULAR = "*MATERIAL_SPECULAR";
        const String ASE_MATERIAL_SHINE = "*MATERIAL_SHINE";
        const String ASE_MATERIAL_SHINESTRENGTH = "*MATERIAL_SHINESTRENGTH";
        const String ASE_MATERIAL_TRANSPARENCY = "*MATERIAL_TRANSPARENCY";
        const String ASE_MATERIAL_WIRESIZE = "*MATERIAL_WIRESIZE";

        const String ASE_MAP_GENERIC = "*MAP_GENERIC";
        const String ASE_MATERIAL_SHADING = "*MATERIAL_SHADING";
        const String ASE_MATERIAL_XP_FALLOFF = "*MATERIAL_XP_FALLOFF";
        const String ASE_MATERIAL_SELFILLUM = "*MATERIAL_SELFILLUM";
        const String ASE_MAP_MATERIAL_TWOSIDED = "*MATERIAL_TWOSIDED";
        const String ASE_MATERIAL_FALLOFF = "*MATERIAL_FALLOFF";
        const String ASE_MATERIAL_XP_TYPE = "*MATERIAL_XP_TYPE";
        const String ASE_MATERIAL = "*MATERIAL";
        const String ASE_MATERIAL_REF = "*MATERIAL_REF";

        //TEXTURE based keywords
        const String ASE_MAP_DIFFUSE = "*MAP_DIFFUSE";
        const String ASE_MAP_BUMP = "*MAP_BUMP";
        const String ASE_MAP_SPECULAR = "*MAP_SPECULAR";
        const String ASE_MAP_REFLECT = "*MAP_REFLECT";
        const String ASE_MAP_SHINESTRENGTH = "*MAP_SHINESTRENGTH";
        const String ASE_MAP_NAME = "*MAP_NAME";
        const String ASE_MAP_CLASS = "*MAP_CLASS";
        const String ASE_MAP_SUBNO = "*MAP_SUBNO";
        const String ASE_MAP_AMOUNT = "*MAP_AMOUNT";
        const String ASE_BITMAP = "*BITMAP";

        //idea # 2
        const String ASE_MAP_TYPE = "*MAP_TYPE";
        const String ASE_UVW_U_OFFSET = "*UVW_U_OFFSET";
        const String ASE_UVW_V_OFFSET = "*UVW_V_OFFSET";
        const String ASE_UVW_U_TILING = "*UVW_U_TILING";
        const String ASE_UVW_V_TILING = "*UVW_V_TILING";
        const String ASE_UVW_ANGLE = "*UVW_ANGLE";
        const String ASE_UVW_BLUR = "*UVW_BLUR";
        const String ASE_UVW_BLUR_OFFSET = "*UVW_BLUR_OFFSET";
        const String ASE_UVW_NOUSE_AMT = "*UVW_NOUSE_AMT";
        const String ASE_UVW_NOISE_SIZE = "*UVW_NOISE_SIZE";
        const String ASE_UVW_NOISE_LEVEL = "*UVW_NOISE_LEVEL";
        const String ASE_UVW_NOISE_PHASE = "*UVW_NOISE_PHASE";
        const String ASE_BITMAP_FILTER = "*BITMAP_FILTER";

        //UV COORDS
        const String ASE_MESH_NUMTVERTEX = "*MESH_NUMTVERTEX";
        const String ASE_MESH_TVERTLIST = "*MESH_TVERTLIST";
        const String ASE_MESH_TVERT = "*MESH_TVERT";
        const String ASE_MESH_NUMTVFACES = "*MESH_NUMTVFACES";
        const String ASE_MESH_TFACELIST = "*MESH_TFACELIST";
        const String ASE_MESH_TFACE = "*MESH_TFACE";


        const String ASE_WIREFRAME_COLOR = "*WIREFRAME_COLOR";
        const String ASE_START_TAG = "{";
        const String ASE_END_TAG = "}";

        const String ASE_NUMSUBMTLS = "*NUMSUBMTLS";
        const String ASE_SUBMATERIAL = "*SUBMATERIAL";
        /// <summary>
        /// A prefix rather than a full tag: it is used without a word boundary, so it matches every
        /// map tag line.
        /// </summary>
        const String ASE_MAP = "*MAP_";

        const String ASE_LIGHTOBJECT = "*LIGHTOBJECT";
        const String ASE_LIGHT_SHADOWS = "*LIGHT_SHADOWS";
        const String ASE_LIGHT_USELIGHT = "*LIGHT_USELIGHT";
        const String ASE_LIGHT_COLOR = "*LIGHT_COLOR";
        const String ASE_LIGHT_INTENS = "*LIGHT_INTENS";
        const String ASE_LIGHT_USEGLOBAL = "*LIGHT_USEGLOBAL";
        const String ASE_TM_POS = "*TM_POS";

        #endregion

        const bool fShowErrors = true;


        /// <summary>
        /// Every line of the file, trimmed at both ends; all line-based readers index into it
        /// through fCurrentId. It is set to null after a successful parse and after a read failure.
        /// </summary>
        string[] fFileStrings;
        public String fFilename = "";
        /// <summary>
        /// Count taken from *MATERIAL_COUNT; readMaterialList expects this many *MATERIAL blocks
        /// before the first *GEOMOBJECT line.
        /// </summary>
        public int fMaterialCount;
        /// <summary>
        /// Number of *GEOMOBJECT lines from the start of the object section to the end of the file;
        /// readObjects runs this many passes, skipped objects included.
        /// </summary>
        int fGeoObjectCount;

        /// <summary>
        /// Patterns that are tested line by line, built once in init_regex so the parsing loops
        /// reuse them instead of building new ones.
        /// </summary>
        Regex regEx_ASE_SCENE;
        Regex regEx_ASE_MATERIAL_LIST;
        Regex regEx_ASE_MATERIAL_COUNT;
        Regex regEx_ASE_GEOMOBJECT;

        Regex regEx_ASE_MATERIAL;
        Regex regEx_ASE_MATERIAL_NAME;
        Regex regEx_ASE_MATERIAL_AMBIENT;
        Regex regEx_ASE_MATERIAL_DIFFUSE;
        Regex regEx_ASE_MATERIAL_SPECULAR;
        Regex regEx_ASE_MATERIAL_SHINE;
        Regex regEx_ASE_MATERIAL_SHINESTRENGTH;
        Regex regEx_ASE_MATERIAL_TRANSPARENCY;
        Regex regEx_ASE_NUMSUBMTLS;
        Regex regEx_ASE_SUBMATERIAL;
        Regex regEx_ASE_MAP;

        Regex regEx_ASE_MAP_DIFFUSE;
        Regex regEx_ASE_MAP_BUMP;
        Regex regEx_ASE_MAP_REFLECT;
        Regex regEx_ASE_MAP_SHINESTRENGTH;
        Regex regEx_ASE_MAP_NAME;
        Regex regEx_ASE_MAP_GENERIC;
        Regex regEx_ASE_MAP_BITMAP;

        Regex regEx_ASE_START_TAG;
        Regex regEx_ASE_END_TAG;

        Regex regEx_ASE_LIGHTOBJECT;

        //idea#2
        Regex regEx_ASE_MAP_TYPE;
        Regex regEx_ASE_UVW_BLUR;

        /// <summary>
        /// Parsed materials in file order, so position i holds material i and a mesh's Matref
        /// indexes into it; default materials for objects that carry only a wireframe colour are
        /// appended after them.
        /// </summary>
        public System.Collections.ArrayList fMatList;
        /// <summary>
        /// One PtMesh_LWL for each geometry object that had a mesh with at least one vertex and one
        /// face.
        /// </summary>
        public System.Collections.ArrayList fGlMeshs;


        /// <summary>
        /// Static, so it is shared by every instance and rebuilt by each constructor call; all
        /// float parsing goes through it.
        /// </summary>
        static NumberFormatInfo ni;

        /// <summary>
        /// The number format has to exist before any value is read, and the patterns before parsing
        /// starts.
        /// </summary>
        public PtAseLoader3_LWL() {
            setDecimalSeparator(".");
            init_regex();
        }

        /// <summary>
        /// All patterns use RegexOptions.Compiled, which costs time here in exchange for faster
        /// matching in the per-line loops.
        /// </summary>
        void init_regex() {
            // For *SCENE this gives the pattern \*SCENE\b: the escaped asterisk is literal, and
            // the word boundary stops a longer tag that continues with an underscore from
            // matching, because an underscore is a word character.
            regEx_ASE_SCENE = new Regex("\\" + ASE_SCENE + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_LIST = new Regex("\\" + ASE_MATERIAL_LIST + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_COUNT = new Regex("\\" + ASE_MATERIAL_COUNT + "\\b", RegexOptions.Compiled);
            regEx_ASE_GEOMOBJECT = new Regex("\\" + ASE_GEOMOBJECT + "\\b", RegexOptions.Compiled);

            // \*MATERIAL\b matches "*MATERIAL 0 {" but neither "*MATERIAL_NAME" (underscore after
            // the word) nor "*SUBMATERIAL 0 {" (no asterisk directly before MATERIAL).
            regEx_ASE_MATERIAL = new Regex("\\" + ASE_MATERIAL + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_NAME = new Regex("\\" + ASE_MATERIAL_NAME + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_AMBIENT = new Regex("\\" + ASE_MATERIAL_AMBIENT + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_DIFFUSE = new Regex("\\" + ASE_MATERIAL_DIFFUSE + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_SPECULAR = new Regex("\\" + ASE_MATERIAL_SPECULAR + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_SHINE = new Regex("\\" + ASE_MATERIAL_SHINE + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_SHINESTRENGTH = new Regex("\\" + ASE_MATERIAL_SHINESTRENGTH + "\\b", RegexOptions.Compiled);
            regEx_ASE_MATERIAL_TRANSPARENCY = new Regex("\\" + ASE_MATERIAL_TRANSPARENCY + "\\b", RegexOptions.Compiled);
            regEx_ASE_NUMSUBMTLS = new Regex("\\" + ASE_NUMSUBMTLS + "\\b", RegexOptions.Compiled);
            regEx_ASE_SUBMATERIAL = new Regex("\\" + ASE_SUBMATERIAL + "\\b", RegexOptions.Compiled);
            // No word boundary, so every line whose tag begins with *MAP_ matches, including
            // *MAP_NAME and *MAP_CLASS; readMatChunk relies on the texture readers moving the
            // cursor past those inner lines.
            regEx_ASE_MAP = new Regex("\\" + ASE_MAP, RegexOptions.Compiled);

            regEx_ASE_MAP_DIFFUSE = new Regex("\\" + ASE_MAP_DIFFUSE + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_BUMP = new Regex("\\" + ASE_MAP_BUMP + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_REFLECT = new Regex("\\" + ASE_MAP_REFLECT + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_SHINESTRENGTH = new Regex("\\" + ASE_MAP_SHINESTRENGTH + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_NAME = new Regex("\\" + ASE_MAP_NAME + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_GENERIC = new Regex("\\" + ASE_MAP_GENERIC + "\\b", RegexOptions.Compiled);
            regEx_ASE_MAP_BITMAP = new Regex("\\" + ASE_BITMAP + "\\b", RegexOptions.Compiled);

            // Braces are matched anywhere in a line, so "*MESH {" counts as an opening line and a
            // bare "}" as a closing one.
            regEx_ASE_START_TAG = new Regex("" + ASE_START_TAG, RegexOptions.Compiled);
            regEx_ASE_END_TAG = new Regex("" + ASE_END_TAG, RegexOptions.Compiled);

            regEx_ASE_LIGHTOBJECT = new Regex("\\" + ASE_LIGHTOBJECT + "\\b", RegexOptions.Compiled);

            //idea#2
            regEx_ASE_MAP_TYPE = new Regex("\\" + ASE_MAP_TYPE + "\\b", RegexOptions.Compiled);
            regEx_ASE_UVW_BLUR = new Regex("\\" + ASE_UVW_BLUR + "\\b", RegexOptions.Compiled);
        }

        /// <summary>
        /// Rebuilds ni from the installed UI culture with only the decimal separator replaced;
        /// cloning gives a writable copy and leaves the culture object itself unchanged.
        /// </summary>
        void setDecimalSeparator(String separator) {
            CultureInfo ci = System.Globalization.CultureInfo.InstalledUICulture;
            ni = (NumberFormatInfo)ci.NumberFormat.Clone();
            ni.NumberDecimalSeparator = separator;
        }


        /// <summary>
        /// Appends the parsed materials to the caller's list without clearing it first; fMatList
        /// exists only once parseFile has run.
        /// </summary>
        public void getMaterials(ref System.Collections.ArrayList list) {
            foreach (PtMaterial n in fMatList) {
                list.Add(n);
            }
        }

        #region 'public functions to load an .ASE file
        bool fForceNormalCalculation = true; /// should all normals be calculated by the loader or, when available, should use the ase normals
        bool fEnableNormalSmoothingCalc = true; /// used only in conjunction with fForceNormalCalculation, uses the smoothing group info for improved normal calculation. slower ...
        /// <summary>
        /// When false, scaleData returns at once and vertex coordinates keep their file units.
        /// </summary>
        bool fEnableAutoScale = true;
        /// <summary>
        /// Target length for the largest side of the box that bounds all meshes together, used by
        /// scaleData.
        /// </summary>
        float fMaxSceneSize = 500.0f;

        /// <summary>
        /// Returns false when the file is missing, has the wrong extension, cannot be read, or
        /// fails to parse. With generateAll, the post-processing steps run in a fixed order. Axes
        /// are swapped first, so the bounds are taken in the final axes. Bounds are needed before
        /// scaling. Scaling must finish before generateDrawData, which copies vertex positions.
        /// generateNormals runs last and rebuilds drawNormals for every mesh, so normals read from
        /// the file are replaced whenever generateAll is true. Draw data that cannot be built
        /// (generateDrawData fails) also returns false.
        /// </summary>
        public bool loadFromFile(String filename, bool generateAll, bool forceNormalCalculation, bool enableNormalSmoothingCalc, bool autoScale, float maxSceneSize) {
            PtProfiler.start("ASELoader [LoadFile]");
            fFilename = filename;
            fForceNormalCalculation = forceNormalCalculation;
            fEnableNormalSmoothingCalc = enableNormalSmoothingCalc;
            fEnableAutoScale = autoScale;
            fMaxSceneSize = maxSceneSize;

            if (!File.Exists(filename)) {
                MessageBox.Show("file not found");
                return false;
            }

            // Only the extension is checked, and without regard to case: "MODEL.ASE" passes. The
            // content is first inspected by parseFile.
            if (!Path.GetExtension(filename).ToLower().Equals(".ase")) {
                MessageBox.Show("invalid ase file");
                return false;
            }

            try {
                // Lines are trimmed once here so every reader can assume a tag starts at column
                // zero; readMatString and the numeric readers cut substrings at the tag's length
                // and depend on this.
                String[] fileStrings = File.ReadAllLines(fFilename);
                fFileStrings = new string[fileStrings.Length];
                for (int i = 0; i < fileStrings.Length; i++) {
                    fFileStrings[i] = fileStrings[i].Trim();
                }
            }
            catch {
                // A read error leaves no lines behind and reports failure without a message box.
                fFileStrings = null;
                return false;
            }
            PtProfiler.stop("ASELoader [LoadFile]");

            // parseFile fills fMatList and fGlMeshs; the post-processing below runs only after a
            // successful parse.
            bool retVal = parseFile();
            if (retVal) {
                if (generateAll) {
                    rotateEntries();
                    calcMinMaxVertex();
                    scaleData();
                    retVal = generateDrawData();
                    if (retVal) {
                        generateNormals();
                    }
                }
            }
            return retVal;
        }
        #endregion

        #region internal search functions
        /// <summary>
        /// Scans forward from the cursor, the current line included, so seeking a tag the cursor
        /// already sits on succeeds at once. On success the cursor moves to the matching line; on
        /// failure it stays where it was. A cursor outside the array gives false without scanning.
        /// </summary>
        bool seek(String searchString) {
            int oriCounter = fCurrentId;
            if (fCurrentId < 0 || fCurrentId > (fFileStrings.Length - 1)) {
                return false;
            }
            Regex seekString = new Regex("\\\\" + searchString + "\\b", RegexOptions.Compiled);

            for (int i = fCurrentId; i < fFileStrings.Length; i++) {
                if (seekString.Match(fFileStrings[i]).Success) {
                    fCurrentId = i;
                    return true;
                }
            }
            fCurrentId = oriCounter;
            return false;
        }

        /// <summary>
        /// Same scan, but it returns false at the first line matching seekCancelString when that
        /// line does not also match the wanted tag. A line matching both counts as found. The
        /// cursor moves only on success.
        /// </summary>
        bool seek(String searchString, String seekCancelString) {
            int oriCounter = fCurrentId;
            if (fCurrentId < 0 || fCurrentId > (fFileStrings.Length - 1)) {
                return false;
            }

            Regex seekString = new Regex("\\\\" + searchString + "\\b", RegexOptions.Compiled);
            Regex seekCancelStr = new Regex("\\\\" + seekCancelString + "\\b", RegexOptions.Compiled);
            for (int i = fCurrentId; i < fFileStrings.Length; i++) {
                if (seekString.Match(fFileStrings[i]).Success) {
                    fCurrentId = i;
                    return true;
                }
                else {
                    if (seekCancelStr.Match(fFileStrings[i]).Success) {
                        return false;
                    }
                }
            }
            fCurrentId = oriCounter;
            return false;
        }

        int findIndexOf(int startIndex, String searchString) {
            int oriCounter = startIndex;

            Regex seekString = new Regex("\\" + searchString + "\b", RegexOptions.Compiled);

            for (int i = oriCounter; i < fFileStrings.Length; i++) {
                if (seekString.Match(fFileStrings[i]).Success) {
                    return i;
                }
            }
            return -1;
        }

        int findIndexOf(int startIndex, String searchString, String seekCancelString) {
            int oriCounter = startIndex;

            Regex seekString = new Regex("\\" + searchString + "\b", RegexOptions.Compiled);
            Regex seekCancelStr = new Regex("\\" + seekCancelString + "\b", RegexOptions.Compiled);
            for (int i = oriCounter; i < fFileStrings.Length; i++) {
                if (seekString.Match(fFileStrings[i]).Success) {
                    return i;
                }
                else {
                    if (seekCancelStr.Match(fFileStrings[i]).Success) {
                        return -1;
                    }
                }
            }
            return -1;
        }

        #endregion

        #region 'internal functions


        /// <summary>
        /// Called with the cursor on the *SCENE line. Moves to the first following line that holds
        /// a closing brace, taken as the end of the scene block, so nested braces inside the scene
        /// are not expected. Leaves the cursor on that brace, or at the array length when none is
        /// found.
        /// </summary>
        void readScene() {
            fCurrentId++;
            while (fCurrentId < fFileStrings.Length) {

                if (regEx_ASE_END_TAG.Match(fFileStrings[fCurrentId]).Success)
                    break;
                fCurrentId++;
            }
            return;
        }

        /// <summary>
        /// Cursor into fFileStrings shared by seek and every reader; each reader expects it on a
        /// particular line and leaves it on the line the next step reads.
        /// </summary>
        int fCurrentId = 0;
        /// <summary>
        /// Cursor into fMatString, reset to 0 for each material by readMatChunk and moved forward
        /// by the submaterial and texture readers.
        /// </summary>
        int fCurrentMatArrayId = 0;
        /// <summary>
        /// Lines of the one material being read; readMaterialList fills it before readMatChunk and
        /// sets it to null afterwards.
        /// </summary>
        String[] fMatString;
        /// <summary>
        /// Finds the brace that closes a block by counting braces, starting on the line after
        /// currentLineID. With isTagStartLine false the start line counts as already inside one
        /// open block, so the count starts at 1. Example: the count starts at 1, "*MAP_DIFFUSE {"
        /// raises it to 2, its "}" lowers it to 1 and the next "}" to 0, and that line's index is
        /// returned. Returns -1 when the array ends first.
        /// </summary>
        int getEndTagIndex(int currentLineID, ref String[] strings, bool isTagStartLine) {
            int tagCounter = 0;
            if (!isTagStartLine) {
                tagCounter++;
            }

            int stackCounter = currentLineID;
            int resultIndex = -1;
            while (stackCounter < strings.Length - 1) {
                stackCounter++;
                if (regEx_ASE_START_TAG.Match(strings[stackCounter]).Success) {
                    tagCounter++;
                }
                if (regEx_ASE_END_TAG.Match(strings[stackCounter]).Success) {
                    tagCounter--;
                    if (tagCounter == 0) {
                        resultIndex = stackCounter;
                        break;
                    }
                }
            }
            return resultIndex;
        }

        /// <summary>
        /// Reads one submaterial block into subMat. It scans forward to the next *MATERIAL_NAME
        /// line, then reads name, class, ambient, diffuse, specular, shine, shine strength and
        /// transparency from eight consecutive lines, so those tags must appear in exactly that
        /// order. The rest of the block, bounded by getEndTagIndex, is scanned: *NUMSUBMTLS
        /// recurses for nested submaterials and *MAP_ lines go to readSubTextureChunk. Returns
        /// false only when no closing brace is found.
        /// </summary>
        bool readSubMatChunk(int subMatIndex, ref PtSubMaterialSettings subMat, int level) {
            // Stores the position among the parent's submaterials, taken from the caller's loop
            // index, not the number written in the file.
            subMat.MapSubNo = subMatIndex;

            //make sure we are in the subMat block
            while (fCurrentMatArrayId < fMatString.Length) {
                if (regEx_ASE_MATERIAL_NAME.Match(fMatString[fCurrentMatArrayId]).Success) {
                    break;
                }
                fCurrentMatArrayId++;
            }

            subMat.MatName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_NAME);
            fCurrentMatArrayId++;
            subMat.MatClass = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_CLASS);
            fCurrentMatArrayId++;

            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_AMBIENT, ref subMat.Ambient);
            fCurrentMatArrayId++;
            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_DIFFUSE, ref subMat.Diffuse);
            fCurrentMatArrayId++;
            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SPECULAR, ref subMat.Specular);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SHINE, ref subMat.Shine);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SHINESTRENGTH, ref subMat.ShineStrenght);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_TRANSPARENCY, ref subMat.Transparency);

            //obtain the index of the end tag
            int endTagIndex = getEndTagIndex(fCurrentMatArrayId, ref fMatString, false);
            if (endTagIndex == -1) {
                return false;
            }

            // The cursor is moved before each test, so the transparency line is not tested again,
            // and the loop ends with the cursor on the block's closing brace.
            while (fCurrentMatArrayId < endTagIndex) {
                fCurrentMatArrayId++;
                if (regEx_ASE_NUMSUBMTLS.Match(fMatString[fCurrentMatArrayId]).Success) {
                    readMatVertex1i(ref fMatString[fCurrentMatArrayId], ASE_NUMSUBMTLS, ref subMat.NumSubMaterials);
                    if (subMat.NumSubMaterials > 0) {
                        subMat.subMats = new PtSubMaterialSettings[subMat.NumSubMaterials];
                        for (int i = 0; i < subMat.NumSubMaterials; i++) {
                            subMat.subMats[i] = new PtSubMaterialSettings();
                            // Nested calls share fCurrentMatArrayId, so each one starts where the
                            // previous one ended and this loop resumes after the nested block.
                            readSubMatChunk(i, ref subMat.subMats[i], 1);
                        }
                    }
                }
                else {
                    if (regEx_ASE_MAP.Match(fMatString[fCurrentMatArrayId]).Success) {
                        readSubTextureChunk(ref subMat);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads one map block, starting on the current line, into one of mat's texture slots. The
        /// block ends at the first closing brace at or after the current line, so a map block is
        /// expected to hold no nested braces. Only generic, diffuse, reflect, shine strength and
        /// bump maps are stored; for any other *MAP_ tag refText stays null and the block is only
        /// passed over. The cursor ends on the block's closing brace, so readMatChunk does not take
        /// the inner *MAP_NAME or *MAP_CLASS lines as new blocks.
        /// </summary>
        bool readTextureChunk(ref PtMaterial mat) {


            //obtain the index of the end tag
            int endTagIndex = -1;
            for (int i = fCurrentMatArrayId; i < fMatString.Length; i++) {
                if (regEx_ASE_END_TAG.Match(fMatString[i]).Success) {
                    endTagIndex = i;
                    break;
                }
            }
            if (endTagIndex == -1) {
                return false;
            }

            MatTexture refText = null;
            // Tags are tested in this order, and the matching slot is marked as assigned before
            // any of its fields is read.
            if (regEx_ASE_MAP_GENERIC.Match(fMatString[fCurrentMatArrayId]).Success) {
                refText = mat.TextureGeneric;
                refText.assigned = true;
            }
            else {
                if (regEx_ASE_MAP_DIFFUSE.Match(fMatString[fCurrentMatArrayId]).Success) {
                    refText = mat.TextureDiffuse;
                    refText.assigned = true;
                }
                else {
                    if (regEx_ASE_MAP_REFLECT.Match(fMatString[fCurrentMatArrayId]).Success) {
                        refText = mat.TextureReflect;
                        refText.assigned = true;
                    }
                    else {
                        if (regEx_ASE_MAP_SHINESTRENGTH.Match(fMatString[fCurrentMatArrayId]).Success) {
                            refText = mat.TextureShineStrength;
                            refText.assigned = true;
                        }
                        else {
                            if (regEx_ASE_MAP_BUMP.Match(fMatString[fCurrentMatArrayId]).Success) {
                                refText = mat.TextureBump;
                                refText.assigned = true;
                            }
                        }
                    }
                }
            }

            // The four lines after the map tag are read by position: name, class, sub-number and
            // amount. fileName is cleared first, so a map block without *BITMAP ends with an empty
            // file name.
            if (refText != null) {
                refText.fileName = "";

                fCurrentMatArrayId++;
                refText.mapName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MAP_NAME);
                fCurrentMatArrayId++;
                refText.mapClass = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MAP_CLASS);
                fCurrentMatArrayId++;
                readMatVertex1i(ref fMatString[fCurrentMatArrayId], ASE_MAP_SUBNO, ref refText.mapSubNo);
                fCurrentMatArrayId++;
                readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MAP_AMOUNT, ref refText.mapAmount);
            }

            // The remaining lines up to the closing brace are searched for *BITMAP, *MAP_TYPE and
            // *UVW_BLUR in any order; if a tag repeats, the last value wins.
            while (fCurrentMatArrayId < endTagIndex) {
                fCurrentMatArrayId++;

                if (refText != null) {
                    if (regEx_ASE_MAP_BITMAP.Match(fMatString[fCurrentMatArrayId]).Success) {
                        refText.fileName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_BITMAP);
                    }
                }

                //idea#2
                if (refText != null) {
                    if (regEx_ASE_MAP_TYPE.Match(fMatString[fCurrentMatArrayId]).Success) {
                        // *MAP_TYPE values carry no quotes, hence readString instead of
                        // readMatString.
                        refText.mapType = readString(ref fMatString[fCurrentMatArrayId], ASE_MAP_TYPE);
                    }
                }
                if (refText != null) {
                    if (regEx_ASE_UVW_BLUR.Match(fMatString[fCurrentMatArrayId]).Success) {
                        readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_UVW_BLUR, ref refText.mapBlur);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same steps as readTextureChunk, writing into a submaterial's texture slots; a tag or
        /// slot added to one of the two needs the same change in the other.
        /// </summary>
        bool readSubTextureChunk(ref PtSubMaterialSettings subMat) {


            //obtain the index of the end tag
            int endTagIndex = -1;
            for (int i = fCurrentMatArrayId; i < fMatString.Length; i++) {
                if (regEx_ASE_END_TAG.Match(fMatString[i]).Success) {
                    endTagIndex = i;
                    break;
                }
            }
            if (endTagIndex == -1) {
                return false;
            }

            MatTexture refText = null;
            if (regEx_ASE_MAP_GENERIC.Match(fMatString[fCurrentMatArrayId]).Success) {
                refText = subMat.TextureGeneric;
                refText.assigned = true;
            }
            else {
                if (regEx_ASE_MAP_DIFFUSE.Match(fMatString[fCurrentMatArrayId]).Success) {
                    refText = subMat.TextureDiffuse;
                    refText.assigned = true;
                }
                else {
                    if (regEx_ASE_MAP_REFLECT.Match(fMatString[fCurrentMatArrayId]).Success) {
                        refText = subMat.TextureReflect;
                        refText.assigned = true;
                    }
                    else {
                        if (regEx_ASE_MAP_SHINESTRENGTH.Match(fMatString[fCurrentMatArrayId]).Success) {
                            refText = subMat.TextureShineStrength;
                            refText.assigned = true;
                        }
                        else {
                            if (regEx_ASE_MAP_BUMP.Match(fMatString[fCurrentMatArrayId]).Success) {
                                refText = subMat.TextureBump;
                                refText.assigned = true;
                            }
                        }
                    }
                }
            }

            if (refText != null) {
                refText.fileName = "";

                fCurrentMatArrayId++;
                refText.mapName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MAP_NAME);
                fCurrentMatArrayId++;
                refText.mapClass = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MAP_CLASS);
                fCurrentMatArrayId++;
                readMatVertex1i(ref fMatString[fCurrentMatArrayId], ASE_MAP_SUBNO, ref refText.mapSubNo);
                fCurrentMatArrayId++;
                readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MAP_AMOUNT, ref refText.mapAmount);
            }

            while (fCurrentMatArrayId < endTagIndex) {
                fCurrentMatArrayId++;

                if (refText != null) {
                    if (regEx_ASE_MAP_BITMAP.Match(fMatString[fCurrentMatArrayId]).Success) {
                        refText.fileName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_BITMAP);
                    }
                }

                //idea #2
                if (refText != null) {
                    if (regEx_ASE_MAP_TYPE.Match(fMatString[fCurrentMatArrayId]).Success) {
                        refText.mapType = readString(ref fMatString[fCurrentMatArrayId], ASE_MAP_TYPE);
                    }
                }
                if (refText != null) {
                    if (regEx_ASE_UVW_BLUR.Match(fMatString[fCurrentMatArrayId]).Success) {
                        readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_UVW_BLUR, ref refText.mapBlur);
                    }
                }
            }
            return true;
        }

        void readMatChunk(int index) {
            PtMaterial mat = new PtMaterial();
            mat.init();

            fCurrentMatArrayId = 0;

            // MapNo holds readMaterialList's loop index, not the number written after *MATERIAL.
            mat.MapNo = index;
            fCurrentMatArrayId++; //FROM "ASE_MATERIAL_MAPNO" TO "ASE_MAT_NAME"

            mat.MatName = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_NAME);
            fCurrentMatArrayId++;
            mat.MatClass = readMatString(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_CLASS);
            fCurrentMatArrayId++;
            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_AMBIENT, ref mat.Ambient);
            fCurrentMatArrayId++;
            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_DIFFUSE, ref mat.Diffuse);
            fCurrentMatArrayId++;
            readMatVertex3f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SPECULAR, ref mat.Specular);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SHINE, ref mat.Shine);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_SHINESTRENGTH, ref mat.ShineStrenght);
            fCurrentMatArrayId++;
            readMatVertex1f(ref fMatString[fCurrentMatArrayId], ASE_MATERIAL_TRANSPARENCY, ref mat.Transparency);

            // Stops at Length-1 because the cursor is moved before use; the last line of the slice
            // is still tested.
            while (fCurrentMatArrayId < fMatString.Length-1) {
                fCurrentMatArrayId++;
                if(regEx_ASE_NUMSUBMTLS.Match(fMatString[fCurrentMatArrayId]).Success){
                    readMatVertex1i(ref fMatString[fCurrentMatArrayId], ASE_NUMSUBMTLS, ref mat.NumSubMaterials);
                    // Moves past the count line before the submaterials are read; each
                    // readSubMatChunk call then scans forward to its own *MATERIAL_NAME line.
                    fCurrentMatArrayId++;
                    if (mat.NumSubMaterials > 0) {
                        mat.subMats = new PtSubMaterialSettings[mat.NumSubMaterials];
                        for (int i = 0; i < mat.NumSubMaterials; i++) {
                            mat.subMats[i] = new PtSubMaterialSettings();
                            readSubMatChunk(i, ref mat.subMats[i],0);
                        }
                    }
                }
                else {
                    if (regEx_ASE_MAP.Match(fMatString[fCurrentMatArrayId]).Success) {
                        readTextureChunk(ref mat);
                    }
                }
            }
            fMatList.Add(mat);
        }

        /// <summary>
        /// Called with the cursor on *MATERIAL_LIST. Reads the material count, then for each
        /// material finds its *MATERIAL line and the line that ends its slice, copies that range
        /// into fMatString and hands it to readMatChunk. A slice ends at the next *MATERIAL line,
        /// and the last one at the first *GEOMOBJECT line, so the last slice also holds the list's
        /// closing braces and any lines before the first object. Returns false on a zero count or
        /// when a *GEOMOBJECT line comes before an expected *MATERIAL line.
        /// </summary>
        bool readMaterialList() {
            fCurrentId++; //FROM "ASE_MATERIAL_LIST" TO "ASE_MATERIAL_COUNT"
            seek(ASE_MATERIAL_COUNT, ASE_GEOMOBJECT);
            // A count line that cannot be parsed leaves fMaterialCount at 0 and so takes the abort
            // path below.
            readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MATERIAL_COUNT, ref fMaterialCount);
            if (fMaterialCount == 0) {
                MessageBox.Show(fFilename +" contains no Material. Loading aborted.");
                return false;
            }

            int startIndex = fCurrentId;
            int endIndex;

            // The word boundary keeps *MATERIAL_NAME, *MATERIAL_REF and *SUBMATERIAL lines from
            // being taken as material starts.
            Regex seekStringMat = new Regex("\\" + ASE_MATERIAL + "\\b", RegexOptions.Compiled);
            Regex seekStringGeo = new Regex("\\" + ASE_GEOMOBJECT + "\\b", RegexOptions.Compiled);
            for (int i = 0; i < fMaterialCount; i++) {
                for (int j = fCurrentId + 1; j < fFileStrings.Length; j++) {
                    if (seekStringMat.Match(fFileStrings[j]).Success) {
                        startIndex = j;
                        break; //found
                    }
                    else {
                        if (seekStringGeo.Match(fFileStrings[j]).Success) {
                            startIndex = -1;
                            break; //not found
                        }
                    }
                }
                if (startIndex == -1) {
                    return false; //not found !!!
                }
                fCurrentId = startIndex;

                endIndex = -1;
                if (i < fMaterialCount - 1) {
                    for (int j = fCurrentId + 1; j < fFileStrings.Length; j++) {
                        if (seekStringMat.Match(fFileStrings[j]).Success) {
                            endIndex = j;
                            break; //found
                        }
                        else {
                            if (seekStringGeo.Match(fFileStrings[j]).Success) {
                                endIndex = -1;
                                break; //not found
                            }
                        }
                    }
                }
                else {
                    for (int j = fCurrentId + 1; j < fFileStrings.Length; j++) {
                        if (seekStringGeo.Match(fFileStrings[j]).Success) {
                            endIndex = j;
                            break; //found
                        }
                    }
                }
                if (endIndex == -1) {
                    return false; //not found !!!
                }

                //fill the materialstring
                fMatString = new String[endIndex - startIndex];
                for (int j = 0; j < fMatString.Length; j++) {
                    fMatString[j] = fFileStrings[startIndex + j];
                }

                readMatChunk(i);
                fMatString = null;
            }
            return true;
        }

        /// <summary>
        /// True when count is not negative and smaller than the number of lines from the cursor to
        /// the end. Example: 150 lines and the cursor at 100 leave 50, so counts 0 to 49 pass.
        /// readObjects calls it before each fixed-length run of reads so the run stays inside the
        /// array; a negative count read from the file also fails here.
        /// </summary>
        bool hasLines(int count) {
            return count >= 0 && count < fFileStrings.Length - fCurrentId;
        }

        /// <summary>
        /// Range check for face corner indices: true for 0 to count-1.
        /// </summary>
        bool isIndexOf(int index, int count) {
            return index >= 0 && index < count;
        }

        /// <summary>
        /// Index of the first line at or after the cursor that contains a closing brace, or -1.
        /// Called from inside the *MESH_NORMALS block, so the first brace found is taken as that
        /// block's end.
        /// </summary>
        int skipNormals() {
            Regex endTag = new Regex(ASE_END_TAG, RegexOptions.Compiled);
            for (int i = fCurrentId; i < fFileStrings.Length; i++) {
                if (endTag.Match(fFileStrings[i]).Success) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Called with the cursor on the first *GEOMOBJECT line. Counts the *GEOMOBJECT lines up to
        /// the end of the file, then reads that many objects in order, each into a PtMesh_LWL.
        /// Objects where no mesh is found, or with zero vertices or faces, are passed over by
        /// seeking the next *GEOMOBJECT and are not added to fGlMeshs. Within a mesh the reads
        /// follow a fixed layout: vertex list, face list, optional texture vertices and texture
        /// faces, optional normals, then the material line at a fixed offset. A count that would
        /// run past the end of the file, or a corner index out of range, ends the load with false.
        /// </summary>
        bool readObjects() {
            bool nomaterial = false;
            int oldcounter = fCurrentId;
            int counter = fCurrentId;

            for (counter = fCurrentId; counter < fFileStrings.Length; counter++) {
                if (regEx_ASE_GEOMOBJECT.Match(fFileStrings[counter]).Success) {

                    fGeoObjectCount++;
                }
            }
            fCurrentId = oldcounter;

            for (int MyObjectCount = 0; MyObjectCount < fGeoObjectCount; MyObjectCount++) {
                if (fCurrentId > fFileStrings.Length - 1) {
                    return false;
                }
                PtMesh_LWL mesh = new PtMesh_LWL();

                seek(ASE_NODE_NAME, ASE_MESH_NUMVERTEX);  //zwischen GEO OBJECT und NODE_NAME
                mesh.Name = readMatString(ref fFileStrings[fCurrentId], ASE_NODE_NAME);

                // A skipped object still uses one pass of the loop, because fGeoObjectCount counts
                // every *GEOMOBJECT line.
                if (!seek(ASE_MESH)) {
                    seek(ASE_GEOMOBJECT);
                    continue;
                }

                seek(ASE_MESH_NUMVERTEX, ASE_GEOMOBJECT);  //zwischen NODE_NAME(oder ASE_MESH) und ASE_MESH_NUMVERTEX

                readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MESH_NUMVERTEX, ref mesh.NumVertices);
                if (mesh.NumVertices == 0) {
                    seek(ASE_GEOMOBJECT);
                    continue;
                }
                // *MESH_NUMFACES is read from the line right after *MESH_NUMVERTEX, without a
                // seek.
                fCurrentId++;
                readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MESH_NUMFACES, ref mesh.NumFaces);
                if (mesh.NumFaces == 0) {
                    seek(ASE_GEOMOBJECT);
                    continue;
                }

                seek(ASE_MESH_VERTEX_LIST, ASE_GEOMOBJECT); //zwischen ASE_MESH_NUMFACES und ASE_MESH_VERTEX_LIST

                // From the list tag to its first entry; entries are read by position, one per
                // line, so the list must hold exactly NumVertices lines.
                fCurrentId++;
                if (!hasLines(mesh.NumVertices)) {
                    return false;
                }
                mesh.initVertexList(mesh.NumVertices);

                for (int i = 0; i < mesh.NumVertices; i++) {
                    // The vertex at array position i comes from line i of the list; the index
                    // written on the line is kept in ID but does not decide the position.
                    readMeshVertex_1i_3f(ref fFileStrings[fCurrentId], ASE_MESH_VERTEX, out mesh.vertexList[i]);
                    fCurrentId++;
                }
                fCurrentId += 2; //skip MESH_FACE_LIST tag, skip "}"

                // One extra line is required for the face list's closing brace.
                if (!hasLines(mesh.NumFaces + 1)) {
                    return false;
                }
                mesh.initFaceList(mesh.NumFaces);
                for (int i = 0; i < mesh.NumFaces; i++) {
                    readMeshFaces_1i_4i(ref fFileStrings[fCurrentId], ASE_MESH_FACE, out mesh.faceList[i]);
                    // Every corner index must lie in 0..NumVertices-1, and one bad face fails the
                    // whole load; generateNormals later indexes vertexList with these values
                    // without checking them again.
                    if (!isIndexOf(mesh.faceList[i].vertexID.x, mesh.NumVertices) || !isIndexOf(mesh.faceList[i].vertexID.y, mesh.NumVertices) || !isIndexOf(mesh.faceList[i].vertexID.z, mesh.NumVertices)) {
                        return false;
                    }
                    fCurrentId++;
                }
                fCurrentId++; //skip "}"

                // Texture coordinates are optional, and IndexOf finds the tag anywhere on the
                // line. When the tag is absent the cursor stays put, and the normals test below
                // looks at the same line.
                if (fFileStrings[fCurrentId].IndexOf(ASE_MESH_NUMTVERTEX) > -1) {
                    readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MESH_NUMTVERTEX, ref mesh.NumUVVertices);

                    if (mesh.NumUVVertices > 0) {
                        // Skips the count line and the *MESH_TVERTLIST line to reach the first
                        // texture vertex.
                        fCurrentId += 2;

                        if (!hasLines(mesh.NumUVVertices + 1)) {
                            return false;
                        }
                        mesh.initUVList(mesh.NumUVVertices);
                        for (int i = 0; i < mesh.NumUVVertices; i++) {
                            // Texture vertices share the index-plus-three-floats layout of
                            // positions; generateDrawData later uses only x and y, as u and v.
                            readMeshVertex_1i_3f(ref fFileStrings[fCurrentId], ASE_MESH_TVERT, out mesh.uvList[i]);
                            fCurrentId++;
                        }
                        fCurrentId++; //skip "}"

                        // Texture faces are looked for only when texture vertices were present.
                        if (fFileStrings[fCurrentId].IndexOf(ASE_MESH_NUMTVFACES) > -1) {
                            readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MESH_NUMTVFACES, ref mesh.NumUVFaces);

                            // Skips the count line and the *MESH_TFACELIST line whatever the
                            // count; the list's closing brace is skipped only in the branch for a
                            // count above zero.
                            fCurrentId += 2;

                            if (!hasLines(mesh.NumUVFaces + 1)) {
                                return false;
                            }
                            mesh.initUVFaceList(mesh.NumUVFaces);

                            if (mesh.NumUVFaces > 0) {
                                for (int i = 0; i < mesh.NumUVFaces; i++) {
                                    readMeshUVFaces_1i_4i(ref fFileStrings[fCurrentId], ASE_MESH_TFACE, out mesh.uvFaceList[i]);
                                    // Texture face indices are checked against NumUVVertices,
                                    // which lets generateDrawData index uvList directly.
                                    if (!isIndexOf(mesh.uvFaceList[i].vertexID.x, mesh.NumUVVertices) || !isIndexOf(mesh.uvFaceList[i].vertexID.y, mesh.NumUVVertices) || !isIndexOf(mesh.uvFaceList[i].vertexID.z, mesh.NumUVVertices)) {
                                        return false;
                                    }
                                    fCurrentId++;
                                }
                                fCurrentId++; //skip "}"
                            }
                        }
                    }
                    else {
                        // With a zero count both texture lists are created empty and NumUVFaces is
                        // 0, so generateDrawData takes its path for meshes without texture
                        // coordinates.
                        mesh.NumUVVertices = 0;
                        mesh.NumUVFaces = 0;
                        mesh.initUVList(mesh.NumUVVertices);
                        mesh.initUVFaceList(mesh.NumUVFaces);
                        fCurrentId++; //skip tag, now we are at MESH_UVFACELIST tag
                    }
                }

                // *MESH_NORMALS is optional. With fForceNormalCalculation the block is passed
                // over, because normals are computed later; otherwise per-corner normals are read
                // into drawNormals.
                if (fFileStrings[fCurrentId].IndexOf(ASE_MESH_NORMALS) > -1) {

                    if (fForceNormalCalculation) {
                        fCurrentId++;
                        // Only the position of the block's closing brace is needed here.
                        int endIndex = skipNormals();
                        if (endIndex == -1) {
                            return false;
                        }
                        fCurrentId = endIndex;
                    }
                    else {
                        // Moves to the first *MESH_FACENORMAL line. Each face then takes four
                        // lines, its face normal followed by the normals of corners a, b and c,
                        // which is why 4*NumFaces lines are required; the face normal line itself
                        // is not read.
                        seek(ASE_MESH_FACENORMAL, "}");

                        if (!hasLines(4 * mesh.NumFaces)) {
                            return false;
                        }
                        // drawNormals holds three entries per face in corner order, the same order
                        // generateDrawData uses for drawVertices, so entry 3*i+k belongs to corner
                        // k of face i. Example: face 2, corner b is entry 7.
                        mesh.numDrawNormals = 3 * mesh.NumFaces;
                        mesh.initDrawNormals(3 * mesh.NumFaces);

                        for (int i = 0; i < mesh.NumFaces; i++) {
                            fCurrentId++;   //skip to vertex normal a
                            readMeshFaceVertexNormal_1i_3f(ref fFileStrings[fCurrentId], ASE_MESH_VERTEXNORMAL, out mesh.drawNormals[3 * i]);
                            fCurrentId++;   //skip to vertex normal b
                            readMeshFaceVertexNormal_1i_3f(ref fFileStrings[fCurrentId], ASE_MESH_VERTEXNORMAL, out mesh.drawNormals[3 * i + 1]);
                            fCurrentId++;   //skip to vertex normal c
                            readMeshFaceVertexNormal_1i_3f(ref fFileStrings[fCurrentId], ASE_MESH_VERTEXNORMAL, out mesh.drawNormals[3 * i + 2]);
                            fCurrentId++; //skip to next face
                        }
                        seek("}");
                    }
                    // The normals branch leaves the cursor on the normals block's closing brace,
                    // one line before where the path without normals stands, so it steps five
                    // lines where that path steps four; both then test the same line for
                    // *WIREFRAME_COLOR or *MATERIAL_REF.
                    fCurrentId += 5;
                }
                else {
                    fCurrentId += 4;
                }

                // An object with a wireframe colour on this line gets its own new white default
                // material, appended to fMatList, and Matref points at it. If neither tag is
                // found, Matref keeps its initial value.
                if (fFileStrings[fCurrentId].IndexOf(ASE_WIREFRAME_COLOR) > -1) {
                    nomaterial = true;
                    //add some Default Material of
                    PtMaterial m = new PtMaterial();
                    m.init();
                    m.Diffuse.init(1.0f, 1.0f, 1.0f);
                    fMatList.Add(m);
                    mesh.Matref = fMatList.Count - 1;
                }
                else {
                    if (fFileStrings[fCurrentId].IndexOf(ASE_MATERIAL_REF) > -1) {
                        readMatVertex1i(ref fFileStrings[fCurrentId], ASE_MATERIAL_REF, ref mesh.Matref);
                    }
                }
                fCurrentId++; //skip "}"

                // Between objects one more brace is skipped; the next pass finds its *NODE_NAME by
                // a forward seek from here.
                if (MyObjectCount < fGeoObjectCount - 1) {
                    fCurrentId++; //skip "}"
                }

                fGlMeshs.Add(mesh);
            }
            // One message covers all objects that were given a default material.
            if (nomaterial) {
                MessageBox.Show("One ore more Objects without Material found. Using Default Mat");
            }

            return true;
        }

        /// <summary>
        /// Resets all parse state, so a second call on the same loader starts from empty lists. It
        /// then expects *SCENE, *MATERIAL_LIST and the first *GEOMOBJECT in that order, each step
        /// starting from the cursor the previous one left. The line array is released only after a
        /// fully successful parse.
        /// </summary>
        Boolean parseFile() {
            PtProfiler.start("ASELoader [parseFile]");
            fMaterialCount = 0;
            fGeoObjectCount = 0;
            fCurrentId = 0;

            fMatList = null;
            fGlMeshs = null;

            fMatList = new ArrayList();
            fGlMeshs = new ArrayList();

            // The scene and the material list must both come before the first *GEOMOBJECT; a file
            // with no material list fails here.
            if (!seek(ASE_SCENE, ASE_GEOMOBJECT)) {
                return false;
            }
            readScene();

            // materialList einlesen
            if (!seek(ASE_MATERIAL_LIST, ASE_GEOMOBJECT)) {
                return false;
            }
            if (!readMaterialList()) {
                return false;
            }

            // objekte einlesen
            if (!seek(ASE_GEOMOBJECT)) {
                return false;
            }
            if (!readObjects()) {
                return false;
            }
            fFileStrings = null;
            PtProfiler.stop("ASELoader [parseFile]");
            return true;
        }

        # region read line parameters

        /// <summary>
        /// Returns a quoted value: it skips the tag, one separator and the opening quote, and drops
        /// the last character. Example: '*BITMAP "tex.bmp"' has 17 characters and a 7-character
        /// tag, so Substring(9, 7) gives tex.bmp. A line too short for this shows a message box and
        /// gives an empty string.
        /// </summary>
        string readMatString(ref String orgStr, String comparestr) {
            try {

                string tstr = orgStr.Substring(comparestr.Length + 2, orgStr.Length - comparestr.Length - 3);
                return tstr;
            }
            catch {
                MessageBox.Show("Error: readMatString [" + orgStr + "]");
                return "";
            }
        }

        /// <summary>
        /// Returns everything after the tag and one separator, with no quotes removed. Example:
        /// "*MAP_TYPE Screen" has 16 characters and a 9-character tag, so Substring(10, 6) gives
        /// Screen.
        /// </summary>
        string readString(ref String orgStr, String comparestr) {
            try {

                string tstr = orgStr.Substring(comparestr.Length + 1, orgStr.Length - comparestr.Length - 1);
                return tstr;
            }
            catch {
                MessageBox.Show("Error: readMatString [" + orgStr + "]");
                return "";
            }
        }

        bool readBoolString(ref String orgStr, String comparestr) {
            try {

                string tstr = orgStr.Substring(comparestr.Length + 2, orgStr.Length - comparestr.Length - 3).Trim();
                if (tstr.Equals("ON")) {
                    return true;
                }
                return false;
            }
            catch {
                MessageBox.Show("Error: readMatString [" + orgStr + "]");
                return false;
            }
        }

        /// <summary>
        /// Parses the integer after the tag. Example: "*MATERIAL_COUNT 2" gives 2. On failure v
        /// becomes 0, a message box is shown and false is returned, so callers that test the value
        /// for zero also catch lines that could not be parsed.
        /// </summary>
        Boolean readMatVertex1i(ref String orgStr, String comparestr, ref int v) {
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                v = Convert.ToInt32(tstr.Trim());
            }
            catch {
                v = 0;
                MessageBox.Show("Error: readMatVertex1i [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as readMatVertex1i for one float, parsed with ni, whose decimal separator is a
        /// period.
        /// </summary>
        Boolean readMatVertex1f(ref String orgStr, String comparestr, ref float v) {
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                v = (float)Convert.ToDouble(tstr.Trim(), ni);
            }
            catch {
                v = 0.0f;
                MessageBox.Show("Error: readMatVertex1f [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects exactly three numbers after the tag, separated by spaces or tabs. Any other
        /// count sets v to zero and shows a message but still returns true; only a parse error
        /// returns false.
        /// </summary>
        Boolean readMatVertex3f(ref String orgStr, String comparestr, ref Vertex3f v) {
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                string[] tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 3) {
                    v.x = (float)Convert.ToDouble(tleft[0], ni);
                    v.y = (float)Convert.ToDouble(tleft[1], ni);
                    v.z = (float)Convert.ToDouble(tleft[2], ni);
                }
                else {
                    v.init(0, 0, 0);
                    MessageBox.Show("Unsupported Mat Vertex3f Entry found: [" + tleft.Length + "] " + orgStr);
                }
            }
            catch {
                v.init(0.0f, 0.0f, 0.0f);
                MessageBox.Show("Error: readMatVertex3f [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects an index and three floats: "*MESH_VERTEX 0 1.5 -2.0 3.0" gives ID 0 and (1.5,
        /// -2, 3). A wrong token count gives ID -1 and a zero vertex but still returns true.
        /// </summary>
        Boolean readMeshVertex_1i_3f(ref String orgStr, String comparestr, out PtMeshVertex_LWL v) {
            v = new PtMeshVertex_LWL();
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                string[] tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 4) {
                    v.ID = Convert.ToInt32(tleft[0]);
                    v.vertex.x = (float)Convert.ToDouble(tleft[1], ni);
                    v.vertex.y = (float)Convert.ToDouble(tleft[2], ni);
                    v.vertex.z = (float)Convert.ToDouble(tleft[3], ni);
                }
                else {
                    v.ID = -1;
                    v.vertex.init(0.0f, 0.0f, 0.0f);
                    MessageBox.Show("Unsupported Mesh Vertex Entry found: [" + tleft.Length + "] " + orgStr);
                }
            }
            catch {
                v.ID = -1;
                v.vertex.init(0.0f, 0.0f, 0.0f);
                MessageBox.Show("Error: readMeshVertex_1i_3f [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a face by token position after the tag. "*MESH_FACE 0: A: 0 B: 1 C: 2 AB: 1 BC: 1
        /// CA: 0 *MESH_SMOOTHING 1 *MESH_MTLID 0" gives 17 tokens: token 0 is "0:" with the colon
        /// cut off, tokens 2, 4 and 6 are the corner indices and token 14 holds the smoothing
        /// groups. With 16 tokens the smoothing value counts as absent and smoothing_grp is -1.
        /// Other counts give ID -1 and corners 0, 0, 0 but still return true.
        /// </summary>
        Boolean readMeshFaces_1i_4i(ref String orgStr, String comparestr, out PtMeshFace_LWL face) {
            face = new PtMeshFace_LWL();
            string[] tleft = null;
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 17) {
                    face.ID = Convert.ToInt32(tleft[0].Substring(0, tleft[0].Length - 1));
                    face.vertexID.x = Convert.ToInt32(tleft[2]);
                    face.vertexID.y = Convert.ToInt32(tleft[4]);
                    face.vertexID.z = Convert.ToInt32(tleft[6]);

                    // Only the first group of a comma-separated list is kept: "1,4" gives 1.
                    string[] sgs = tleft[14].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sgs.Length > 0) {
                        face.smoothing_grp = Convert.ToInt32(sgs[0]);
                    }
                }
                else {
                    if (tleft.Length == 16) {
                        face.ID = Convert.ToInt32(tleft[0].Substring(0, tleft[0].Length - 1));
                        face.vertexID.x = Convert.ToInt32(tleft[2]);
                        face.vertexID.y = Convert.ToInt32(tleft[4]);
                        face.vertexID.z = Convert.ToInt32(tleft[6]);

                        face.smoothing_grp = -1;
                    }
                    else {
                        face.ID = -1;
                        face.smoothing_grp = -1;
                        face.vertexID.init(0, 0, 0);
                        MessageBox.Show("Unsupported Mesh Face Entry found: [" + tleft.Length + "] " + orgStr);
                    }
                }
            }
            catch {
                face.ID = -1;
                face.smoothing_grp = -1;
                face.vertexID.init(0, 0, 0);
                MessageBox.Show("Error: readMeshFaces_1i_4i [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects an index and three texture-vertex indices: "*MESH_TFACE 0 4 5 6" gives corners
        /// 4, 5 and 6.
        /// </summary>
        Boolean readMeshUVFaces_1i_4i(ref String orgStr, String comparestr, out PtMeshUVFace_LWL face) {
            face = new PtMeshUVFace_LWL();
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                string[] tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 4) {
                    face.ID = Convert.ToInt32(tleft[0]);
                    face.vertexID.x = Convert.ToInt32(tleft[1]);
                    face.vertexID.y = Convert.ToInt32(tleft[2]);
                    face.vertexID.z = Convert.ToInt32(tleft[3]);
                }
                else {
                    face.ID = -1;
                    face.vertexID.init(0, 0, 0);
                    MessageBox.Show("Unsupported Mesh UV Face Entry found: [" + tleft.Length + "] " + orgStr);
                }
            }
            catch {
                face.ID = -1;
                face.vertexID.init(0, 0, 0);
                MessageBox.Show("Error: readMeshUVFaces_1i_4i [" + orgStr + "]");
                return false;
            }
            return true;
        }

        Boolean readMeshFaceNormal_1i_3f(ref String orgStr, String comparestr, out Vertex3f v) {
            v = new Vertex3f();
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                string[] tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 4) {
                    v.x = (float)Convert.ToDouble(tleft[1], ni);
                    v.y = (float)Convert.ToDouble(tleft[2], ni);
                    v.z = (float)Convert.ToDouble(tleft[3], ni);
                }
                else {
                    v.init(0f, 0f, 0f);
                    MessageBox.Show("Unsupported Mesh Face Normal Entry found: [" + tleft.Length + "] " + orgStr);
                }
            }
            catch {
                v.init(0f, 0f, 0f);
                MessageBox.Show("Error: readMeshFaceNormal_1i_3f [" + orgStr + "]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects a vertex index and three floats; the index is dropped, because readObjects
        /// places each normal by its line position within the face.
        /// </summary>
        Boolean readMeshFaceVertexNormal_1i_3f(ref String orgStr, String comparestr, out Vertex3f v) {
            v = new Vertex3f();
            try {
                String tstr = orgStr.Substring(comparestr.Length, orgStr.Length - comparestr.Length);
                string[] tleft = tstr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tleft.Length == 4) {
                    v.x = (float)Convert.ToDouble(tleft[1], ni);
                    v.y = (float)Convert.ToDouble(tleft[2], ni);
                    v.z = (float)Convert.ToDouble(tleft[3], ni);
                }
                else {
                    v.init(0, 0, 0);
                    MessageBox.Show("Unsupported Mesh Face Normal Entry found: [" + tleft.Length + "] " + orgStr);
                }
            }
            catch {
                v.init(0.0f, 0.0f, 0.0f);
                MessageBox.Show("Error: readMeshFaceVertexNormal_1i_3f [" + orgStr + "]");
                return false;
            }
            return true;
        }

        #endregion
        #endregion

        #region 'transformations/filter
        /// <summary>
        /// Für die 3DSMax-Dateien ist eine y-z-Koordinatenvertauschung nötig
        /// </summary>
        public void rotateEntries() {
            PtProfiler.start("ASELoader [rotateEntries]");
            float tempvalue;
            for (int i = 0; i < fGlMeshs.Count; i++) {
                PtMesh_LWL m = (PtMesh_LWL)fGlMeshs[i];
                for (int j = 0; j < m.NumVertices; j++) {
                    // Maps (x, y, z) to (x, z, -y), so (1, 2, 3) becomes (1, 3, -2). This is a
                    // quarter turn about the x axis with determinant +1, so lengths, face winding
                    // and the side a normal points to are kept.
                    tempvalue = m.vertexList[j].vertex.z;
                    m.vertexList[j].vertex.z = -(m.vertexList[j].vertex.y);
                    m.vertexList[j].vertex.y = tempvalue;
                }
                // Normals exist here only when readObjects read them from the file; they get the
                // same mapping so they stay matched to the rotated positions.
                if (m.numDrawNormals > 0) {
                    for (int j = 0; j < m.numDrawNormals; j++) {
                        tempvalue = m.drawNormals[j].z;
                        m.drawNormals[j].z = -(m.drawNormals[j].y);
                        m.drawNormals[j].y = tempvalue;
                    }
                }
            }
            PtProfiler.stop("ASELoader [rotateEntries]");
        }

        /// <summary>
        /// Ermittelt die Minimalen und Maximalen Vertex Werten in einer Geometry/mit einem Mesh und setzt sie pro Mesh
        /// </summary>
        public void calcMinMaxVertex() {
            PtProfiler.start("ASELoader [calcMinMaxVertex]");
            for (int i = 0; i < fGlMeshs.Count; i++) {
                PtMesh_LWL m = (PtMesh_LWL)fGlMeshs[i];
                // Bounds start from the first vertex rather than from a fixed value, so any
                // coordinate range works; scaleData reads them, so they have to be taken after
                // rotation and before scaling.
                if (m.NumVertices > 0) {
                    m.MinVertex = new Vertex3f(m.vertexList[0].vertex);
                    m.MaxVertex = new Vertex3f(m.vertexList[0].vertex);

                    for (int j = 1; j < m.NumVertices; j++) {
                        if (m.vertexList[j].vertex.x < m.MinVertex.x) m.MinVertex.x = m.vertexList[j].vertex.x;
                        if (m.vertexList[j].vertex.y < m.MinVertex.y) m.MinVertex.y = m.vertexList[j].vertex.y;
                        if (m.vertexList[j].vertex.z < m.MinVertex.z) m.MinVertex.z = m.vertexList[j].vertex.z;

                        if (m.vertexList[j].vertex.x > m.MaxVertex.x) m.MaxVertex.x = m.vertexList[j].vertex.x;
                        if (m.vertexList[j].vertex.y > m.MaxVertex.y) m.MaxVertex.y = m.vertexList[j].vertex.y;
                        if (m.vertexList[j].vertex.z > m.MaxVertex.z) m.MaxVertex.z = m.vertexList[j].vertex.z;
                    }
                }
            }
            PtProfiler.stop("ASELoader [calcMinMaxVertex]");
        }

        /// <summary>
        /// Skaliert die gelesenen Werte, sodass die größte Abmessung von Breite/Höhe/Tiefe in die Größe von maxSideSize passen
        /// </summary>
        public void scaleData() {
            if (!fEnableAutoScale) return;
            PtProfiler.start("ASELoader [scaleData]");
            // These starting values are replaced by the first mesh's bounds and matter only when
            // there are no meshes, in which case no vertex is changed.
            Vertex3f SceneMin = new Vertex3f(10000, 10000, 10000);
            Vertex3f SceneMax = new Vertex3f(0, 0, 0);

            int i = 0;
            foreach (PtMesh_LWL m in fGlMeshs) {
                if (i == 0) {
                    SceneMin.init(m.MinVertex);
                    SceneMax.init(m.MaxVertex);
                }
                else {
                    if (m.MinVertex.x < SceneMin.x) SceneMin.x = m.MinVertex.x;
                    if (m.MinVertex.y < SceneMin.y) SceneMin.y = m.MinVertex.y;
                    if (m.MinVertex.z < SceneMin.z) SceneMin.z = m.MinVertex.z;
                    if (m.MaxVertex.x > SceneMax.x) SceneMax.x = m.MaxVertex.x;
                    if (m.MaxVertex.y > SceneMax.y) SceneMax.y = m.MaxVertex.y;
                    if (m.MaxVertex.z > SceneMax.z) SceneMax.z = m.MaxVertex.z;
                }
                i++;
            }

            Vertex3f sceneDiff = new Vertex3f(0, 0, 0);
            sceneDiff.x = Math.Abs(SceneMax.x - SceneMin.x);
            sceneDiff.y = Math.Abs(SceneMax.y - SceneMin.y);
            sceneDiff.z = Math.Abs(SceneMax.z - SceneMin.z);

            // A zero extent, as in a flat scene, is replaced by 1 so the division below is
            // defined; that axis then gives a large factor, which the minimum below passes over
            // unless every axis is flat.
            if (sceneDiff.x == 0) sceneDiff.x = 1.0f;
            if (sceneDiff.y == 0) sceneDiff.y = 1.0f;
            if (sceneDiff.z == 0) sceneDiff.z = 1.0f;

            Vertex3f scale = new Vertex3f(0, 0, 0);
            scale.x = fMaxSceneSize / sceneDiff.x;
            scale.y = fMaxSceneSize / sceneDiff.y;
            scale.z = fMaxSceneSize / sceneDiff.z;

            // The smallest factor is used for all three axes, so proportions are kept and the
            // largest side ends at fMaxSceneSize. Example: extents 1000, 250 and 0 with
            // fMaxSceneSize 500 give factors 0.5, 2 and 500, so s is 0.5 and the 1000-unit side
            // becomes 500.
            float s = scale.x;
            if (scale.y < s) s = scale.y;
            if (scale.z < s) s = scale.z;

            // Scaling is about the origin, not the scene centre, so a scene away from the origin
            // also moves. Bounds are scaled with the vertices, which for a positive s keeps them
            // correct without taking them again.
            foreach (PtMesh_LWL m in fGlMeshs) {
                m.MinVertex.x = m.MinVertex.x * s;
                m.MinVertex.y = m.MinVertex.y * s;
                m.MinVertex.z = m.MinVertex.z * s;
                m.MaxVertex.x = m.MaxVertex.x * s;
                m.MaxVertex.y = m.MaxVertex.y * s;
                m.MaxVertex.z = m.MaxVertex.z * s;

                for (int n = 0; n < m.NumVertices; n++) {
                    m.vertexList[n].vertex.x = m.vertexList[n].vertex.x * s;
                    m.vertexList[n].vertex.y = m.vertexList[n].vertex.y * s;
                    m.vertexList[n].vertex.z = m.vertexList[n].vertex.z * s;
                }
            }
            PtProfiler.stop("ASELoader [scaleData]");
        }

        /// <summary>
        /// Sorgt dafür, dass die Listen mit den drawVertices und drawUV-Koordinaten entsprechend den Faces aufgebaut werden.
        /// </summary>
        public bool generateDrawData() {
            PtProfiler.start("ASELoader [generateDrawData]");
            int vertexIndex;
            int uvIndex;
            Vertex2f texCoords = new Vertex2f();
            // Reused for every mesh, first for positions and then for texture coordinates, and
            // cleared between uses.
            ArrayList vertices = new ArrayList();

            int totalFaces = 0;
            int j = 0;
            foreach (PtMesh_LWL m in fGlMeshs) {
                totalFaces += m.NumFaces;
                vertices.Clear();

                // Example: a mesh with 2 faces gets 6 draw vertices, and corner b of face 1 lands
                // at index 4.
                m.numDrawVertices = 3 * m.NumFaces;
                for (int f = 0; f < m.NumFaces; f++) {
                    vertexIndex = m.faceList[f].vertexID.x;
                    // A bad index returns false at once; meshes earlier in the list then already
                    // have new draw data and later ones do not.
                    if (vertexIndex < 0 || vertexIndex > m.vertexList.Length - 1) {
                        return false;
                    }
                    vertices.Add(m.vertexList[vertexIndex].vertex); //a
                    vertexIndex = m.faceList[f].vertexID.y;
                    if (vertexIndex < 0 || vertexIndex > m.vertexList.Length - 1) {
                        return false;
                    }
                    vertices.Add(m.vertexList[vertexIndex].vertex); //b
                    vertexIndex = m.faceList[f].vertexID.z;
                    if (vertexIndex < 0 || vertexIndex > m.vertexList.Length - 1) {
                        return false;
                    }
                    vertices.Add(m.vertexList[vertexIndex].vertex); //c
                }
                m.initDrawVertices(m.numDrawVertices);
                j = 0;
                foreach (Vertex3f vert in vertices) {
                    // Positions are copied after scaling, which is why scaleData has to run first;
                    // later changes to vertexList do not reach drawVertices.
                    m.drawVertices[j] = new Vertex3f(vert.x, vert.y, vert.z);
                    j++;
                }
                vertices.Clear();

                m.numDrawUVs = 0;
                if (m.NumUVFaces > 0) {
                    // drawUVs[k] pairs with drawVertices[k], so texture faces must match faces one
                    // to one; a count mismatch fails the whole step. Only x and y of each texture
                    // vertex are kept, as u and v.
                    if (m.NumFaces != m.NumUVFaces) {
                        MessageBox.Show("Num UV Faces not equal to Num Faces!");
                        return false;
                    }
                    m.numDrawUVs = 3 * m.NumUVFaces;
                    for (int f = 0; f < m.NumUVFaces; f++) {
                        uvIndex = m.uvFaceList[f].vertexID.x;
                        texCoords.x = m.uvList[uvIndex].vertex.x;
                        texCoords.y = m.uvList[uvIndex].vertex.y;
                        vertices.Add(texCoords);

                        uvIndex = m.uvFaceList[f].vertexID.y;
                        texCoords.x = m.uvList[uvIndex].vertex.x;
                        texCoords.y = m.uvList[uvIndex].vertex.y;
                        vertices.Add(texCoords);

                        uvIndex = m.uvFaceList[f].vertexID.z;
                        texCoords.x = m.uvList[uvIndex].vertex.x;
                        texCoords.y = m.uvList[uvIndex].vertex.y;
                        vertices.Add(texCoords);
                    }
                    m.initDrawUVs(m.numDrawUVs);
                    j = 0;
                    foreach (Vertex2f vert in vertices) {
                        m.drawUVs[j] = new Vertex2f(vert.x, vert.y);
                        j++;
                    }
                }
                else {
                    // A mesh without texture faces gets null rather than an empty array, so code
                    // reading drawUVs needs to test for null or check numDrawUVs.
                    m.drawUVs = null;
                }
            }
            PtProfiler.stop("ASELoader [generateDrawData]");
            return true;
        }

        /// <summary>
        /// generiert die Normalen für ein Meshobject
        /// </summary>
        public void generateNormals() {
            PtProfiler.start("ASELoader [generateNormalsExt2]");
            // Reused for every face: each face normal is the normalized cross product of two edge
            // vectors built from corners a, b and c.
            Vertex3f ba = new Vertex3f();
            Vertex3f cb = new Vertex3f();
            int index;
            // With smoothing on, faces that share a smoothing group share averaged normals at
            // common vertices; otherwise every face is shaded flat.
            if (fEnableNormalSmoothingCalc) {
                foreach (PtMesh_LWL m in fGlMeshs) {
                    // The distinct group numbers in the order first seen; a group's position here
                    // is its column in vertex_normal_buffer, and faces with group -1 are left out.
                    // Example: faces with groups 4, 4 and 1 give [4, 1], so group 1 uses column 1.
                    ArrayList sg_ids = new ArrayList();
                    for (int i = 0; i < m.NumFaces; i++) {
                        if (m.faceList[i].smoothing_grp != -1) {
                            bool hasThisId = false;
                            for (int j = 0; j < sg_ids.Count; j++) {
                                if (m.faceList[i].smoothing_grp == (int)sg_ids[j]) {
                                    hasThisId = true;
                                    break;
                                }
                            }
                            if (!hasThisId) {
                                sg_ids.Add(m.faceList[i].smoothing_grp);
                            }
                        }
                    }

                    if (sg_ids.Count > 0) {
                        int dim_sg_id = sg_ids.Count;

                        // One sum per vertex and group, so a vertex shared by faces of two groups
                        // gets two separate normals and the edge between the groups stays hard.
                        // The size is NumVertices times the number of groups.
                        Vertex3f[,] vertex_normal_buffer = new Vertex3f[m.NumVertices, dim_sg_id];

                        for (int i = 0; i < m.NumVertices; i++) {
                            for (int j = 0; j < dim_sg_id; j++) {
                                vertex_normal_buffer[i, j] = new Vertex3f(0, 0, 0);
                            }
                        }

                        Vertex3f[] normal_buffer = new Vertex3f[m.NumFaces];
                        for (int i = 0; i < m.NumFaces; i++) {
                            PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.x].vertex, ref m.vertexList[m.faceList[i].vertexID.y].vertex, out ba);
                            PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.y].vertex, ref m.vertexList[m.faceList[i].vertexID.z].vertex, out cb);
                            PtMath3d.vectorCrossProduct(ref ba, ref cb, out normal_buffer[i]);
                            normal_buffer[i].normalize();

                            // Each unit face normal is added once to each of its three corners in
                            // its group's column, so every face counts the same whatever its area.
                            if (m.faceList[i].smoothing_grp > -1) {
                                index = sg_ids.IndexOf(m.faceList[i].smoothing_grp);
                                vertex_normal_buffer[m.faceList[i].vertexID.x, index].x += normal_buffer[i].x;
                                vertex_normal_buffer[m.faceList[i].vertexID.x, index].y += normal_buffer[i].y;
                                vertex_normal_buffer[m.faceList[i].vertexID.x, index].z += normal_buffer[i].z;

                                vertex_normal_buffer[m.faceList[i].vertexID.y, index].x += normal_buffer[i].x;
                                vertex_normal_buffer[m.faceList[i].vertexID.y, index].y += normal_buffer[i].y;
                                vertex_normal_buffer[m.faceList[i].vertexID.y, index].z += normal_buffer[i].z;

                                vertex_normal_buffer[m.faceList[i].vertexID.z, index].x += normal_buffer[i].x;
                                vertex_normal_buffer[m.faceList[i].vertexID.z, index].y += normal_buffer[i].y;
                                vertex_normal_buffer[m.faceList[i].vertexID.z, index].z += normal_buffer[i].z;
                            }
                        }

                        for (int i = 0; i < m.NumVertices; i++) {
                            for (int j = 0; j < dim_sg_id; j++) {
                                // A zero sum means no face of that group used the vertex, or the
                                // normals cancelled out; it is left at zero instead of being
                                // normalized.
                                if (vertex_normal_buffer[i, j].x != 0 || vertex_normal_buffer[i, j].y != 0 || vertex_normal_buffer[i, j].z != 0) {
                                    vertex_normal_buffer[i, j].normalize();
                                }
                            }
                        }

                        m.numDrawNormals = 3 * m.NumFaces;
                        m.initDrawNormals(3 * m.NumFaces);
                        for (int i = 0; i < m.NumFaces; i++) {
                            // Faces without a group keep their flat face normal even when other
                            // faces of the mesh are smoothed.
                            if (m.faceList[i].smoothing_grp == -1) {
                                m.drawNormals[3 * i] = normal_buffer[i];
                                m.drawNormals[3 * i + 1] = normal_buffer[i];
                                m.drawNormals[3 * i + 2] = normal_buffer[i];
                            }
                            else {
                                index = sg_ids.IndexOf(m.faceList[i].smoothing_grp);

                                // Each corner takes the sum of its own vertex in the face's group
                                // column, in corner order a, b, c to match drawVertices.
                                m.drawNormals[3 * i] = vertex_normal_buffer[m.faceList[i].vertexID.x, index];
                                m.drawNormals[3 * i + 1] = vertex_normal_buffer[m.faceList[i].vertexID.y, index];
                                m.drawNormals[3 * i + 2] = vertex_normal_buffer[m.faceList[i].vertexID.z, index];
                            }
                        }
                    }
                    else {
                        // No face carries a group, so the result is the same as in the flat branch
                        // below.
                        Vertex3f[] normal_buffer = new Vertex3f[m.NumFaces];
                        for (int i = 0; i < m.NumFaces; i++) {
                            PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.x].vertex, ref m.vertexList[m.faceList[i].vertexID.y].vertex, out ba);
                            PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.y].vertex, ref m.vertexList[m.faceList[i].vertexID.z].vertex, out cb);
                            PtMath3d.vectorCrossProduct(ref ba, ref cb, out normal_buffer[i]);
                            normal_buffer[i].normalize();
                        }

                        m.numDrawNormals = 3 * m.NumFaces;
                        m.initDrawNormals(3 * m.NumFaces);
                        for (int i = 0; i < m.NumFaces; i++) {
                            m.drawNormals[3 * i] = normal_buffer[i];
                            m.drawNormals[3 * i + 1] = normal_buffer[i];
                            m.drawNormals[3 * i + 2] = normal_buffer[i];
                        }
                    }

                }
            }
            else {
                // Flat shading: all three corners of a face get that face's normal.
                foreach (PtMesh_LWL m in fGlMeshs) {
                    Vertex3f[] normal_buffer = new Vertex3f[m.NumFaces];
                    for (int i = 0; i < m.NumFaces; i++) {
                        PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.x].vertex, ref m.vertexList[m.faceList[i].vertexID.y].vertex, out ba);
                        PtMath3d.vectorSubtract(ref m.vertexList[m.faceList[i].vertexID.y].vertex, ref m.vertexList[m.faceList[i].vertexID.z].vertex, out cb);
                        PtMath3d.vectorCrossProduct(ref ba, ref cb, out normal_buffer[i]);
                        normal_buffer[i].normalize();
                    }

                    m.numDrawNormals = 3 * m.NumFaces;
                    m.initDrawNormals(3 * m.NumFaces);
                    for (int i = 0; i < m.NumFaces; i++) {
                        m.drawNormals[3 * i] = normal_buffer[i];
                        m.drawNormals[3 * i + 1] = normal_buffer[i];
                        m.drawNormals[3 * i + 2] = normal_buffer[i];
                    }

                    normal_buffer = null;
                }
            }
            PtProfiler.stop("ASELoader [generateNormalsExt2]");
        }

        #endregion
    }
}
