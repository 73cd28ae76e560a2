/*
 * A tool window holding two white bitmaps, built once in the constructor at each picture box's
 * designer size of 300 by 120. Outside code reaches the boxes and labels only through the four
 * getters and draws into those bitmaps directly. Its close handler always saves the window state
 * into Config.windowImg. Unless CanClose is set, the handler then cancels the close, marks the
 * window invisible in Config and asks FormMaster to hide it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WELNONOR
{
	/// <summary>
	/// Emitter-receiver window: ParticleEngine draws the pulse measurement graphs into the two
	/// picture boxes' bitmaps and writes the time spans into the two labels. Closing it only hides
	/// it, until FormMaster sets CanClose on exit.
	/// </summary>
	public class FormImg: System.Windows.Forms.Form
	{
		/// <summary>
		/// While false, FormImg_FormClosing cancels every close request, so a call to Close() alone
		/// never disposes this form.
		/// </summary>
		public bool CanClose = false;
		private FormMaster fMaster;

		private System.Windows.Forms.Label labelEmitterCaption;
		private System.Windows.Forms.PictureBox pictureBoxEmitter;
		private System.Windows.Forms.Label labelEmitter;
		private System.Windows.Forms.Label labelReceiverCaption;
		private System.Windows.Forms.PictureBox pictureBoxReceiver;
		private System.Windows.Forms.Label labelReceiver;

		public FormImg(FormMaster master)
		{
			InitializeComponent();
			fMaster = master;
			// The bitmap is made once here, so resizing a picture box later leaves its bitmap at
			// the old size.
			pictureBoxEmitter.Image = newGraph(pictureBoxEmitter);
			pictureBoxReceiver.Image = newGraph(pictureBoxReceiver);
		}

		private static Bitmap newGraph(PictureBox pb)
		{
			Bitmap bmp = new Bitmap(pb.Width,pb.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
			}
			return bmp;
		}

		public PictureBox getPictureBoxEmitter()
		{
			return pictureBoxEmitter;
		}

		public PictureBox getPictureBoxReceiver()
		{
			return pictureBoxReceiver;
		}

		public Label getLabelEmitter()
		{
			return labelEmitter;
		}

		public Label getLabelReceiver()
		{
			return labelReceiver;
		}

		private void FormImg_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Runs before the CanClose check, so both a hide and a real close record the window's
			// current settings.
			Config.windowImg.getSettingsFromForm(this);
			if (!CanClose)
			{
				e.Cancel = true;
				Config.windowImg.setVisible(false);
				fMaster.hideImgWindow();
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelEmitterCaption = new System.Windows.Forms.Label();
			this.pictureBoxEmitter = new System.Windows.Forms.PictureBox();
			this.labelEmitter = new System.Windows.Forms.Label();
			this.labelReceiverCaption = new System.Windows.Forms.Label();
			this.pictureBoxReceiver = new System.Windows.Forms.PictureBox();
			this.labelReceiver = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.labelEmitterCaption.Location = new System.Drawing.Point(6,6);
			this.labelEmitterCaption.Name = "labelEmitterCaption";
			this.labelEmitterCaption.Size = new System.Drawing.Size(140,16);
			this.labelEmitterCaption.Text = "Emitter";
			this.pictureBoxEmitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxEmitter.Location = new System.Drawing.Point(6,24);
			this.pictureBoxEmitter.Name = "pictureBoxEmitter";
			this.pictureBoxEmitter.Size = new System.Drawing.Size(300,120);
			this.labelEmitter.Location = new System.Drawing.Point(6,148);
			this.labelEmitter.Name = "labelEmitter";
			this.labelEmitter.Size = new System.Drawing.Size(300,16);
			this.labelEmitter.Text = "TimeDiff: -";
			this.labelReceiverCaption.Location = new System.Drawing.Point(6,172);
			this.labelReceiverCaption.Name = "labelReceiverCaption";
			this.labelReceiverCaption.Size = new System.Drawing.Size(140,16);
			this.labelReceiverCaption.Text = "Receiver";
			this.pictureBoxReceiver.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxReceiver.Location = new System.Drawing.Point(6,190);
			this.pictureBoxReceiver.Name = "pictureBoxReceiver";
			this.pictureBoxReceiver.Size = new System.Drawing.Size(300,120);
			this.labelReceiver.Location = new System.Drawing.Point(6,314);
			this.labelReceiver.Name = "labelReceiver";
			this.labelReceiver.Size = new System.Drawing.Size(300,16);
			this.labelReceiver.Text = "TimeDiff: -";
			this.ClientSize = new System.Drawing.Size(312,336);
			this.Controls.Add(this.labelEmitterCaption);
			this.Controls.Add(this.pictureBoxEmitter);
			this.Controls.Add(this.labelEmitter);
			this.Controls.Add(this.labelReceiverCaption);
			this.Controls.Add(this.pictureBoxReceiver);
			this.Controls.Add(this.labelReceiver);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormImg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Emitter-Receiver";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormImg_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
