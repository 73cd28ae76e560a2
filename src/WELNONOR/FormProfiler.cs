/*
 * A resizable tool window whose list box is handed to PtProfiler in the constructor. Refresh calls
 * PtProfiler.getData and Clear calls PtProfiler.clearAll. Like FormImg, it turns a close into a
 * hide until CanClose is true.
 */
using System;
using System.Windows.Forms;

namespace WELNONOR
{
	/// <summary>
	/// Profiler window: its list box receives PtProfiler's timings. Closing it only hides it, until
	/// FormMaster sets CanClose on exit.
	/// </summary>
	public class FormProfiler: System.Windows.Forms.Form
	{
		public bool CanClose = false;
		private FormMaster fMaster;

		private System.Windows.Forms.ListBox listBoxProfiler;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Button buttonClear;

		public FormProfiler(FormMaster master)
		{
			InitializeComponent();
			fMaster = master;
			// Scene.loadScene and the ase loader time their steps through PtProfiler, so it must
			// have its list box before the first scene is loaded.
			Calriren.PtProfiler.init(ref listBoxProfiler, true);
		}

		private void buttonRefresh_Click(object sender, System.EventArgs e)
		{
			Calriren.PtProfiler.getData();
		}

		private void buttonClear_Click(object sender, System.EventArgs e)
		{
			Calriren.PtProfiler.clearAll();
		}

		private void FormProfiler_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Saved on every close attempt, before the CanClose check decides between hiding and
			// closing.
			Config.windowProfiler.getSettingsFromForm(this);
			if (!CanClose)
			{
				e.Cancel = true;
				Config.windowProfiler.setVisible(false);
				fMaster.hideProfilerWindow();
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listBoxProfiler = new System.Windows.Forms.ListBox();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.buttonClear = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.listBoxProfiler.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxProfiler.IntegralHeight = false;
			this.listBoxProfiler.Location = new System.Drawing.Point(6,6);
			this.listBoxProfiler.Name = "listBoxProfiler";
			this.listBoxProfiler.Size = new System.Drawing.Size(280,220);
			this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonRefresh.Location = new System.Drawing.Point(6,232);
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.Size = new System.Drawing.Size(75,23);
			this.buttonRefresh.Text = "Refresh";
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			this.buttonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonClear.Location = new System.Drawing.Point(87,232);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(75,23);
			this.buttonClear.Text = "Clear";
			this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
			this.ClientSize = new System.Drawing.Size(292,261);
			this.Controls.Add(this.listBoxProfiler);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.buttonClear);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FormProfiler";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Profiler";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormProfiler_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
