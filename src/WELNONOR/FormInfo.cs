/*
 * Fills the title, caption and version labels from Config.appCaption and Config.appVersion right
 * after InitializeComponent, so Config must hold both before the dialog is built; OK closes it
 * with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace WELNONOR
{
	/// <summary>
	/// About dialog: the program's caption and version as FormMaster stored them in Config.
	/// </summary>
	public class FormInfo: System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Button buttonOk;

		public FormInfo()
		{
			InitializeComponent();
			Text = "About " + Config.appCaption;
			labelCaption.Text = Config.appCaption;
			labelVersion.Text = "V1.1 (build " + Config.appVersion + ")";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelCaption = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif",14F,System.Drawing.FontStyle.Bold);
			this.labelCaption.Location = new System.Drawing.Point(12,12);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(236,28);
			this.labelVersion.Location = new System.Drawing.Point(12,46);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(236,20);
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(173,76);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75,23);
			this.buttonOk.Text = "OK";
			this.AcceptButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(260,111);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
