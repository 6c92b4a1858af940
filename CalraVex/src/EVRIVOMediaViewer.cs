using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace CalraVex {
	/// <summary>
	/// Shows the picture of the project selected in the Projects window, and the name of its
	/// video when it has one; the video itself is not played.
	/// </summary>
	public class EVRIVOMediaViewer : System.Windows.Forms.Form {
		private CalraVexForm toolsForm;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label videoLabel;
		private System.ComponentModel.Container components = null;

		public EVRIVOMediaViewer(CalraVexForm inToolsForm) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			toolsForm = inToolsForm;
			Owner = toolsForm;
			UpdateMedia();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.videoLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(312, 272);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// videoLabel
			// 
			this.videoLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.videoLabel.ForeColor = System.Drawing.Color.White;
			this.videoLabel.Location = new System.Drawing.Point(0, 272);
			this.videoLabel.Name = "videoLabel";
			this.videoLabel.Size = new System.Drawing.Size(312, 16);
			this.videoLabel.TabIndex = 1;
			// 
			// EVRIVOMediaViewer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(312, 288);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.videoLabel);
			this.Name = "EVRIVOMediaViewer";
			this.ShowInTaskbar = false;
			this.Text = "Media Viewer";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows the media of the project now selected in the Projects window.
		/// </summary>
		public void UpdateMedia() {
			Clear();
			EVRIVOProject project = toolsForm.projectForm.currentProject;
			if(project == null) {
				return;
			}
			// The picture is read into memory, so its file stays free to be replaced.
			if(project.jpgFileName != "") {
				pictureBox.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(project.jpgFileName)));
			}
			if(project.aviFileName != "") {
				videoLabel.Text = "Video: " + Path.GetFileName(project.aviFileName);
			}
		}

		/// <summary>
		/// Lets go of the picture shown.
		/// </summary>
		public void Clear() {
			if(pictureBox.Image != null) {
				pictureBox.Image.Dispose();
				pictureBox.Image = null;
			}
			videoLabel.Text = "";
		}
	}
}
