/*
 * Lets the user pick a playlist file and lists its songs as plain names in a large label. It then
 * keeps watching that one file, so each write to it re-reads and re-lists the songs. OpenPlaylist
 * points the watcher at the file's folder and name. Because SynchronizingObject is the form, the
 * Changed events arrive on the form's thread, so ShowPlaylist can update the label directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace CalraVex
{
	/// <summary>
	/// Shows the songs of a playlist file over the playlist background, and shows them again
	/// whenever that file is written.
	/// </summary>
	public class EVRIVOPlaylistMonitor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Empty until OpenPlaylist runs; ShowPlaylist reads whatever file this names.
		/// </summary>
		private string playlistFileName = "";
		private System.Windows.Forms.Label songsLabel;
		private System.Windows.Forms.Button OpenButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.IO.FileSystemWatcher playlistWatcher;
		private System.ComponentModel.Container components = null;

		public EVRIVOPlaylistMonitor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The watcher was never added to components, so it has to be disposed here on its
				// own.
				playlistWatcher.Dispose();
				if(components != null)
				{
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
		private void InitializeComponent()
		{
			this.songsLabel = new System.Windows.Forms.Label();
			this.OpenButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.playlistWatcher = new System.IO.FileSystemWatcher();
			((System.ComponentModel.ISupportInitialize)(this.playlistWatcher)).BeginInit();
			this.SuspendLayout();
			// 
			// songsLabel
			// 
			this.songsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.songsLabel.BackColor = System.Drawing.Color.Transparent;
			this.songsLabel.Font = new System.Drawing.Font("Arial", 14F);
			this.songsLabel.ForeColor = System.Drawing.Color.White;
			this.songsLabel.Location = new System.Drawing.Point(16, 16);
			this.songsLabel.Name = "songsLabel";
			this.songsLabel.Size = new System.Drawing.Size(448, 376);
			this.songsLabel.TabIndex = 0;
			// 
			// OpenButton
			// 
			this.OpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OpenButton.BackColor = System.Drawing.SystemColors.Control;
			this.OpenButton.Location = new System.Drawing.Point(296, 400);
			this.OpenButton.Name = "OpenButton";
			this.OpenButton.Size = new System.Drawing.Size(88, 23);
			this.OpenButton.TabIndex = 1;
			this.OpenButton.Text = "Playlist...";
			this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.BackColor = System.Drawing.SystemColors.Control;
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Location = new System.Drawing.Point(392, 400);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(75, 23);
			this.CloseButton.TabIndex = 2;
			this.CloseButton.Text = "Close";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Playlists|*.m3u;*.txt|All files|*.*";
			// 
			// playlistWatcher
			// 
			this.playlistWatcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
			this.playlistWatcher.SynchronizingObject = this;
			this.playlistWatcher.Changed += new System.IO.FileSystemEventHandler(this.playlistWatcher_Changed);
			// 
			// EVRIVOPlaylistMonitor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.BackgroundImage = global::CalraVex.Properties.Resources.PlaylistBackground;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(480, 432);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.OpenButton);
			this.Controls.Add(this.songsLabel);
			this.Name = "EVRIVOPlaylistMonitor";
			this.Text = "Playlist Monitor";
			((System.ComponentModel.ISupportInitialize)(this.playlistWatcher)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void OpenButton_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				OpenPlaylist(openFileDialog.FileName);
			}
		}

		public void OpenPlaylist(string fileName)
		{
			playlistFileName = fileName;
			// Events are switched off while Path and Filter change, so nothing fires for a
			// half-set watch; setting Filter to the bare file name limits the watch to this one
			// file.
			playlistWatcher.EnableRaisingEvents = false;
			// GetFullPath comes first so that a bare or relative name still gives a real folder;
			// GetDirectoryName of a bare name alone would be empty.
			playlistWatcher.Path = Path.GetDirectoryName(Path.GetFullPath(fileName));
			playlistWatcher.Filter = Path.GetFileName(fileName);
			playlistWatcher.EnableRaisingEvents = true;
			ShowPlaylist();
		}

		/// <summary>
		/// One song per line, shown by its file name without folder and extension; empty lines
		/// and lines starting with '#' are skipped.
		/// </summary>
		private void ShowPlaylist()
		{
			StreamReader reader = new StreamReader(playlistFileName, System.Text.Encoding.Default);
			// Windows line ends become '\n' before the split, so the lines carry no carriage
			// return; any stray '\r' left over is removed later by Trim.
			string[] lines = reader.ReadToEnd().Replace("\r\n", "\n").Split('\n');
			reader.Close();
			string songs = "";
			foreach(string line in lines)
			{
				if(line.Trim() != "" && !line.StartsWith("#"))
				{
					// For example, a line C:\Music\Song.mp3 becomes Song; the '#' test runs on the
					// untrimmed line, so a '#' after leading spaces still counts as a song.
					songs += Path.GetFileNameWithoutExtension(line.Trim()) + "\r\n";
				}
			}
			songsLabel.Text = songs;
		}

		private void playlistWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
		{
			// One save can raise Changed more than once, so the list may be read several times in
			// a row.
			ShowPlaylist();
		}
	}
}
