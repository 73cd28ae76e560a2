/*
 * Runs the main window of a particle simulation viewer: it turns keyboard and mouse input into
 * camera flags on Calriren.PtCamera, mirrors menu check marks into Config booleans, and starts or
 * stops the render and particle engines. Setup has a fixed order: the constructor reads Config and
 * creates formImg; the HDC setter must run before initGL, which hands formImg's picture boxes and
 * labels to ParticleEngine. The deferred Shown handler then creates the profiler and settings
 * windows, copies Config into the menu checks and fills the Scene menu from the .ase files under
 * data. Closing frees both engines, closes the child windows and saves Config.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace WELNONOR
{
	/// <summary>
	/// Main form; movement keys and mouse buttons work as held flags, set true on key or button
	/// down and false on the matching up event.
	/// </summary>
	public class FormMaster: System.Windows.Forms.Form
	{

		/// <summary>
		/// Copied into Config.appCaption by the constructor; it heads the window title and the
		/// status bar text.
		/// </summary>
		private const string f_appCaption = "POFS";
		/// <summary>
		/// Copied into Config.appVersion and shown after "build" in the status bar.
		/// </summary>
		private const string f_appVersion = "038";

		
		/// <summary>
		/// Static, so every instance shares it; setDecimalSeparator fills it with a copy of the
		/// installed UI culture's number format whose decimal separator is replaced.
		/// </summary>
		private static NumberFormatInfo ni= null;
		/// <summary>
		/// Set true each time the form is activated.
		/// </summary>
		public bool glActive = true;
		/// <summary>
		/// Static device-context handle, written only through the HDC property and passed to
		/// RenderEngine.init by initGL.
		/// </summary>
		private static IntPtr fHdc;
		/// <summary>
		/// Full paths of the .ase files found by scanAseDir; it is cleared at the start of each
		/// scan.
		/// </summary>
		private ArrayList fAseFiles = new ArrayList();

		/// <summary>
		/// Last mouse position from MouseMove or MouseDown, passed on to the camera.
		/// </summary>
		private int fMouseX;
		private int fMouseY;
		/// <summary>
		/// Set true by Escape in OnKeyDown and public so other code can read it; nothing in this
		/// class resets it.
		/// </summary>
		public bool loadCancel=false;
		public FormProfiler formProfiler;
		public FormSettings formSettings;
		public FormImg formImg;

		/// <summary>
		/// These four controls belong to formImg; the constructor fetches them so initGL can pass
		/// them by ref to ParticleEngine.initialize.
		/// </summary>
		private PictureBox pictureBoxEmitter;
		private PictureBox pictureBoxReceiver;
		private Label labelEmitter;
		private Label labelReceiver;

		#region components
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ToolStripMenuItem cameraToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showHUDToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem showGridToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showModelGridToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem clipPlaneToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showXYZAxisToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem lightingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showLightsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem enableLight1ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem enableLight2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem depthDrawToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem sceneToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showBoundingBoxesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem emitterPosToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem receiverPosToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem followParticlesToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem windowsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem profilerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem emitterReceiverToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showCoreToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem alphaBlendCladdingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem systemToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadPresetToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem savePresetToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
		private System.Windows.Forms.ToolStripMenuItem showReceiverToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem emitterDepthDrawToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
		private System.Windows.Forms.ToolStripMenuItem useMeshAccelerationToolStripMenuItem;
		#endregion

		/// <summary>
		/// InitializeComponent must run first because the event hookups and later steps use the
		/// designer-created controls.
		/// </summary>
		public FormMaster()
		{
			InitializeComponent();
			Activated += new EventHandler(Form_Activated);
			Deactivate += new EventHandler(Form_Deactivate);
			// The designer code does not subscribe MouseWheel, so it is hooked up here.
			MouseWheel += new MouseEventHandler(FormMaster_MouseWheel);
			
			Config.appCaption = f_appCaption;
			Config.appVersion = f_appVersion;
			// lastFile is cleared before the read; if the read leaves it empty, scanAseDir later
			// loads the first scene it finds.
			Config.lastFile="";
			Config.regIniRead();

			// formImg is built here and not in the Shown handler, because initGL needs its picture
			// boxes and labels and Shown runs only after initGL.
			formImg = new FormImg(this);
			pictureBoxEmitter = formImg.getPictureBoxEmitter();
			pictureBoxReceiver = formImg.getPictureBoxReceiver();
			labelEmitter = formImg.getLabelEmitter();
			labelReceiver = formImg.getLabelReceiver();
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
			setDecimalSeparator(".");
		}

		/// <summary>
		/// Clone gives a writable copy, so changing the separator leaves the shared culture object
		/// untouched; with "." a value such as 1.5 is formatted and parsed with a point whatever
		/// the installed UI culture uses.
		/// </summary>
		private void setDecimalSeparator(string separator)
		{
			CultureInfo currentInfo = System.Globalization.CultureInfo.InstalledUICulture;
			ni = (NumberFormatInfo) currentInfo.NumberFormat.Clone();
			ni.NumberDecimalSeparator = separator;
		}

		/// <summary>
		/// Stops at the first stage that fails and returns false; particles are set up only after
		/// both the render engine and the particle engine have initialised.
		/// </summary>
		public bool initGL()
		{
			if (!RenderEngine.init(fHdc))
			{
				return false;
			}
			if (!ParticleEngine.initialize(ref pictureBoxEmitter,ref pictureBoxReceiver,ref labelEmitter,ref labelReceiver))
			{
				return false;
			}
			ParticleEngine.initParticles();
			return true;
		}

		/// <summary>
		/// Write-only; the handle is stored statically and read only by initGL, so it must be set
		/// before initGL is called.
		/// </summary>
		public IntPtr HDC
		{
			set {fHdc = value;}
		}

		/// <summary>
		/// Activating the window restores Normal process priority, undoing the BelowNormal set in
		/// Form_Deactivate.
		/// </summary>
		private void Form_Activated(object sender, System.EventArgs e)
		{
			glActive = true;
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
		}

		/// <summary>
		/// Windows posts Shown, so it runs once Application.Run pumps, after Program's initGL; Mono
		/// raises it inside Show(), before initGL, so it is posted here the same way.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			BeginInvoke(new MethodInvoker(delegate { base.OnShown(e); }));
		}

		/// <summary>
		/// formSettings must exist before scanAseDir runs, because loadScene calls
		/// formSettings.setSceneInfo; the profiler window is created and placed but shown here only
		/// through whatever verifyAndSetToForm does, while the settings window is shown explicitly.
		/// </summary>
		private void FormMaster_Shown(object sender, System.EventArgs e)
		{
			formProfiler = new FormProfiler(this);
			Config.windowProfiler.verifyAndSetToForm(formProfiler,false,true);

			formSettings = new FormSettings(this);
			Config.windowSettings.verifyAndSetToForm(formSettings,false,true);			
			formSettings.Show();

			Config.windowImg.verifyAndSetToForm(formImg,false,true);
			// Each menu check is copied from the matching Config value so the menu starts in step
			// with the saved settings; the click handlers keep them in step afterwards.
			emitterReceiverToolStripMenuItem.Checked=Config.windowImg.Visible;

			profilerToolStripMenuItem.Checked = Config.windowProfiler.Visible;
			showHUDToolStripMenuItem.Checked = Config.showHUD;
			showGridToolStripMenuItem.Checked = Config.showGroundGrid;
			showModelGridToolStripMenuItem.Checked = Config.showModelGrid;
			clipPlaneToolStripMenuItem.Checked = Config.showClipPlane;
			lightingToolStripMenuItem.Checked = Config.enableLight0;
			showLightsToolStripMenuItem.Checked = Config.showLights;
			showXYZAxisToolStripMenuItem.Checked = Config.showAxis;
			enableLight1ToolStripMenuItem.Checked = Config.enableLight1;
			enableLight2ToolStripMenuItem.Checked = Config.enableLight2;
			depthDrawToolStripMenuItem.Checked = Config.depthDraw;
			showBoundingBoxesToolStripMenuItem.Checked = Config.showBB;
			showCoreToolStripMenuItem.Checked = Config.showCore;
			alphaBlendCladdingToolStripMenuItem.Checked = Config.alphaBlendCladding;
			showReceiverToolStripMenuItem.Checked = Config.showReceiver;
			emitterDepthDrawToolStripMenuItem.Checked = Config.emitterDepthDraw;
			useMeshAccelerationToolStripMenuItem.Checked = Config.useMeshOpt;
			
			// This may load a scene right away, which also sets the window title.
			scanAseDir(Application.StartupPath+"/data/");
			// With the constants above the text reads "POFS V1.1 (build 038)".
			toolStripStatusLabel1.Text = Config.appCaption + " V1.1 (build " + Config.appVersion + ")";
			toolStripStatusLabel2.Text = "";
		}
		
		/// <summary>
		/// Lowers process priority while another window has focus; glActive is left as it is.
		/// </summary>
		private void Form_Deactivate(object sender, System.EventArgs e)
		{
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
		}

		/// <summary>
		/// Viewport below the status strip height: with Width 745, Height 518 and a 22-pixel strip
		/// the call is resize(0, 22, 737, 436).
		/// </summary>
		private void FormMaster_Resize(object sender, System.EventArgs e)
		{
			RenderEngine.resize(0,statusStrip1.Height,Width-8,Height-statusStrip1.Height-60);
		}

		/// <summary>
		/// Restores the saved size and position of the main window before it is first shown.
		/// </summary>
		private void FormMaster_Load(object sender, System.EventArgs e)
		{
			Config.windowMain.verifyAndSetToForm(this,true,false);			
		}

		/// <summary>
		/// Fills the Scene menu with one entry per .ase file found under dir and its subfolders,
		/// and loads at most one scene while doing so.
		/// </summary>
		private void scanAseDir(string dir)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(dir);
			fAseFiles.Clear();
			FileInfo[] files = dirInfo.GetFiles("*.ase",SearchOption.AllDirectories);
			foreach(FileInfo file in files)
			{
				fAseFiles.Add(file.FullName);
			}
			// With no .ase files this array is empty and the loop below does nothing.
			ToolStripMenuItem[] sceneItems = new ToolStripMenuItem[fAseFiles.Count];
			string lastFilePath = dir+Config.lastFile;
			bool lastFileFound = false;

			for (int i=0;i<fAseFiles.Count;i++)
			{
				sceneItems[i] = new ToolStripMenuItem();
				// Items are named by index, so scene_0 is the first file GetFiles returned.
				sceneItems[i].Name = "scene_"+i.ToString();
				sceneItems[i].Text = Path.GetFileName((string)fAseFiles[i]);
				sceneItems[i].CheckState = CheckState.Unchecked;
				sceneItems[i].Click += new EventHandler(toolStripAseClick);
				// Only the bare file name is kept, so a file found in a subfolder is looked for
				// directly in dir; it is loaded only if a file of the same name exists there.
				string file = Path.GetFileName((string)fAseFiles[i]);
				string path = dir+file;
				// With no remembered scene, the first file that exists directly in dir is loaded;
				// lastFile is then no longer empty, and since lastFileFound is already true the
				// else branch loads nothing more.
				if (Config.lastFile=="")
				{
					if (File.Exists(path))
					{
						Config.lastFile = file;
						loadScene(path);
						sceneItems[i].CheckState=CheckState.Checked;
						lastFileFound = true;
					}
				}
				else
				{
					if (!lastFileFound)
					{
						// With a remembered scene, only the first entry whose name matches it and
						// exists in dir is loaded and checked; if none matches, no scene is loaded
						// and no entry is checked.
						if (Config.lastFile.Equals(file))
						{
							if (File.Exists(path))
							{
								// lastFilePath equals path here because lastFile equals file.
								loadScene(lastFilePath);
								sceneItems[i].CheckState=CheckState.Checked;
								lastFileFound = true;
							}
						}
					}
				}
			}
			// sceneItems is never null here; with no .ase files it is an empty array and the Scene menu
			// stays empty.
			if (sceneItems!=null) sceneToolStripMenuItem.DropDownItems.AddRange(sceneItems);
		}

		/// <summary>
		/// Resolves the clicked entry by its text under the startup data folder, so entries found
		/// in subfolders load only when a same-named file sits directly in data; on a missing file
		/// nothing changes.
		/// </summary>
		private void toolStripAseClick(object sender, System.EventArgs e)
		{
			string file = ((ToolStripMenuItem)sender).Text;
			string path = Application.StartupPath+"/data/"+file;
			if (File.Exists(path))
			{
				loadScene(path);
				// Every Scene menu entry is cast to ToolStripMenuItem, which holds because
				// scanAseDir adds only such items.
				for (int i=0;i<sceneToolStripMenuItem.DropDownItems.Count;i++)
				{
					((ToolStripMenuItem)sceneToolStripMenuItem.DropDownItems[i]).Checked = false;
				}
				((ToolStripMenuItem)sender).Checked = true;
			}
		}

		/// <summary>
		/// One frame: RenderEngine state is updated before drawing; the result is always true.
		/// </summary>
		public bool render()
		{
			RenderEngine.update();
			RenderEngine.render();
			return true;
		}

		/// <summary>
		/// Held keys set camera flags that OnKeyUp clears; Space, Escape and F1 to F4 act once per
		/// press and have no key-up case.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			
			try
			{
				// KeyData includes modifier bits, so a key pressed with Shift, Ctrl or Alt matches
				// none of these cases.
				switch (e.KeyData)
				{
					case Keys.Left:
						Calriren.PtCamera.MoveLeft = true;
						e.Handled = true;
						break;
					case Keys.Right:
						Calriren.PtCamera.MoveRight = true;
						e.Handled = true;
						break;
					case Keys.Up:
						Calriren.PtCamera.MoveUp = true;
						e.Handled = true;
						break;
					case Keys.Down:
						Calriren.PtCamera.MoveDown = true;
						e.Handled = true;
						break;
					case Keys.PageUp:
						Calriren.PtCamera.RotateUp = true;
						e.Handled = true;
						break;
					case Keys.PageDown:
						Calriren.PtCamera.RotateDown = true;
						e.Handled = true;
						break;
					// Escape only raises loadCancel and leaves Handled false, so later handlers
					// still see the key.
					case Keys.Escape:
						loadCancel = true;
						e.Handled = false;
						break;
					case Keys.A:
						Calriren.PtCamera.RotateLeft = true;
						e.Handled = true;
						break;
					case Keys.D:
						Calriren.PtCamera.RotateRight = true;
						e.Handled = true;
						break;
					// Toggles pause; setPauseButtons receives the running state, the opposite of
					// Config.paused, and setPause relabels the menu item.
					case Keys.Space:
						Config.paused = !Config.paused;
						formSettings.setPauseButtons(!Config.paused);
						setPause();
						e.Handled = true;
						break;
					case Keys.Subtract:
						Calriren.PtCamera.ZoomOut = true;
						e.Handled = true;
						break;
					case Keys.Add:
						Calriren.PtCamera.ZoomIn = true;
						e.Handled = true;
						break;
					case Keys.NumPad8:
						Calriren.PtCamera.RotateUp = true;
						e.Handled = true;
						break;
					case Keys.NumPad2:
						Calriren.PtCamera.RotateDown = true;
						e.Handled = true;
						break;
					case Keys.NumPad4:
						Calriren.PtCamera.RotateLeft = true;
						e.Handled = true;
						break;
					case Keys.NumPad6:
						Calriren.PtCamera.RotateRight = true;
						e.Handled = true;
						break;
					case Keys.OemPeriod:
						Calriren.PtCamera.MoveLeft = true;
						e.Handled = true;
						break;
					case Keys.OemMinus:
						Calriren.PtCamera.MoveRight = true;
						e.Handled = true;
						break;
					case Keys.W:
						Calriren.PtCamera.RotateUp = true;
						e.Handled = true;
						break;
					case Keys.S:
						Calriren.PtCamera.RotateDown = true;
						e.Handled = true;
						break;
					case Keys.Y:
						Calriren.PtCamera.ZoomOut = true;
						e.Handled = true;
						break;
					case Keys.X:
						Calriren.PtCamera.ZoomIn = true;
						e.Handled = true;
						break;
					// F1 to F4 pick the same camera choices as the Camera menu entries.
					case Keys.F1:
						setCamera(0);
						e.Handled = true;
						break;
					case Keys.F2:
						setCamera(1);
						e.Handled = true;
						break;
					case Keys.F3:
						setCamera(2);
						e.Handled = true;
						break;
					case Keys.F4:
						setCamera(3);
						e.Handled = true;
						break;
				}
				// Any exception from the camera or settings calls is reported in a message box
				// instead of leaving the handler.
				base.OnKeyDown(e);
			}
			catch (Exception ex) 
			{ 
				MessageBox.Show(ex.Message, "Operation failed", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error); 
			}
		}

		/// <summary>
		/// Clears the flags set in OnKeyDown; keys with the same effect, such as W, PageUp and
		/// NumPad8, clear the same flag, so releasing any one of them stops that rotation.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			try
			{
				switch (e.KeyData)
				{
					case Keys.Left:
						Calriren.PtCamera.MoveLeft = false;
						e.Handled = true;
						break;
					case Keys.Right:
						Calriren.PtCamera.MoveRight = false;
						e.Handled = true;
						break;
					case Keys.Up:
						Calriren.PtCamera.MoveUp = false;
						e.Handled = true;
						break;
					case Keys.Down:
						Calriren.PtCamera.MoveDown = false;
						e.Handled = true;
						break;
					case Keys.PageUp:
						Calriren.PtCamera.RotateUp = false;
						e.Handled = true;
						break;
					case Keys.PageDown:
						Calriren.PtCamera.RotateDown = false;
						e.Handled = true;
						break;
					case Keys.NumPad8:
						Calriren.PtCamera.RotateUp = false;
						e.Handled = true;
						break;
					case Keys.NumPad2:
						Calriren.PtCamera.RotateDown = false;
						e.Handled = true;
						break;
					case Keys.NumPad4:
						Calriren.PtCamera.RotateLeft = false;
						e.Handled = true;
						break;
					case Keys.NumPad6:
						Calriren.PtCamera.RotateRight = false;
						e.Handled = true;
						break;
					case Keys.W:
						Calriren.PtCamera.RotateUp = false;
						e.Handled = true;
						break;
					case Keys.S:
						Calriren.PtCamera.RotateDown = false;
						e.Handled = true;
						break;
					case Keys.A:
						Calriren.PtCamera.RotateLeft = false;
						e.Handled = true;
						break;
					case Keys.D:
						Calriren.PtCamera.RotateRight = false;
						e.Handled = true;
						break;
					case Keys.Y:
						Calriren.PtCamera.ZoomOut = false;
						e.Handled = true;
						break;
					case Keys.X:
						Calriren.PtCamera.ZoomIn = false;
						e.Handled = true;
						break;
					case Keys.Subtract:
						Calriren.PtCamera.ZoomOut = false;
						e.Handled = true;
						break;
					case Keys.Add:
						Calriren.PtCamera.ZoomIn = false;
						e.Handled = true;
						break;
					case Keys.OemPeriod:
						Calriren.PtCamera.MoveLeft = false;
						e.Handled = true;
						break;
					case Keys.OemMinus:
						Calriren.PtCamera.MoveRight = false;
						e.Handled = true;
						break;
				}
			}
			catch (Exception ex) 
			{ 
				MessageBox.Show(ex.Message, "Operation failed", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error); 
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, UnmanagedCode=true)]
		public override bool PreProcessMessage(ref System.Windows.Forms.Message msg) 
		{
			// For message code 0x0100 whose key is in the list below, OnKeyDown is called directly
			// and true is returned, so standard preprocessing does not act on these keys; every
			// other message goes to the base method.
			if (msg.Msg == 0x0100)
			{ 
				// The key value comes from WParam alone with no modifier bits added, so the
				// KeyEventArgs built from it matches the plain-key cases in OnKeyDown.
				System.Windows.Forms.Keys keyData = (Keys)msg.WParam.ToInt32();
				switch (keyData)
				{
					case Keys.Left:
					case Keys.Right:
					case Keys.Up:
					case Keys.Down:
					case Keys.PageUp:
					case Keys.PageDown:
					case Keys.Escape:
					case Keys.Subtract:
					case Keys.Add:
					case Keys.NumPad4:
					case Keys.NumPad6:
					case Keys.OemPeriod:
					case Keys.OemMinus:
					case Keys.A:
					case Keys.D:
					case Keys.W:
					case Keys.S:
					case Keys.Y:
					case Keys.X:	
						OnKeyDown(new KeyEventArgs(keyData));
						msg.Result = (IntPtr)1;
						return true;
				}
			} 
			return base.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// Each move passes the position on to the camera; mouse-button flags are set and cleared
		/// separately in MouseDown and MouseUp.
		/// </summary>
		private void FormMaster_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			fMouseX = e.X;
			fMouseY = e.Y;
			Calriren.PtCamera.setKey_Mouse(fMouseX,fMouseY);
			Cursor = Cursors.Default;
		}

		private void FormMaster_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The position is handed on before the button flag is set, so the camera has the press
			// point when the flag turns on.
			fMouseX = e.X;
			fMouseY = e.Y;
			Calriren.PtCamera.setKey_Mouse(fMouseX,fMouseY);
			if (e.Button == MouseButtons.Left)
			{
				Calriren.PtCamera.MouseLeft = true;
			}
			if (e.Button == MouseButtons.Middle)
			{
				Calriren.PtCamera.MouseMiddle = true;
			}
			if (e.Button == MouseButtons.Right)
			{
				Calriren.PtCamera.MouseRight = true;
			}
		}

		/// <summary>
		/// Passes the wheel delta unchanged; a single notch is usually ±120.
		/// </summary>
		private void FormMaster_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Calriren.PtCamera.setKey_Wheel(e.Delta);
		}

		private void FormMaster_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Calriren.PtCamera.MouseLeft = false;
			}
			if (e.Button == MouseButtons.Middle)
			{
				Calriren.PtCamera.MouseMiddle = false;
			}
			if (e.Button == MouseButtons.Right)
			{
				Calriren.PtCamera.MouseRight = false;
			}
		}

		/// <summary>
		/// Both engines are freed first, then the child windows are closed; CanClose is set on
		/// formImg and formProfiler before their Close calls, while formSettings is closed without
		/// it.
		/// </summary>
		private void FormMaster_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			ParticleEngine.free();
			RenderEngine.free();
			
			formImg.CanClose = true;
			formImg.Close();

			formProfiler.CanClose = true;
			formProfiler.Close();

			formSettings.Close();

			// The main window is stored as visible before its position and size are read from the
			// form and written out by regIniSave.
			Config.windowMain.setVisible(true);			
			Config.windowMain.getSettingsFromForm(this);
			Config.regIniSave();
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		/// <summary>
		/// Each View toggle follows the same pattern: flip the check mark, then copy it into the
		/// matching Config flag.
		/// </summary>
		private void showHUDToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showHUDToolStripMenuItem.Checked = !showHUDToolStripMenuItem.Checked;
			Config.showHUD = showHUDToolStripMenuItem.Checked;
		}

		private void showGridToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showGridToolStripMenuItem.Checked = !showGridToolStripMenuItem.Checked;
			Config.showGroundGrid = showGridToolStripMenuItem.Checked;
		}

		private void showModelGridToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showModelGridToolStripMenuItem.Checked = !showModelGridToolStripMenuItem.Checked;
			Config.showModelGrid = showModelGridToolStripMenuItem.Checked;
		}

		private void clipPlaneToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			clipPlaneToolStripMenuItem.Checked = !clipPlaneToolStripMenuItem.Checked;
			Config.showClipPlane = clipPlaneToolStripMenuItem.Checked;
		}

		private void lightingToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			lightingToolStripMenuItem.Checked = !lightingToolStripMenuItem.Checked;
			Config.enableLight0 = lightingToolStripMenuItem.Checked;
		}

		private void showLightsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showLightsToolStripMenuItem.Checked = !showLightsToolStripMenuItem.Checked;
			Config.showLights = showLightsToolStripMenuItem.Checked;
		}

		private void showXYZAxisToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showXYZAxisToolStripMenuItem.Checked = !showXYZAxisToolStripMenuItem.Checked;
			Config.showAxis = showXYZAxisToolStripMenuItem.Checked;
		}

		private void enableLight1ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			enableLight1ToolStripMenuItem.Checked = !enableLight1ToolStripMenuItem.Checked;
			Config.enableLight1 = enableLight1ToolStripMenuItem.Checked;
		}

		private void enableLight2ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			enableLight2ToolStripMenuItem.Checked = !enableLight2ToolStripMenuItem.Checked;
			Config.enableLight2 = enableLight2ToolStripMenuItem.Checked;
		}

		private void depthDrawToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			depthDrawToolStripMenuItem.Checked = !depthDrawToolStripMenuItem.Checked;
			Config.depthDraw = depthDrawToolStripMenuItem.Checked;
		}

		/// <summary>
		/// lastFile is set before the load is attempted, so a file that fails to load is still the
		/// one remembered and saved on close; on failure the scene info and window title stay
		/// unchanged.
		/// </summary>
		private void loadScene(string filename)
		{
			Config.lastFile = Path.GetFileName(filename);
			if (!Scene.loadScene(filename))
			{
				MessageBox.Show("Error loading Scene");
				return;
			}
			formSettings.setSceneInfo(true);
			// Loading "a.ase" gives the title "POFS [a.ase]".
			Text=Config.appCaption+" ["+Config.lastFile+"]";
		}

		private void showBoundingBoxesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showBoundingBoxesToolStripMenuItem.Checked = !showBoundingBoxesToolStripMenuItem.Checked;
			Config.showBB = showBoundingBoxesToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Choices 0 to 2 turn particle following off and aim the camera at the emitter (0 and 1)
		/// or the receiver (2); 0 and 1 differ only in the first positionCamera argument, 0.0
		/// against emitterPosX. Any value outside 0 to 3 does nothing.
		/// </summary>
		private void setCamera(int choice)
		{
			switch (choice)
			{
				case 0: // default cam
					RenderEngine.CamFollowParticle=false;
					Calriren.PtCamera.setRotationPoint(new Calriren.Vertex3f(Config.emitterPosX,Config.emitterPosY,Config.emitterPosZ));
					Calriren.PtCamera.positionCamera(0.0f,-66.0f,1074.0f,-24.0f,-36.0f);
					break;
				case 1: //emitterPos
					RenderEngine.CamFollowParticle=false;
					Calriren.PtCamera.setRotationPoint(new Calriren.Vertex3f(Config.emitterPosX,Config.emitterPosY,Config.emitterPosZ));
					Calriren.PtCamera.positionCamera(Config.emitterPosX,-66.0f,1074.0f,-24.0f,-36.0f);
					break;
				case 2:
					RenderEngine.CamFollowParticle=false;
					Calriren.PtCamera.setRotationPoint(new Calriren.Vertex3f(Config.receiverPosX,Config.receiverPosY,Config.receiverPosZ));
					Calriren.PtCamera.positionCamera(Config.receiverPosX,-66.0f,1074.0f,-24.0f,-36.0f);
					break;
				// Choice 3 toggles following; the camera is repositioned only when following turns
				// on, with the rotation point on the emitter's x and y and z set to zero.
				case 3:
					RenderEngine.CamFollowParticle=!RenderEngine.CamFollowParticle;
					if (RenderEngine.CamFollowParticle)
					{
						Calriren.PtCamera.setRotationPoint(new Calriren.Vertex3f(Config.emitterPosX,0.0f,0.0f));
						Calriren.PtCamera.positionCamera(Config.emitterPosX,-66.0f,1074.0f,-24.0f,-36.0f);
					}
					break;
			}
		}
		private void defaultToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setCamera(0);
		}

		private void emitterPosToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setCamera(1);
		}

		private void receiverPosToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setCamera(2);
		}

		private void followParticlesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			setCamera(3);
		}

		/// <summary>
		/// The menu check is flipped first and then passed to Config as the wanted visibility of
		/// the profiler window.
		/// </summary>
		private void profilerToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			profilerToolStripMenuItem.Checked = !profilerToolStripMenuItem.Checked;
			Config.windowProfiler.setWindowVisible(formProfiler,profilerToolStripMenuItem.Checked);
		}

		private void emitterReceiverToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			emitterReceiverToolStripMenuItem.Checked = !emitterReceiverToolStripMenuItem.Checked;
			Config.windowImg.setWindowVisible(formImg,emitterReceiverToolStripMenuItem.Checked);
		}

		/// <summary>
		/// Clears the menu check and hides the window directly, keeping the menu in step when the
		/// window is hidden by other code.
		/// </summary>
		public void hideProfilerWindow()
		{
			profilerToolStripMenuItem.Checked=false;
			formProfiler.Hide();
		}

		public void hideImgWindow()
		{
			emitterReceiverToolStripMenuItem.Checked=false;
			formImg.Hide();
		}

		/// <summary>
		/// Unlike hideImgWindow, this goes through Config.windowImg.setWindowVisible instead of
		/// calling Show directly.
		/// </summary>
		public void showImgWindow()
		{
			emitterReceiverToolStripMenuItem.Checked=true;
			Config.windowImg.setWindowVisible(formImg,emitterReceiverToolStripMenuItem.Checked);
		}

		private void showCoreToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showCoreToolStripMenuItem.Checked = !showCoreToolStripMenuItem.Checked;
			Config.showCore = showCoreToolStripMenuItem.Checked;
		}

		private void alphaBlendCladdingToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			alphaBlendCladdingToolStripMenuItem.Checked = !alphaBlendCladdingToolStripMenuItem.Checked;
			Config.alphaBlendCladding = alphaBlendCladdingToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Does the same as the Space key in OnKeyDown.
		/// </summary>
		private void pauseToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Config.paused=!Config.paused;
			formSettings.setPauseButtons(!Config.paused);
			setPause();
		}

		/// <summary>
		/// The item shows the action the next click performs: "Run" while paused, "Pause" while
		/// running.
		/// </summary>
		public void setPause()
		{
			if (Config.paused)
				pauseToolStripMenuItem.Text = "Run";
			else
				pauseToolStripMenuItem.Text = "Pause";
		}

		/// <summary>
		/// With no earlier preset the dialog opens in the startup folder, otherwise in the folder
		/// of the last preset, with that file name prefilled.
		/// </summary>
		private void savePresetToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			saveFileDialog1.FileName = Config.lastPresetFile;
			if (Config.lastPresetFile=="")
			{
				saveFileDialog1.InitialDirectory = Application.StartupPath;
			}
			else
			{
				saveFileDialog1.InitialDirectory = Path.GetDirectoryName(Config.lastPresetFile);
			}
			saveFileDialog1.Filter = "Text Files (*.txt)|*.txt|" + "All Files (*.*)|*.*";
			saveFileDialog1.DefaultExt = ".txt";
			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// The chosen path is remembered and shown in the status bar even when
				// savePresetToFile reports failure.
				Config.lastPresetFile = saveFileDialog1.FileName;
				Application.DoEvents();
				if(!formSettings.savePresetToFile(Config.lastPresetFile))
				{
					MessageBox.Show("Error saving Preset File!");
				}
				toolStripStatusLabel2.Text = "Preset: "+Path.GetFileName(Config.lastPresetFile);
			}
		}

		/// <summary>
		/// Unlike saving, the status bar is updated only when loadPresetfromFile succeeds, though
		/// the chosen path is remembered either way.
		/// </summary>
		private void loadPresetToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.FileName = Config.lastPresetFile;
			if (Config.lastPresetFile=="")
			{
				openFileDialog1.InitialDirectory = Application.StartupPath;
			}
			else
			{
				openFileDialog1.InitialDirectory = Path.GetDirectoryName(Config.lastPresetFile);
			}
			openFileDialog1.Filter = "Text Files (*.txt)|*.txt|" + "All Files (*.*)|*.*";
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Config.lastPresetFile = openFileDialog1.FileName;
				Application.DoEvents();
				if (formSettings.loadPresetfromFile(Config.lastPresetFile))
				{
					toolStripStatusLabel2.Text = "Preset: "+Path.GetFileName(Config.lastPresetFile);
				}
				else
				{
					MessageBox.Show("Error loading Preset File!");
				}
			}
		}

		private void showReceiverToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			showReceiverToolStripMenuItem.Checked = !showReceiverToolStripMenuItem.Checked;
			Config.showReceiver = showReceiverToolStripMenuItem.Checked;
		}

		/// <summary>
		/// One-way counterpart of the toggle above: it always turns the receiver on and checks the
		/// item.
		/// </summary>
		public void showReceiver()
		{
			showReceiverToolStripMenuItem.Checked=true;
			Config.showReceiver = true;
		}

		private void emitterDepthDrawToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			emitterDepthDrawToolStripMenuItem.Checked = !emitterDepthDrawToolStripMenuItem.Checked;
			Config.emitterDepthDraw = emitterDepthDrawToolStripMenuItem.Checked;
		}

		/// <summary>
		/// The info dialog is modal and disposed once it closes.
		/// </summary>
		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			FormInfo f = new FormInfo();
			f.ShowDialog();			
			f.Dispose();
		}

		private void useMeshAccelerationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			useMeshAccelerationToolStripMenuItem.Checked = !useMeshAccelerationToolStripMenuItem.Checked;
			Config.useMeshOpt = useMeshAccelerationToolStripMenuItem.Checked;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components held in the designer container are disposed here.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMaster));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadPresetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.savePresetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cameraToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.emitterPosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.receiverPosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.followParticlesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showHUDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.showGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showXYZAxisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showModelGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showBoundingBoxesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.clipPlaneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showCoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.alphaBlendCladdingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.emitterDepthDrawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.depthDrawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.lightingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.enableLight1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.enableLight2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showLightsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
			this.showReceiverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.profilerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.emitterReceiverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.systemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
			this.useMeshAccelerationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
			this.statusStrip1.Location = new System.Drawing.Point(0,457);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(729,22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			this.toolStripStatusLabel1.AutoSize = false;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(180,17);
			this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(109,17);
			this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.cameraToolStripMenuItem1,
            this.viewToolStripMenuItem,
            this.windowsToolStripMenuItem,
            this.systemToolStripMenuItem,
            this.sceneToolStripMenuItem,
            this.infoToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0,0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(729,24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadPresetToolStripMenuItem,
            this.toolStripMenuItem7,
            this.savePresetToolStripMenuItem,
            this.toolStripMenuItem6,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35,20);
			this.fileToolStripMenuItem.Text = "File";
			this.loadPresetToolStripMenuItem.Name = "loadPresetToolStripMenuItem";
			this.loadPresetToolStripMenuItem.Size = new System.Drawing.Size(155,22);
			this.loadPresetToolStripMenuItem.Text = "Load Preset...";
			this.loadPresetToolStripMenuItem.Click += new System.EventHandler(this.loadPresetToolStripMenuItem_Click);
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(152,6);
			this.savePresetToolStripMenuItem.Name = "savePresetToolStripMenuItem";
			this.savePresetToolStripMenuItem.Size = new System.Drawing.Size(155,22);
			this.savePresetToolStripMenuItem.Text = "Save Preset...";
			this.savePresetToolStripMenuItem.Click += new System.EventHandler(this.savePresetToolStripMenuItem_Click);
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(152,6);
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(155,22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			this.cameraToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defaultToolStripMenuItem,
            this.toolStripMenuItem5,
            this.emitterPosToolStripMenuItem,
            this.receiverPosToolStripMenuItem,
            this.followParticlesToolStripMenuItem});
			this.cameraToolStripMenuItem1.Name = "cameraToolStripMenuItem1";
			this.cameraToolStripMenuItem1.Size = new System.Drawing.Size(56,20);
			this.cameraToolStripMenuItem1.Text = "Camera";
			this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
			this.defaultToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.defaultToolStripMenuItem.Size = new System.Drawing.Size(177,22);
			this.defaultToolStripMenuItem.Text = "Default";
			this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(174,6);
			this.emitterPosToolStripMenuItem.Name = "emitterPosToolStripMenuItem";
			this.emitterPosToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
			this.emitterPosToolStripMenuItem.Size = new System.Drawing.Size(177,22);
			this.emitterPosToolStripMenuItem.Text = "Emitter Pos";
			this.emitterPosToolStripMenuItem.Click += new System.EventHandler(this.emitterPosToolStripMenuItem_Click);
			this.receiverPosToolStripMenuItem.Name = "receiverPosToolStripMenuItem";
			this.receiverPosToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.receiverPosToolStripMenuItem.Size = new System.Drawing.Size(177,22);
			this.receiverPosToolStripMenuItem.Text = "Receiver Pos";
			this.receiverPosToolStripMenuItem.Click += new System.EventHandler(this.receiverPosToolStripMenuItem_Click);
			this.followParticlesToolStripMenuItem.Name = "followParticlesToolStripMenuItem";
			this.followParticlesToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
			this.followParticlesToolStripMenuItem.Size = new System.Drawing.Size(177,22);
			this.followParticlesToolStripMenuItem.Text = "Follow Particles";
			this.followParticlesToolStripMenuItem.Click += new System.EventHandler(this.followParticlesToolStripMenuItem_Click);
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showHUDToolStripMenuItem,
            this.toolStripMenuItem1,
            this.showGridToolStripMenuItem,
            this.showXYZAxisToolStripMenuItem,
            this.showModelGridToolStripMenuItem,
            this.showBoundingBoxesToolStripMenuItem,
            this.toolStripMenuItem2,
            this.clipPlaneToolStripMenuItem,
            this.showCoreToolStripMenuItem,
            this.alphaBlendCladdingToolStripMenuItem,
            this.toolStripMenuItem3,
            this.emitterDepthDrawToolStripMenuItem,
            this.depthDrawToolStripMenuItem,
            this.toolStripMenuItem4,
            this.lightingToolStripMenuItem,
            this.enableLight1ToolStripMenuItem,
            this.enableLight2ToolStripMenuItem,
            this.showLightsToolStripMenuItem,
            this.toolStripMenuItem8,
            this.showReceiverToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(41,20);
			this.viewToolStripMenuItem.Text = "View";
			this.showHUDToolStripMenuItem.Name = "showHUDToolStripMenuItem";
			this.showHUDToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showHUDToolStripMenuItem.Text = "Show HUD";
			this.showHUDToolStripMenuItem.Click += new System.EventHandler(this.showHUDToolStripMenuItem_Click);
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(187,6);
			this.showGridToolStripMenuItem.Name = "showGridToolStripMenuItem";
			this.showGridToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showGridToolStripMenuItem.Text = "Show Ground Grid";
			this.showGridToolStripMenuItem.Click += new System.EventHandler(this.showGridToolStripMenuItem_Click);
			this.showXYZAxisToolStripMenuItem.Name = "showXYZAxisToolStripMenuItem";
			this.showXYZAxisToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showXYZAxisToolStripMenuItem.Text = "Show XYZ Axis";
			this.showXYZAxisToolStripMenuItem.Click += new System.EventHandler(this.showXYZAxisToolStripMenuItem_Click);
			this.showModelGridToolStripMenuItem.Name = "showModelGridToolStripMenuItem";
			this.showModelGridToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showModelGridToolStripMenuItem.Text = "Show ModelGrid";
			this.showModelGridToolStripMenuItem.Click += new System.EventHandler(this.showModelGridToolStripMenuItem_Click);
			this.showBoundingBoxesToolStripMenuItem.Name = "showBoundingBoxesToolStripMenuItem";
			this.showBoundingBoxesToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showBoundingBoxesToolStripMenuItem.Text = "Show Bounding Boxes";
			this.showBoundingBoxesToolStripMenuItem.Click += new System.EventHandler(this.showBoundingBoxesToolStripMenuItem_Click);
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(187,6);
			this.clipPlaneToolStripMenuItem.Name = "clipPlaneToolStripMenuItem";
			this.clipPlaneToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.clipPlaneToolStripMenuItem.Text = "ClipPlane";
			this.clipPlaneToolStripMenuItem.Click += new System.EventHandler(this.clipPlaneToolStripMenuItem_Click);
			this.showCoreToolStripMenuItem.Name = "showCoreToolStripMenuItem";
			this.showCoreToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showCoreToolStripMenuItem.Text = "Show Core";
			this.showCoreToolStripMenuItem.Click += new System.EventHandler(this.showCoreToolStripMenuItem_Click);
			this.alphaBlendCladdingToolStripMenuItem.Name = "alphaBlendCladdingToolStripMenuItem";
			this.alphaBlendCladdingToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.alphaBlendCladdingToolStripMenuItem.Text = "Alpha Blend Cladding";
			this.alphaBlendCladdingToolStripMenuItem.Click += new System.EventHandler(this.alphaBlendCladdingToolStripMenuItem_Click);
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(187,6);
			this.emitterDepthDrawToolStripMenuItem.Name = "emitterDepthDrawToolStripMenuItem";
			this.emitterDepthDrawToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.emitterDepthDrawToolStripMenuItem.Text = "Emitter Depth Draw";
			this.emitterDepthDrawToolStripMenuItem.Click += new System.EventHandler(this.emitterDepthDrawToolStripMenuItem_Click);
			this.depthDrawToolStripMenuItem.Name = "depthDrawToolStripMenuItem";
			this.depthDrawToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.depthDrawToolStripMenuItem.Text = "Particle Depth Draw";
			this.depthDrawToolStripMenuItem.Click += new System.EventHandler(this.depthDrawToolStripMenuItem_Click);
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(187,6);
			this.lightingToolStripMenuItem.Name = "lightingToolStripMenuItem";
			this.lightingToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.lightingToolStripMenuItem.Text = "Enable Light0";
			this.lightingToolStripMenuItem.Click += new System.EventHandler(this.lightingToolStripMenuItem_Click);
			this.enableLight1ToolStripMenuItem.Name = "enableLight1ToolStripMenuItem";
			this.enableLight1ToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.enableLight1ToolStripMenuItem.Text = "Enable Light1";
			this.enableLight1ToolStripMenuItem.Click += new System.EventHandler(this.enableLight1ToolStripMenuItem_Click);
			this.enableLight2ToolStripMenuItem.Name = "enableLight2ToolStripMenuItem";
			this.enableLight2ToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.enableLight2ToolStripMenuItem.Text = "Enable Light2";
			this.enableLight2ToolStripMenuItem.Click += new System.EventHandler(this.enableLight2ToolStripMenuItem_Click);
			this.showLightsToolStripMenuItem.Name = "showLightsToolStripMenuItem";
			this.showLightsToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showLightsToolStripMenuItem.Text = "Show Lights";
			this.showLightsToolStripMenuItem.Click += new System.EventHandler(this.showLightsToolStripMenuItem_Click);
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Size = new System.Drawing.Size(187,6);
			this.showReceiverToolStripMenuItem.Name = "showReceiverToolStripMenuItem";
			this.showReceiverToolStripMenuItem.Size = new System.Drawing.Size(190,22);
			this.showReceiverToolStripMenuItem.Text = "Show Receiver";
			this.showReceiverToolStripMenuItem.Click += new System.EventHandler(this.showReceiverToolStripMenuItem_Click);
			this.windowsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.profilerToolStripMenuItem,
            this.emitterReceiverToolStripMenuItem});
			this.windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
			this.windowsToolStripMenuItem.Size = new System.Drawing.Size(57,20);
			this.windowsToolStripMenuItem.Text = "Window";
			this.profilerToolStripMenuItem.Name = "profilerToolStripMenuItem";
			this.profilerToolStripMenuItem.Size = new System.Drawing.Size(165,22);
			this.profilerToolStripMenuItem.Text = "Profiler";
			this.profilerToolStripMenuItem.Click += new System.EventHandler(this.profilerToolStripMenuItem_Click);
			this.emitterReceiverToolStripMenuItem.Name = "emitterReceiverToolStripMenuItem";
			this.emitterReceiverToolStripMenuItem.Size = new System.Drawing.Size(165,22);
			this.emitterReceiverToolStripMenuItem.Text = "Emitter-Receiver";
			this.emitterReceiverToolStripMenuItem.Click += new System.EventHandler(this.emitterReceiverToolStripMenuItem_Click);
			this.systemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pauseToolStripMenuItem,
            this.toolStripMenuItem9,
            this.useMeshAccelerationToolStripMenuItem});
			this.systemToolStripMenuItem.Name = "systemToolStripMenuItem";
			this.systemToolStripMenuItem.Size = new System.Drawing.Size(67,20);
			this.systemToolStripMenuItem.Text = "Simulation";
			this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
			this.pauseToolStripMenuItem.ShortcutKeyDisplayString = "SPACE";
			this.pauseToolStripMenuItem.Size = new System.Drawing.Size(193,22);
			this.pauseToolStripMenuItem.Text = "Pause";
			this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
			this.sceneToolStripMenuItem.Name = "sceneToolStripMenuItem";
			this.sceneToolStripMenuItem.Size = new System.Drawing.Size(48,20);
			this.sceneToolStripMenuItem.Text = "Scene";
			this.infoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
			this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
			this.infoToolStripMenuItem.Size = new System.Drawing.Size(39,20);
			this.infoToolStripMenuItem.Text = "Info";
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(114,22);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			this.openFileDialog1.FileName = "openFileDialog1";
			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			this.toolStripMenuItem9.Size = new System.Drawing.Size(190,6);
			this.useMeshAccelerationToolStripMenuItem.Name = "useMeshAccelerationToolStripMenuItem";
			this.useMeshAccelerationToolStripMenuItem.Size = new System.Drawing.Size(193,22);
			this.useMeshAccelerationToolStripMenuItem.Text = "Use Mesh Acceleration";
			this.useMeshAccelerationToolStripMenuItem.Click += new System.EventHandler(this.useMeshAccelerationToolStripMenuItem_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F,13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(729,479);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "FormMaster";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "POFS";
			this.Load += new System.EventHandler(this.FormMaster_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseUp);
			this.Shown += new System.EventHandler(this.FormMaster_Shown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseDown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMaster_FormClosing);
			this.Resize += new System.EventHandler(this.FormMaster_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMaster_MouseMove);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
