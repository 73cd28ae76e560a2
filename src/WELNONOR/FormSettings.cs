using System;
using System.Windows.Forms;

namespace WELNONOR
{
	/// <summary>
	/// Settings window beside the 3D view: pause and run, and the loaded scene's file, triangle
	/// count and refractive indices.
	/// </summary>
	public class FormSettings: System.Windows.Forms.Form
	{
		private FormMaster fMaster;

		private System.Windows.Forms.Button buttonPause;
		private System.Windows.Forms.Button buttonRun;
		private System.Windows.Forms.GroupBox groupBoxScene;
		private System.Windows.Forms.Label labelSceneInfo;

		public FormSettings(FormMaster master)
		{
			InitializeComponent();
			fMaster = master;
			setPauseButtons(!Config.paused);
			setSceneInfo(Scene.IsLoaded);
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
			string info = "File: " + Config.lastFile + "\nTriangles: " + Scene.TriCount.ToString();
			for (int i = 0; i < Scene.model.meshs.Length; i++)
			{
				info += "\nMesh " + i.ToString() + ": n = " + Scene.model.meshs[i].refractiveIndex.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
			}
			labelSceneInfo.Text = info;
		}

		public bool savePresetToFile(string filename)
		{
			return false;
		}

		public bool loadPresetfromFile(string filename)
		{
			return false;
		}

		private void buttonPause_Click(object sender, System.EventArgs e)
		{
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

		private void FormSettings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Config.windowSettings.getSettingsFromForm(this);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.buttonPause = new System.Windows.Forms.Button();
			this.buttonRun = new System.Windows.Forms.Button();
			this.groupBoxScene = new System.Windows.Forms.GroupBox();
			this.labelSceneInfo = new System.Windows.Forms.Label();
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
			this.groupBoxScene.Size = new System.Drawing.Size(230,110);
			this.groupBoxScene.Text = "Scene";
			this.labelSceneInfo.Location = new System.Drawing.Point(6,16);
			this.labelSceneInfo.Name = "labelSceneInfo";
			this.labelSceneInfo.Size = new System.Drawing.Size(218,88);
			this.ClientSize = new System.Drawing.Size(242,151);
			this.ControlBox = false;
			this.Controls.Add(this.buttonPause);
			this.Controls.Add(this.buttonRun);
			this.Controls.Add(this.groupBoxScene);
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
