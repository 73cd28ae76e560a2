/*
 * Builds its value rows at run time. The constructor registers each Config value as a Setting with
 * a getter and a setter lambda, add places a label and a box for it in its group, layoutGroups
 * sizes the groups to their rows, and the boxes are then filled from Config. Every Apply goes
 * through store, which parses one group's boxes and writes Config only when all of them parse,
 * then pushes the new values into ParticleEngine or Scene. Presets save and load the same rows as
 * text lines keyed by Setting.Name, and loading reuses the Apply steps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DalneTia;

namespace WELNONOR
{
	/// <summary>
	/// Settings window beside the 3D view: pause and run, the loaded scene, the emitter, its
	/// pattern, the receiver, the fibre, pulse measurement, screenshots and presets. Each group
	/// shows Config's values and its Apply writes them back to Config and to the running
	/// simulation.
	/// </summary>
	public class FormSettings: System.Windows.Forms.Form
	{
		/// <summary>
		/// One value of the window: its name in presets, its control and where Config keeps it.
		/// Numbers are written with "." whatever the culture.
		/// </summary>
		private class Setting
		{
			/// <summary>
			/// Key in preset files and also the box's control name; loadPresetfromFile matches it
			/// against the trimmed text before "=".
			/// </summary>
			public string Name;
			public GroupBox Group;
			public Control Box;
			/// <summary>
			/// Runtime type of the value the getter returned when the row was added; Parse handles
			/// bool and int, and reads any other kind as a float.
			/// </summary>
			public Type Kind;
			/// <summary>
			/// Set receives the boxed object from Parse and the lambda casts it back, so Parse must
			/// return exactly the type the Config field holds.
			/// </summary>
			public Func<object> Get;
			public Action<object> Set;

			public string Text
			{
				// A check box gives "True" or "False" from bool.ToString, which is the text Parse
				// and the setter read back.
				get { return (Box is CheckBox) ? ((CheckBox)Box).Checked.ToString() : Box.Text; }
				set
				{
					// bool.Parse throws on any other text; the values written here come from
					// Format, which gives "True" or "False" for a bool.
					if (Box is CheckBox)
						((CheckBox)Box).Checked = bool.Parse(value);
					else
						Box.Text = value;
				}
			}

			/// <summary>
			/// Null when text is not a value of this setting's kind.
			/// </summary>
			public object Parse(string text)
			{
				bool flag;
				int whole;
				float number;
				// The Integer and Float styles already allow surrounding white space, so only the
				// bool branch trims; with the invariant culture, "1.5" gives 1.5f and "1,5" gives
				// null.
				if (Kind == typeof(bool))
					return bool.TryParse(text.Trim(), out flag) ? (object)flag : null;
				if (Kind == typeof(int))
					return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole) ? (object)whole : null;
				return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : null;
			}

			public string Format(object value)
			{
				// "R" gives round-trip text, so a float saved in a preset parses back to the same
				// value, e.g. 0.1f is written as "0.1"; ints and bools go through Convert with the
				// invariant culture.
				return (value is float) ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		private FormMaster fMaster;
		/// <summary>
		/// Setting objects in the order they were added; row positions, group heights, store's
		/// focus choice and preset line order all follow this order.
		/// </summary>
		private ArrayList fSettings = new ArrayList();

		private System.Windows.Forms.Button buttonPause;
		private System.Windows.Forms.Button buttonRun;
		private System.Windows.Forms.GroupBox groupBoxScene;
		private System.Windows.Forms.Label labelSceneInfo;
		private System.Windows.Forms.GroupBox groupBoxEmitter;
		private System.Windows.Forms.Button buttonApplyEmitter;
		private System.Windows.Forms.Button buttonEmit;
		private System.Windows.Forms.GroupBox groupBoxPattern;
		private System.Windows.Forms.Button buttonApplyPattern;
		private System.Windows.Forms.Button buttonLoadPattern;
		private System.Windows.Forms.GroupBox groupBoxReceiver;
		private System.Windows.Forms.Button buttonApplyReceiver;
		private System.Windows.Forms.GroupBox groupBoxFibre;
		private System.Windows.Forms.Button buttonApplyFibre;
		private System.Windows.Forms.Button buttonPulse;
		private System.Windows.Forms.Button buttonScreenshot;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		public FormSettings(FormMaster master)
		{
			InitializeComponent();
			fMaster = master;

			// Each add reads its getter once to fix Kind, so Config must already hold its values
			// here; rows appear in their group in call order.
			add(groupBoxEmitter, "emitterPosX", "Position X", () => Config.emitterPosX, v => Config.emitterPosX = (float)v);
			add(groupBoxEmitter, "emitterPosY", "Position Y", () => Config.emitterPosY, v => Config.emitterPosY = (float)v);
			add(groupBoxEmitter, "emitterPosZ", "Position Z", () => Config.emitterPosZ, v => Config.emitterPosZ = (float)v);
			add(groupBoxEmitter, "emitterParticleSpeed", "Particle speed", () => Config.emitterParticleSpeed, v => Config.emitterParticleSpeed = (float)v);
			add(groupBoxEmitter, "emitterEmittsPerSecond", "Emits per second", () => Config.emitterEmittsPerSecond, v => Config.emitterEmittsPerSecond = (float)v);
			add(groupBoxEmitter, "emitterParticlesEmitTime", "Emit time", () => Config.emitterParticlesEmitTime, v => Config.emitterParticlesEmitTime = (float)v);
			add(groupBoxEmitter, "emitterParticlesEmitDelay", "Emit delay", () => Config.emitterParticlesEmitDelay, v => Config.emitterParticlesEmitDelay = (float)v);
			add(groupBoxEmitter, "emitterParticleLifeTime", "Lifetime", () => Config.emitterParticleLifeTime, v => Config.emitterParticleLifeTime = (float)v);
			add(groupBoxEmitter, "emitterEmissionPlaneHalfSizeX", "Plane half size X", () => Config.emitterEmissionPlaneHalfSizeX, v => Config.emitterEmissionPlaneHalfSizeX = (float)v);
			add(groupBoxEmitter, "emitterEmissionPlaneHalfSizeY", "Plane half size Y", () => Config.emitterEmissionPlaneHalfSizeY, v => Config.emitterEmissionPlaneHalfSizeY = (float)v);
			add(groupBoxEmitter, "emitterSpread", "Spread", () => Config.emitterSpread, v => Config.emitterSpread = (float)v);
			add(groupBoxEmitter, "emitterPitch", "Pitch", () => Config.emitterPitch, v => Config.emitterPitch = (float)v);
			add(groupBoxEmitter, "emitterYaw", "Yaw", () => Config.emitterYaw, v => Config.emitterYaw = (float)v);
			add(groupBoxEmitter, "emitterParticleSize", "Particle size", () => Config.emitterParticleSize, v => Config.emitterParticleSize = (float)v);
			add(groupBoxEmitter, "emitterMaxParticles", "Max particles", () => Config.emitterMaxParticles, v => Config.emitterMaxParticles = (int)v);
			add(groupBoxEmitter, "emitterSamplesX", "Samples X", () => Config.emitterSamplesX, v => Config.emitterSamplesX = (int)v);
			add(groupBoxEmitter, "emitterSamplesY", "Samples Y", () => Config.emitterSamplesY, v => Config.emitterSamplesY = (int)v);
			add(groupBoxEmitter, "emitterAutoEmitt", "Auto emit", () => Config.emitterAutoEmitt, v => Config.emitterAutoEmitt = (bool)v);

			add(groupBoxPattern, "emitterPatternWidth", "Width", () => Config.emitterPatternWidth, v => Config.emitterPatternWidth = (int)v);
			add(groupBoxPattern, "emitterPatternHeight", "Height", () => Config.emitterPatternHeight, v => Config.emitterPatternHeight = (int)v);
			add(groupBoxPattern, "emitterAngleX", "Angle X", () => Config.emitterAngleX, v => Config.emitterAngleX = (float)v);
			add(groupBoxPattern, "emitterAngleY", "Angle Y", () => Config.emitterAngleY, v => Config.emitterAngleY = (float)v);
			add(groupBoxPattern, "emitterExp", "Exponent", () => Config.emitterExp, v => Config.emitterExp = (float)v);
			add(groupBoxPattern, "useEmitterPatternCalcCos", "Cosine pattern", () => Config.useEmitterPatternCalcCos, v => Config.useEmitterPatternCalcCos = (bool)v);
			add(groupBoxPattern, "emitterCosM", "Cosine m", () => Config.emitterCosM, v => Config.emitterCosM = (float)v);
			add(groupBoxPattern, "emitterCosIntensity", "Cosine intensity", () => Config.emitterCosIntensity, v => Config.emitterCosIntensity = (float)v);
			add(groupBoxPattern, "emitterCosCalcAngleX", "Cosine angle X", () => Config.emitterCosCalcAngleX, v => Config.emitterCosCalcAngleX = (float)v);
			add(groupBoxPattern, "emitterCosCalcAngleY", "Cosine angle Y", () => Config.emitterCosCalcAngleY, v => Config.emitterCosCalcAngleY = (float)v);
			add(groupBoxPattern, "halfSample", "Half sample", () => Config.halfSample, v => Config.halfSample = (bool)v);

			add(groupBoxReceiver, "receiverPosX", "Position X", () => Config.receiverPosX, v => Config.receiverPosX = (float)v);
			add(groupBoxReceiver, "receiverPosY", "Position Y", () => Config.receiverPosY, v => Config.receiverPosY = (float)v);
			add(groupBoxReceiver, "receiverPosZ", "Position Z", () => Config.receiverPosZ, v => Config.receiverPosZ = (float)v);
			add(groupBoxReceiver, "receiverSize", "Size", () => Config.receiverSize, v => Config.receiverSize = (float)v);

			add(groupBoxFibre, "fibreLength", "Length (on load)", () => Config.fibreLength, v => Config.fibreLength = (float)v);
			add(groupBoxFibre, "defNAir", "Index of air", () => Config.defNAir, v => Config.defNAir = (float)v);

			// Must follow all add calls, since group heights and button positions are computed
			// from each group's row count.
			layoutGroups();
			foreach (Setting s in fSettings)
			{
				// Starting the boxes from Format keeps their text in the invariant form Parse
				// expects.
				s.Text = s.Format(s.Get());
			}
			setPauseButtons(!Config.paused);
			setSceneInfo(Scene.IsLoaded);
		}

		/// <summary>
		/// Adds a row to group: a check box for a bool, else a text box.
		/// </summary>
		private void add(GroupBox group, string name, string caption, Func<object> get, Action<object> set)
		{
			Setting s = new Setting();
			s.Name = name;
			s.Group = group;
			s.Get = get;
			s.Set = set;
			// GetType of the boxed value, e.g. Single for a float field, so a value of the wrong
			// type in Config changes the control that is built.
			s.Kind = get().GetType();
			s.Box = (s.Kind == typeof(bool)) ? (Control)new CheckBox() : new TextBox();
			s.Box.Name = name;
			// rows(group) is counted before fSettings.Add, so it is this row's index: the third
			// row of a group (index 2) sits at y = 18 + 44 = 62, with its label 3 px lower to line
			// up with the box text.
			int y = 18 + 22 * rows(group);
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(6, y + 3);
			label.Size = new Size(112, 16);
			s.Box.Location = new Point(120, y);
			s.Box.Size = new Size(90, 20);
			group.Controls.Add(label);
			group.Controls.Add(s.Box);
			fSettings.Add(s);
		}

		private int rows(GroupBox group)
		{
			int count = 0;
			foreach (Setting s in fSettings)
			{
				if (s.Group == group)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Puts each group's buttons under its rows and stacks the groups in two columns.
		/// </summary>
		private void layoutGroups()
		{
			GroupBox[] left = { groupBoxScene, groupBoxEmitter };
			GroupBox[] right = { groupBoxPattern, groupBoxReceiver, groupBoxFibre };
			int bottom = 0;
			foreach (GroupBox[] column in new GroupBox[][] { left, right })
			{
				// The left column starts at 35, below the Pause and Run buttons (top 6, height
				// 23); the right column starts at the top.
				int y = (column == left) ? 35 : 6;
				foreach (GroupBox group in column)
				{
					foreach (Control c in group.Controls)
					{
						if (c is Button)
							c.Top = 22 + 22 * rows(group);
					}
					group.Top = y;
					// The scene group has no rows and keeps its designer height of 110; the
					// emitter group becomes 54 + 396 = 450 high, leaving 9 px under its buttons.
					if (group != groupBoxScene)
						group.Height = 54 + 22 * rows(group);
					// Groups are stacked with a 6 px gap. Left: scene at 35 and emitter at 151,
					// ending at 607; right: pattern (11 rows) at 6, receiver at 308, fibre at 456,
					// ending at 560.
					y += group.Height + 6;
				}
				bottom = Math.Max(bottom, y);
			}
			// Fibre is the last group of the right column, so both buttons go just under it, at
			// 560 with the numbers above.
			buttonPulse.Top = buttonScreenshot.Top = groupBoxFibre.Bottom + 6;
			// Only the height changes: the larger of the column end (607) and the button bottom
			// plus 6 (589) gives 607.
			ClientSize = new Size(ClientSize.Width, Math.Max(bottom, buttonPulse.Bottom + 6));
		}

		/// <summary>
		/// Writes the group's values to Config; false, with nothing written, while a box of the
		/// group holds no valid value.
		/// </summary>
		private bool store(GroupBox group)
		{
			// First pass only validates, so one bad box leaves Config untouched for the whole
			// group; focus goes to the first bad box in add order.
			foreach (Setting s in fSettings)
			{
				if (s.Group == group && s.Parse(s.Text) == null)
				{
					s.Box.Focus();
					return false;
				}
			}
			foreach (Setting s in fSettings)
			{
				if (s.Group == group)
					s.Set(s.Parse(s.Text));
			}
			return true;
		}

		private void applyEmitter()
		{
			if (!store(groupBoxEmitter))
				return;
			// Runs only after the whole group was stored. The emitter comes back through the ref
			// argument, is configured and installed, and auto emit then follows the stored flag.
			Emitter emitter = null;
			ParticleEngine.getEmitter(ref emitter);
			ParticleEngine.configureEmitter(emitter);
			ParticleEngine.setNewEmitter(emitter);
			ParticleEngine.setAutoEmitt(Config.emitterAutoEmitt);
		}

		private void applyPattern()
		{
			if (!store(groupBoxPattern))
				return;
			// The pattern is rebuilt first and the LUT after it, using the halfSample value just
			// stored.
			ParticleEngine.buildEmitterPattern();
			ParticleEngine.buildPatternLUT(Config.halfSample);
		}

		private void applyReceiver()
		{
			if (!store(groupBoxReceiver))
				return;
			// The receiver is rebuilt from the stored values before FormMaster is asked to show
			// it.
			Scene.buildReceiver();
			fMaster.showReceiver();
		}

		private void applyFibre()
		{
			// Only Config changes here; nothing running is rebuilt, so the result of store has no
			// later step to skip.
			store(groupBoxFibre);
		}

		/// <summary>
		/// An image's pixels, their first colour channel as intensity, become the emitter pattern;
		/// false, with the pattern kept, when it can't be read.
		/// </summary>
		private bool loadPattern(string filename)
		{
			PtRtTexture_LWL pattern = new PtRtTexture_LWL();
			// A false return and a thrown exception are both treated as an unreadable file.
			try
			{
				if (!pattern.loadFromFile(filename, false))
					return false;
			}
			catch (Exception)
			{
				return false;
			}
			// Reached only on success, so a failed load keeps the previous file name, pattern and
			// LUT.
			Config.lastPatternFile = filename;
			ParticleEngine.emitterPattern = pattern;
			ParticleEngine.buildPatternLUT(Config.halfSample);
			return true;
		}

		/// <summary>
		/// running is true while the simulation runs: then only Pause can be pressed, else only Run.
		/// </summary>
		public void setPauseButtons(bool running)
		{
			buttonPause.Enabled = running;
			buttonRun.Enabled = !running;
		}

		public void setSceneInfo(bool loaded)
		{
			if (!loaded)
			{
				labelSceneInfo.Text = "No scene loaded";
				return;
			}
			// One line per mesh follows, each with its refractive index to three decimals, e.g.
			// 1.5 is shown as "1.500".
			string info = "File: " + Config.lastFile + "\nTriangles: " + Scene.TriCount.ToString();
			for (int i = 0; i < Scene.model.meshs.Length; i++)
			{
				info += "\nMesh " + i.ToString() + ": n = " + Scene.model.meshs[i].refractiveIndex.ToString("0.000", CultureInfo.InvariantCulture);
			}
			labelSceneInfo.Text = info;
		}

		/// <summary>
		/// One name=value line for each value shown in this window; false when one of them is no
		/// valid value or the file can't be written.
		/// </summary>
		public bool savePresetToFile(string filename)
		{
			ArrayList lines = new ArrayList();
			foreach (Setting s in fSettings)
			{
				// Every row is validated before anything is written, so a bad box gives false and
				// leaves any existing file as it was.
				object value = s.Parse(s.Text);
				if (value == null)
					return false;
				// Lines look like "emitterPosX=0.25", in fSettings order.
				lines.Add(s.Name + "=" + s.Format(value));
			}
			try
			{
				// WriteAllLines replaces a file that already exists.
				File.WriteAllLines(filename, (string[])lines.ToArray(typeof(string)));
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shows the file's values and applies them as the Apply buttons do. An unreadable file, a
		/// line that is no name=value of this window or a bad value changes nothing and gives false.
		/// </summary>
		public bool loadPresetfromFile(string filename)
		{
			string[] lines;
			try
			{
				lines = File.ReadAllLines(filename);
			}
			catch (Exception)
			{
				return false;
			}
			Hashtable values = new Hashtable();
			foreach (string line in lines)
			{
				// Blank lines are skipped, while any other unknown line fails the whole load.
				if (line.Trim() == "")
					continue;
				string[] pair = line.Split('=');
				Setting setting = null;
				foreach (Setting s in fSettings)
				{
					// A line with no "=" or with more than one gives a Length other than 2, so it
					// matches nothing and, through the null check, returns false.
					if (pair.Length == 2 && s.Name == pair[0].Trim())
						setting = s;
				}
				object value = (setting == null) ? null : setting.Parse(pair[1]);
				if (value == null)
					return false;
				// Keyed by Setting, so a name repeated in the file keeps its last value.
				values[setting] = value;
			}
			// Boxes change only after every line has parsed, so a bad line leaves the window
			// exactly as it was.
			foreach (Setting s in values.Keys)
			{
				s.Text = s.Format(values[s]);
			}
			// Each apply stores its whole group from the boxes. Rows not named in the file keep
			// their current text; if such a box holds invalid text, that group's apply returns
			// early and the method still returns true.
			applyEmitter();
			applyPattern();
			applyReceiver();
			applyFibre();
			return true;
		}

		private void buttonPause_Click(object sender, System.EventArgs e)
		{
			// Both buttons set Config.paused first and then make the same setPause call on
			// FormMaster.
			Config.paused = true;
			setPauseButtons(false);
			fMaster.setPause();
		}

		private void buttonRun_Click(object sender, System.EventArgs e)
		{
			Config.paused = false;
			setPauseButtons(true);
			fMaster.setPause();
		}

		private void buttonApplyEmitter_Click(object sender, System.EventArgs e)
		{
			applyEmitter();
		}

		private void buttonEmit_Click(object sender, System.EventArgs e)
		{
			ParticleEngine.forceEmitt();
		}

		private void buttonApplyPattern_Click(object sender, System.EventArgs e)
		{
			applyPattern();
		}

		private void buttonLoadPattern_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.FileName = Path.GetFileName(Config.lastPatternFile);
			// With no earlier pattern file the dialog opens in the application folder, otherwise
			// in that file's folder.
			openFileDialog1.InitialDirectory = (Config.lastPatternFile == "") ? Application.StartupPath : Path.GetDirectoryName(Config.lastPatternFile);
			openFileDialog1.Filter = "Images (*.bmp;*.png)|*.bmp;*.png|All Files (*.*)|*.*";
			// The && skips loadPattern when the dialog is cancelled, so a cancel shows no message.
			if (openFileDialog1.ShowDialog() == DialogResult.OK && !loadPattern(openFileDialog1.FileName))
			{
				MessageBox.Show("Error loading Pattern File!");
			}
		}

		private void buttonApplyReceiver_Click(object sender, System.EventArgs e)
		{
			applyReceiver();
		}

		private void buttonApplyFibre_Click(object sender, System.EventArgs e)
		{
			applyFibre();
		}

		/// <summary>
		/// Emits the pulse that is measured: the measurement ends, and its graphs are drawn, as
		/// soon as no particle is in flight.
		/// </summary>
		private void buttonPulse_Click(object sender, System.EventArgs e)
		{
			// The measurement is switched on before the forced emission, and the graph window is
			// shown so the result appears there.
			ParticleEngine.setPulseMeasure();
			ParticleEngine.forceEmitt();
			fMaster.showImgWindow();
		}

		private void buttonScreenshot_Click(object sender, System.EventArgs e)
		{
			// The dialog opens in the application folder each time; no earlier path is kept.
			saveFileDialog1.InitialDirectory = Application.StartupPath;
			saveFileDialog1.Filter = "PNG Images (*.png)|*.png|All Files (*.*)|*.*";
			saveFileDialog1.DefaultExt = ".png";
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				RenderEngine.saveViewPortToFile(saveFileDialog1.FileName);
			}
		}

		private void FormSettings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// ControlBox is false, so this runs when the window is closed by other means, and it
			// records the window's settings without cancelling the close.
			Config.windowSettings.getSettingsFromForm(this);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.buttonPause = new System.Windows.Forms.Button();
			this.buttonRun = new System.Windows.Forms.Button();
			this.groupBoxScene = new System.Windows.Forms.GroupBox();
			this.labelSceneInfo = new System.Windows.Forms.Label();
			this.groupBoxEmitter = new System.Windows.Forms.GroupBox();
			this.buttonApplyEmitter = new System.Windows.Forms.Button();
			this.buttonEmit = new System.Windows.Forms.Button();
			this.groupBoxPattern = new System.Windows.Forms.GroupBox();
			this.buttonApplyPattern = new System.Windows.Forms.Button();
			this.buttonLoadPattern = new System.Windows.Forms.Button();
			this.groupBoxReceiver = new System.Windows.Forms.GroupBox();
			this.buttonApplyReceiver = new System.Windows.Forms.Button();
			this.groupBoxFibre = new System.Windows.Forms.GroupBox();
			this.buttonApplyFibre = new System.Windows.Forms.Button();
			this.buttonPulse = new System.Windows.Forms.Button();
			this.buttonScreenshot = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxScene.SuspendLayout();
			this.SuspendLayout();
			this.buttonPause.Location = new System.Drawing.Point(6,6);
			this.buttonPause.Name = "buttonPause";
			this.buttonPause.Size = new System.Drawing.Size(75,23);
			this.buttonPause.Text = "Pause";
			this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
			this.buttonRun.Location = new System.Drawing.Point(87,6);
			this.buttonRun.Name = "buttonRun";
			this.buttonRun.Size = new System.Drawing.Size(75,23);
			this.buttonRun.Text = "Run";
			this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
			this.groupBoxScene.Controls.Add(this.labelSceneInfo);
			this.groupBoxScene.Location = new System.Drawing.Point(6,35);
			this.groupBoxScene.Name = "groupBoxScene";
			this.groupBoxScene.Size = new System.Drawing.Size(218,110);
			this.groupBoxScene.Text = "Scene";
			this.labelSceneInfo.Location = new System.Drawing.Point(6,16);
			this.labelSceneInfo.Name = "labelSceneInfo";
			this.labelSceneInfo.Size = new System.Drawing.Size(206,88);
			this.groupBoxEmitter.Controls.Add(this.buttonApplyEmitter);
			this.groupBoxEmitter.Controls.Add(this.buttonEmit);
			this.groupBoxEmitter.Location = new System.Drawing.Point(6,151);
			this.groupBoxEmitter.Name = "groupBoxEmitter";
			this.groupBoxEmitter.Size = new System.Drawing.Size(218,100);
			this.groupBoxEmitter.Text = "Emitter";
			this.buttonApplyEmitter.Location = new System.Drawing.Point(135,22);
			this.buttonApplyEmitter.Name = "buttonApplyEmitter";
			this.buttonApplyEmitter.Size = new System.Drawing.Size(75,23);
			this.buttonApplyEmitter.Text = "Apply";
			this.buttonApplyEmitter.Click += new System.EventHandler(this.buttonApplyEmitter_Click);
			this.buttonEmit.Location = new System.Drawing.Point(6,22);
			this.buttonEmit.Name = "buttonEmit";
			this.buttonEmit.Size = new System.Drawing.Size(75,23);
			this.buttonEmit.Text = "Emit";
			this.buttonEmit.Click += new System.EventHandler(this.buttonEmit_Click);
			this.groupBoxPattern.Controls.Add(this.buttonApplyPattern);
			this.groupBoxPattern.Controls.Add(this.buttonLoadPattern);
			this.groupBoxPattern.Location = new System.Drawing.Point(230,6);
			this.groupBoxPattern.Name = "groupBoxPattern";
			this.groupBoxPattern.Size = new System.Drawing.Size(218,100);
			this.groupBoxPattern.Text = "Emitter Pattern";
			this.buttonApplyPattern.Location = new System.Drawing.Point(135,22);
			this.buttonApplyPattern.Name = "buttonApplyPattern";
			this.buttonApplyPattern.Size = new System.Drawing.Size(75,23);
			this.buttonApplyPattern.Text = "Apply";
			this.buttonApplyPattern.Click += new System.EventHandler(this.buttonApplyPattern_Click);
			this.buttonLoadPattern.Location = new System.Drawing.Point(6,22);
			this.buttonLoadPattern.Name = "buttonLoadPattern";
			this.buttonLoadPattern.Size = new System.Drawing.Size(95,23);
			this.buttonLoadPattern.Text = "From Image...";
			this.buttonLoadPattern.Click += new System.EventHandler(this.buttonLoadPattern_Click);
			this.groupBoxReceiver.Controls.Add(this.buttonApplyReceiver);
			this.groupBoxReceiver.Location = new System.Drawing.Point(230,112);
			this.groupBoxReceiver.Name = "groupBoxReceiver";
			this.groupBoxReceiver.Size = new System.Drawing.Size(218,100);
			this.groupBoxReceiver.Text = "Receiver";
			this.buttonApplyReceiver.Location = new System.Drawing.Point(135,22);
			this.buttonApplyReceiver.Name = "buttonApplyReceiver";
			this.buttonApplyReceiver.Size = new System.Drawing.Size(75,23);
			this.buttonApplyReceiver.Text = "Apply";
			this.buttonApplyReceiver.Click += new System.EventHandler(this.buttonApplyReceiver_Click);
			this.groupBoxFibre.Controls.Add(this.buttonApplyFibre);
			this.groupBoxFibre.Location = new System.Drawing.Point(230,218);
			this.groupBoxFibre.Name = "groupBoxFibre";
			this.groupBoxFibre.Size = new System.Drawing.Size(218,100);
			this.groupBoxFibre.Text = "Fibre";
			this.buttonApplyFibre.Location = new System.Drawing.Point(135,22);
			this.buttonApplyFibre.Name = "buttonApplyFibre";
			this.buttonApplyFibre.Size = new System.Drawing.Size(75,23);
			this.buttonApplyFibre.Text = "Apply";
			this.buttonApplyFibre.Click += new System.EventHandler(this.buttonApplyFibre_Click);
			this.buttonPulse.Location = new System.Drawing.Point(230,324);
			this.buttonPulse.Name = "buttonPulse";
			this.buttonPulse.Size = new System.Drawing.Size(106,23);
			this.buttonPulse.Text = "Pulse Measure";
			this.buttonPulse.Click += new System.EventHandler(this.buttonPulse_Click);
			this.buttonScreenshot.Location = new System.Drawing.Point(342,324);
			this.buttonScreenshot.Name = "buttonScreenshot";
			this.buttonScreenshot.Size = new System.Drawing.Size(106,23);
			this.buttonScreenshot.Text = "Screenshot...";
			this.buttonScreenshot.Click += new System.EventHandler(this.buttonScreenshot_Click);
			this.ClientSize = new System.Drawing.Size(454,600);
			this.ControlBox = false;
			this.Controls.Add(this.buttonPause);
			this.Controls.Add(this.buttonRun);
			this.Controls.Add(this.groupBoxScene);
			this.Controls.Add(this.groupBoxEmitter);
			this.Controls.Add(this.groupBoxPattern);
			this.Controls.Add(this.groupBoxReceiver);
			this.Controls.Add(this.groupBoxFibre);
			this.Controls.Add(this.buttonPulse);
			this.Controls.Add(this.buttonScreenshot);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSettings_FormClosing);
			this.groupBoxScene.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
