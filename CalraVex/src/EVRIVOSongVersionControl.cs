/*
 * Edits one song version inside the Projects window. SetSong fills the boxes from an EVRIVOSong,
 * typing in them marks the project form as changed, and UpdateSongInfo writes the boxes back into
 * the song. The Open button hands the song and its project to the project form. SetSong must come
 * before UpdateSongInfo or Open, since both use the song.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalraVex {
	/// <summary>
	/// One version of the selected project in the Projects window: its name and comment to edit,
	/// its file names, and a button that opens it in the player and the text editor.
	/// </summary>
	public class EVRIVOSongVersionControl : System.Windows.Forms.UserControl {
		private EVRIVOProjectForm projectForm;
		/// <summary>
		/// Null until SetSong; the two TextChanged handlers check for this, while UpdateSongInfo
		/// and the Open click rely on it being set.
		/// </summary>
		private EVRIVOSong song;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.TextBox versionBox;
		private System.Windows.Forms.Label commentLabel;
		private System.Windows.Forms.TextBox commentBox;
		private System.Windows.Forms.Label filesLabel;
		private System.Windows.Forms.Button OpenButton;
		private System.ComponentModel.Container components = null;

		public EVRIVOSongVersionControl(EVRIVOProjectForm inProjectForm) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			projectForm = inProjectForm;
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
			this.versionLabel = new System.Windows.Forms.Label();
			this.versionBox = new System.Windows.Forms.TextBox();
			this.commentLabel = new System.Windows.Forms.Label();
			this.commentBox = new System.Windows.Forms.TextBox();
			this.filesLabel = new System.Windows.Forms.Label();
			this.OpenButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(0, 5);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(56, 16);
			this.versionLabel.TabIndex = 0;
			this.versionLabel.Text = "Version";
			// 
			// versionBox
			// 
			this.versionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.versionBox.Location = new System.Drawing.Point(56, 1);
			this.versionBox.Name = "versionBox";
			this.versionBox.Size = new System.Drawing.Size(184, 20);
			this.versionBox.TabIndex = 1;
			this.versionBox.TextChanged += new System.EventHandler(this.versionBox_TextChanged);
			// 
			// OpenButton
			// 
			this.OpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OpenButton.Location = new System.Drawing.Point(248, 0);
			this.OpenButton.Name = "OpenButton";
			this.OpenButton.Size = new System.Drawing.Size(72, 23);
			this.OpenButton.TabIndex = 2;
			this.OpenButton.Text = "Open";
			this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
			// 
			// commentLabel
			// 
			this.commentLabel.Location = new System.Drawing.Point(0, 32);
			this.commentLabel.Name = "commentLabel";
			this.commentLabel.Size = new System.Drawing.Size(56, 16);
			this.commentLabel.TabIndex = 3;
			this.commentLabel.Text = "Comment";
			// 
			// commentBox
			// 
			this.commentBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.commentBox.Location = new System.Drawing.Point(56, 28);
			this.commentBox.Name = "commentBox";
			this.commentBox.Size = new System.Drawing.Size(264, 20);
			this.commentBox.TabIndex = 4;
			this.commentBox.TextChanged += new System.EventHandler(this.commentBox_TextChanged);
			// 
			// filesLabel
			// 
			this.filesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.filesLabel.Location = new System.Drawing.Point(0, 52);
			this.filesLabel.Name = "filesLabel";
			this.filesLabel.Size = new System.Drawing.Size(320, 16);
			this.filesLabel.TabIndex = 5;
			// 
			// EVRIVOSongVersionControl
			// 
			this.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.Controls.Add(this.filesLabel);
			this.Controls.Add(this.commentBox);
			this.Controls.Add(this.commentLabel);
			this.Controls.Add(this.OpenButton);
			this.Controls.Add(this.versionBox);
			this.Controls.Add(this.versionLabel);
			this.Name = "EVRIVOSongVersionControl";
			this.Size = new System.Drawing.Size(320, 76);
			this.ResumeLayout(false);
		}
		#endregion

		public void SetSong(EVRIVOSong inSong) {
			// Assigned before the boxes are filled, so the TextChanged handlers compare against
			// this song and not the previous one.
			song = inSong;
			// Filling a box fires its TextChanged handler, but the text then equals the song's
			// value, so loading a song does not mark the project as changed.
			versionBox.Text = song.versionName;
			commentBox.Text = song.comment;
			// File names are shown as stored and cannot be edited in this control.
			filesLabel.Text = "txt: " + song.txtFileName + "   mp3: " + song.mp3FileName;
		}

		/// <summary>
		/// Copies the edited boxes into the song.
		/// </summary>
		public void UpdateSongInfo() {
			// Only the name and the comment are written back; the file names stay as they were.
			song.versionName = versionBox.Text;
			song.comment = commentBox.Text;
		}

		/// <summary>
		/// Fits the width of the panel it is placed in; the anchors keep it fitting.
		/// </summary>
		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);
			if(Parent != null) {
				// Anchors keep the distances to the parent's edges that exist when the control
				// joins it, so the width must match first.
				Width = Parent.ClientSize.Width;
			}
		}

		private void versionBox_TextChanged(object sender, System.EventArgs e) {
			// Only a difference from the stored value sets the flag; typing the old text back does
			// not clear it.
			if(song != null && song.versionName != versionBox.Text) {
				projectForm.SetChanged(true);
			}
		}

		private void commentBox_TextChanged(object sender, System.EventArgs e) {
			if(song != null && song.comment != commentBox.Text) {
				projectForm.SetChanged(true);
			}
		}

		private void OpenButton_Click(object sender, System.EventArgs e) {
			// Passes the song's own project along with the song, so the project form knows which
			// folder the file names belong to.
			projectForm.OpenSongFiles(song.project, song);
		}
	}
}
