/*
 * Scans the Songs folder under the application's startup path for song projects, shows them in a
 * tree grouped by parent folder, and lets the user edit one project's metadata and per-song
 * versions and save it back to XML. Loading runs from the form's Load event through
 * ReloadProjects, which fills projectList, the projects array, folderList and songCount; the tree,
 * the sort helpers and every export read that state. Selecting a tree node sets currentProject and
 * fills the edit boxes; edits raise currentProjectChanged, which guards selection changes and
 * new-project creation with a save prompt. toolsForm must be assigned before the form loads,
 * because loading and exports report progress through it and selection drives its media viewer,
 * text editor and player. Exports write HTML change lists, song lists, lyric pages and an XML dump
 * of all projects.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace CalraVex {
	public class EVRIVOProjectForm : System.Windows.Forms.Form	{
		private System.ComponentModel.IContainer components;
		public CalraVexForm toolsForm;
		/// <summary>
		/// Snapshot of projectList as a typed array, rebuilt on each reload; lookups, sorts and
		/// exports iterate this rather than projectList.
		/// </summary>
		private EVRIVOProject[] projects;
		/// <summary>
		/// Total number of songs across all loaded projects, summed in ReloadProjects and shown in
		/// the tree label and song-list header.
		/// </summary>
		private int songCount; 
		/// <summary>
		/// Project shown in the edit boxes; null when a category node or nothing is selected, and
		/// every save path assumes it is set.
		/// </summary>
		public EVRIVOProject currentProject; 
		private System.Windows.Forms.TreeView projectTree;
		public System.Collections.ArrayList projectList;
		private System.Windows.Forms.Label projectLabel;
		private System.Windows.Forms.TextBox XmlFileBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel versionPanel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox ArtistBox;
		private System.Windows.Forms.TextBox AlbumBox;
		private System.Windows.Forms.TextBox SeriesBox;
		private System.Windows.Forms.TextBox CommentBox;
		private System.Windows.Forms.Button SaveProjectButton;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Distinct parent folders of the loaded projects, in first-seen order; each becomes one
		/// top-level tree node.
		/// </summary>
		public System.Collections.ArrayList folderList;
		private System.Windows.Forms.Label projectTreeLabel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		/// <summary>
		/// True while the edit boxes or version controls hold unsaved changes; change it only
		/// through SetChanged so the save button stays in step.
		/// </summary>
		public bool currentProjectChanged;

		public EVRIVOProjectForm()	{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only an explicit Dispose releases the components container; a finalizer call skips
			// it and goes straight to the base class.
			if( disposing )	{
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
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVRIVOProjectForm));
            this.projectTree = new System.Windows.Forms.TreeView();
            this.versionPanel = new System.Windows.Forms.Panel();
            this.projectLabel = new System.Windows.Forms.Label();
            this.XmlFileBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.projectTreeLabel = new System.Windows.Forms.Label();
            this.ArtistBox = new System.Windows.Forms.TextBox();
            this.AlbumBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SeriesBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.CommentBox = new System.Windows.Forms.TextBox();
            this.SaveProjectButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // projectTree
            // 
            this.projectTree.AccessibleDescription = resources.GetString("projectTree.AccessibleDescription");
            this.projectTree.AccessibleName = resources.GetString("projectTree.AccessibleName");
            this.projectTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("projectTree.Anchor")));
            this.projectTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("projectTree.BackgroundImage")));
            this.projectTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("projectTree.Dock")));
            this.projectTree.Enabled = ((bool)(resources.GetObject("projectTree.Enabled")));
            this.projectTree.Font = ((System.Drawing.Font)(resources.GetObject("projectTree.Font")));
            this.projectTree.ImageIndex = ((int)(resources.GetObject("projectTree.ImageIndex")));
            this.projectTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("projectTree.ImeMode")));
            this.projectTree.Indent = ((int)(resources.GetObject("projectTree.Indent")));
            this.projectTree.ItemHeight = ((int)(resources.GetObject("projectTree.ItemHeight")));
            this.projectTree.Location = ((System.Drawing.Point)(resources.GetObject("projectTree.Location")));
            this.projectTree.Name = "projectTree";
            this.projectTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("projectTree.RightToLeft")));
            this.projectTree.SelectedImageIndex = ((int)(resources.GetObject("projectTree.SelectedImageIndex")));
            this.projectTree.Size = ((System.Drawing.Size)(resources.GetObject("projectTree.Size")));
            this.projectTree.TabIndex = ((int)(resources.GetObject("projectTree.TabIndex")));
            this.projectTree.Text = resources.GetString("projectTree.Text");
            this.toolTip1.SetToolTip(this.projectTree, resources.GetString("projectTree.ToolTip"));
            this.projectTree.Visible = ((bool)(resources.GetObject("projectTree.Visible")));
            this.projectTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.projectTree_AfterSelect);
            this.projectTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.projectTree_BeforeSelect);
            // 
            // versionPanel
            // 
            this.versionPanel.AccessibleDescription = resources.GetString("versionPanel.AccessibleDescription");
            this.versionPanel.AccessibleName = resources.GetString("versionPanel.AccessibleName");
            this.versionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("versionPanel.Anchor")));
            this.versionPanel.AutoScroll = ((bool)(resources.GetObject("versionPanel.AutoScroll")));
            this.versionPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("versionPanel.AutoScrollMargin")));
            this.versionPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("versionPanel.AutoScrollMinSize")));
            this.versionPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("versionPanel.BackgroundImage")));
            this.versionPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("versionPanel.Dock")));
            this.versionPanel.Enabled = ((bool)(resources.GetObject("versionPanel.Enabled")));
            this.versionPanel.Font = ((System.Drawing.Font)(resources.GetObject("versionPanel.Font")));
            this.versionPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("versionPanel.ImeMode")));
            this.versionPanel.Location = ((System.Drawing.Point)(resources.GetObject("versionPanel.Location")));
            this.versionPanel.Name = "versionPanel";
            this.versionPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("versionPanel.RightToLeft")));
            this.versionPanel.Size = ((System.Drawing.Size)(resources.GetObject("versionPanel.Size")));
            this.versionPanel.TabIndex = ((int)(resources.GetObject("versionPanel.TabIndex")));
            this.versionPanel.Text = resources.GetString("versionPanel.Text");
            this.toolTip1.SetToolTip(this.versionPanel, resources.GetString("versionPanel.ToolTip"));
            this.versionPanel.Visible = ((bool)(resources.GetObject("versionPanel.Visible")));
            // 
            // projectLabel
            // 
            this.projectLabel.AccessibleDescription = resources.GetString("projectLabel.AccessibleDescription");
            this.projectLabel.AccessibleName = resources.GetString("projectLabel.AccessibleName");
            this.projectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("projectLabel.Anchor")));
            this.projectLabel.AutoSize = ((bool)(resources.GetObject("projectLabel.AutoSize")));
            this.projectLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("projectLabel.Dock")));
            this.projectLabel.Enabled = ((bool)(resources.GetObject("projectLabel.Enabled")));
            this.projectLabel.Font = ((System.Drawing.Font)(resources.GetObject("projectLabel.Font")));
            this.projectLabel.Image = ((System.Drawing.Image)(resources.GetObject("projectLabel.Image")));
            this.projectLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("projectLabel.ImageAlign")));
            this.projectLabel.ImageIndex = ((int)(resources.GetObject("projectLabel.ImageIndex")));
            this.projectLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("projectLabel.ImeMode")));
            this.projectLabel.Location = ((System.Drawing.Point)(resources.GetObject("projectLabel.Location")));
            this.projectLabel.Name = "projectLabel";
            this.projectLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("projectLabel.RightToLeft")));
            this.projectLabel.Size = ((System.Drawing.Size)(resources.GetObject("projectLabel.Size")));
            this.projectLabel.TabIndex = ((int)(resources.GetObject("projectLabel.TabIndex")));
            this.projectLabel.Text = resources.GetString("projectLabel.Text");
            this.projectLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("projectLabel.TextAlign")));
            this.toolTip1.SetToolTip(this.projectLabel, resources.GetString("projectLabel.ToolTip"));
            this.projectLabel.Visible = ((bool)(resources.GetObject("projectLabel.Visible")));
            // 
            // XmlFileBox
            // 
            this.XmlFileBox.AccessibleDescription = resources.GetString("XmlFileBox.AccessibleDescription");
            this.XmlFileBox.AccessibleName = resources.GetString("XmlFileBox.AccessibleName");
            this.XmlFileBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("XmlFileBox.Anchor")));
            this.XmlFileBox.AutoSize = ((bool)(resources.GetObject("XmlFileBox.AutoSize")));
            this.XmlFileBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("XmlFileBox.BackgroundImage")));
            this.XmlFileBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("XmlFileBox.Dock")));
            this.XmlFileBox.Enabled = ((bool)(resources.GetObject("XmlFileBox.Enabled")));
            this.XmlFileBox.Font = ((System.Drawing.Font)(resources.GetObject("XmlFileBox.Font")));
            this.XmlFileBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("XmlFileBox.ImeMode")));
            this.XmlFileBox.Location = ((System.Drawing.Point)(resources.GetObject("XmlFileBox.Location")));
            this.XmlFileBox.MaxLength = ((int)(resources.GetObject("XmlFileBox.MaxLength")));
            this.XmlFileBox.Multiline = ((bool)(resources.GetObject("XmlFileBox.Multiline")));
            this.XmlFileBox.Name = "XmlFileBox";
            this.XmlFileBox.PasswordChar = ((char)(resources.GetObject("XmlFileBox.PasswordChar")));
            this.XmlFileBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("XmlFileBox.RightToLeft")));
            this.XmlFileBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("XmlFileBox.ScrollBars")));
            this.XmlFileBox.Size = ((System.Drawing.Size)(resources.GetObject("XmlFileBox.Size")));
            this.XmlFileBox.TabIndex = ((int)(resources.GetObject("XmlFileBox.TabIndex")));
            this.XmlFileBox.Text = resources.GetString("XmlFileBox.Text");
            this.XmlFileBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("XmlFileBox.TextAlign")));
            this.toolTip1.SetToolTip(this.XmlFileBox, resources.GetString("XmlFileBox.ToolTip"));
            this.XmlFileBox.Visible = ((bool)(resources.GetObject("XmlFileBox.Visible")));
            this.XmlFileBox.WordWrap = ((bool)(resources.GetObject("XmlFileBox.WordWrap")));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
            this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
            this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
            this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
            this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
            this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
            this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Name = "label1";
            this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // projectTreeLabel
            // 
            this.projectTreeLabel.AccessibleDescription = resources.GetString("projectTreeLabel.AccessibleDescription");
            this.projectTreeLabel.AccessibleName = resources.GetString("projectTreeLabel.AccessibleName");
            this.projectTreeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("projectTreeLabel.Anchor")));
            this.projectTreeLabel.AutoSize = ((bool)(resources.GetObject("projectTreeLabel.AutoSize")));
            this.projectTreeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("projectTreeLabel.Dock")));
            this.projectTreeLabel.Enabled = ((bool)(resources.GetObject("projectTreeLabel.Enabled")));
            this.projectTreeLabel.Font = ((System.Drawing.Font)(resources.GetObject("projectTreeLabel.Font")));
            this.projectTreeLabel.Image = ((System.Drawing.Image)(resources.GetObject("projectTreeLabel.Image")));
            this.projectTreeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("projectTreeLabel.ImageAlign")));
            this.projectTreeLabel.ImageIndex = ((int)(resources.GetObject("projectTreeLabel.ImageIndex")));
            this.projectTreeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("projectTreeLabel.ImeMode")));
            this.projectTreeLabel.Location = ((System.Drawing.Point)(resources.GetObject("projectTreeLabel.Location")));
            this.projectTreeLabel.Name = "projectTreeLabel";
            this.projectTreeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("projectTreeLabel.RightToLeft")));
            this.projectTreeLabel.Size = ((System.Drawing.Size)(resources.GetObject("projectTreeLabel.Size")));
            this.projectTreeLabel.TabIndex = ((int)(resources.GetObject("projectTreeLabel.TabIndex")));
            this.projectTreeLabel.Text = resources.GetString("projectTreeLabel.Text");
            this.projectTreeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("projectTreeLabel.TextAlign")));
            this.toolTip1.SetToolTip(this.projectTreeLabel, resources.GetString("projectTreeLabel.ToolTip"));
            this.projectTreeLabel.Visible = ((bool)(resources.GetObject("projectTreeLabel.Visible")));
            // 
            // ArtistBox
            // 
            this.ArtistBox.AccessibleDescription = resources.GetString("ArtistBox.AccessibleDescription");
            this.ArtistBox.AccessibleName = resources.GetString("ArtistBox.AccessibleName");
            this.ArtistBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ArtistBox.Anchor")));
            this.ArtistBox.AutoSize = ((bool)(resources.GetObject("ArtistBox.AutoSize")));
            this.ArtistBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ArtistBox.BackgroundImage")));
            this.ArtistBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ArtistBox.Dock")));
            this.ArtistBox.Enabled = ((bool)(resources.GetObject("ArtistBox.Enabled")));
            this.ArtistBox.Font = ((System.Drawing.Font)(resources.GetObject("ArtistBox.Font")));
            this.ArtistBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ArtistBox.ImeMode")));
            this.ArtistBox.Location = ((System.Drawing.Point)(resources.GetObject("ArtistBox.Location")));
            this.ArtistBox.MaxLength = ((int)(resources.GetObject("ArtistBox.MaxLength")));
            this.ArtistBox.Multiline = ((bool)(resources.GetObject("ArtistBox.Multiline")));
            this.ArtistBox.Name = "ArtistBox";
            this.ArtistBox.PasswordChar = ((char)(resources.GetObject("ArtistBox.PasswordChar")));
            this.ArtistBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ArtistBox.RightToLeft")));
            this.ArtistBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("ArtistBox.ScrollBars")));
            this.ArtistBox.Size = ((System.Drawing.Size)(resources.GetObject("ArtistBox.Size")));
            this.ArtistBox.TabIndex = ((int)(resources.GetObject("ArtistBox.TabIndex")));
            this.ArtistBox.Text = resources.GetString("ArtistBox.Text");
            this.ArtistBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ArtistBox.TextAlign")));
            this.toolTip1.SetToolTip(this.ArtistBox, resources.GetString("ArtistBox.ToolTip"));
            this.ArtistBox.Visible = ((bool)(resources.GetObject("ArtistBox.Visible")));
            this.ArtistBox.WordWrap = ((bool)(resources.GetObject("ArtistBox.WordWrap")));
            this.ArtistBox.TextChanged += new System.EventHandler(this.ArtistBox_TextChanged);
            // 
            // AlbumBox
            // 
            this.AlbumBox.AccessibleDescription = resources.GetString("AlbumBox.AccessibleDescription");
            this.AlbumBox.AccessibleName = resources.GetString("AlbumBox.AccessibleName");
            this.AlbumBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("AlbumBox.Anchor")));
            this.AlbumBox.AutoSize = ((bool)(resources.GetObject("AlbumBox.AutoSize")));
            this.AlbumBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("AlbumBox.BackgroundImage")));
            this.AlbumBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("AlbumBox.Dock")));
            this.AlbumBox.Enabled = ((bool)(resources.GetObject("AlbumBox.Enabled")));
            this.AlbumBox.Font = ((System.Drawing.Font)(resources.GetObject("AlbumBox.Font")));
            this.AlbumBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("AlbumBox.ImeMode")));
            this.AlbumBox.Location = ((System.Drawing.Point)(resources.GetObject("AlbumBox.Location")));
            this.AlbumBox.MaxLength = ((int)(resources.GetObject("AlbumBox.MaxLength")));
            this.AlbumBox.Multiline = ((bool)(resources.GetObject("AlbumBox.Multiline")));
            this.AlbumBox.Name = "AlbumBox";
            this.AlbumBox.PasswordChar = ((char)(resources.GetObject("AlbumBox.PasswordChar")));
            this.AlbumBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("AlbumBox.RightToLeft")));
            this.AlbumBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("AlbumBox.ScrollBars")));
            this.AlbumBox.Size = ((System.Drawing.Size)(resources.GetObject("AlbumBox.Size")));
            this.AlbumBox.TabIndex = ((int)(resources.GetObject("AlbumBox.TabIndex")));
            this.AlbumBox.Text = resources.GetString("AlbumBox.Text");
            this.AlbumBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("AlbumBox.TextAlign")));
            this.toolTip1.SetToolTip(this.AlbumBox, resources.GetString("AlbumBox.ToolTip"));
            this.AlbumBox.Visible = ((bool)(resources.GetObject("AlbumBox.Visible")));
            this.AlbumBox.WordWrap = ((bool)(resources.GetObject("AlbumBox.WordWrap")));
            this.AlbumBox.TextChanged += new System.EventHandler(this.AlbumBox_TextChanged);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = resources.GetString("label3.AccessibleDescription");
            this.label3.AccessibleName = resources.GetString("label3.AccessibleName");
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label3.Anchor")));
            this.label3.AutoSize = ((bool)(resources.GetObject("label3.AutoSize")));
            this.label3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label3.Dock")));
            this.label3.Enabled = ((bool)(resources.GetObject("label3.Enabled")));
            this.label3.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
            this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
            this.label3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.ImageAlign")));
            this.label3.ImageIndex = ((int)(resources.GetObject("label3.ImageIndex")));
            this.label3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label3.ImeMode")));
            this.label3.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
            this.label3.Name = "label3";
            this.label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label3.RightToLeft")));
            this.label3.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
            this.label3.TabIndex = ((int)(resources.GetObject("label3.TabIndex")));
            this.label3.Text = resources.GetString("label3.Text");
            this.label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            this.label3.Visible = ((bool)(resources.GetObject("label3.Visible")));
            // 
            // label4
            // 
            this.label4.AccessibleDescription = resources.GetString("label4.AccessibleDescription");
            this.label4.AccessibleName = resources.GetString("label4.AccessibleName");
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label4.Anchor")));
            this.label4.AutoSize = ((bool)(resources.GetObject("label4.AutoSize")));
            this.label4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label4.Dock")));
            this.label4.Enabled = ((bool)(resources.GetObject("label4.Enabled")));
            this.label4.Font = ((System.Drawing.Font)(resources.GetObject("label4.Font")));
            this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
            this.label4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.ImageAlign")));
            this.label4.ImageIndex = ((int)(resources.GetObject("label4.ImageIndex")));
            this.label4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label4.ImeMode")));
            this.label4.Location = ((System.Drawing.Point)(resources.GetObject("label4.Location")));
            this.label4.Name = "label4";
            this.label4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label4.RightToLeft")));
            this.label4.Size = ((System.Drawing.Size)(resources.GetObject("label4.Size")));
            this.label4.TabIndex = ((int)(resources.GetObject("label4.TabIndex")));
            this.label4.Text = resources.GetString("label4.Text");
            this.label4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.TextAlign")));
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            this.label4.Visible = ((bool)(resources.GetObject("label4.Visible")));
            // 
            // label5
            // 
            this.label5.AccessibleDescription = resources.GetString("label5.AccessibleDescription");
            this.label5.AccessibleName = resources.GetString("label5.AccessibleName");
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label5.Anchor")));
            this.label5.AutoSize = ((bool)(resources.GetObject("label5.AutoSize")));
            this.label5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label5.Dock")));
            this.label5.Enabled = ((bool)(resources.GetObject("label5.Enabled")));
            this.label5.Font = ((System.Drawing.Font)(resources.GetObject("label5.Font")));
            this.label5.Image = ((System.Drawing.Image)(resources.GetObject("label5.Image")));
            this.label5.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label5.ImageAlign")));
            this.label5.ImageIndex = ((int)(resources.GetObject("label5.ImageIndex")));
            this.label5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label5.ImeMode")));
            this.label5.Location = ((System.Drawing.Point)(resources.GetObject("label5.Location")));
            this.label5.Name = "label5";
            this.label5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label5.RightToLeft")));
            this.label5.Size = ((System.Drawing.Size)(resources.GetObject("label5.Size")));
            this.label5.TabIndex = ((int)(resources.GetObject("label5.TabIndex")));
            this.label5.Text = resources.GetString("label5.Text");
            this.label5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label5.TextAlign")));
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            this.label5.Visible = ((bool)(resources.GetObject("label5.Visible")));
            // 
            // SeriesBox
            // 
            this.SeriesBox.AccessibleDescription = resources.GetString("SeriesBox.AccessibleDescription");
            this.SeriesBox.AccessibleName = resources.GetString("SeriesBox.AccessibleName");
            this.SeriesBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("SeriesBox.Anchor")));
            this.SeriesBox.AutoSize = ((bool)(resources.GetObject("SeriesBox.AutoSize")));
            this.SeriesBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SeriesBox.BackgroundImage")));
            this.SeriesBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("SeriesBox.Dock")));
            this.SeriesBox.Enabled = ((bool)(resources.GetObject("SeriesBox.Enabled")));
            this.SeriesBox.Font = ((System.Drawing.Font)(resources.GetObject("SeriesBox.Font")));
            this.SeriesBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("SeriesBox.ImeMode")));
            this.SeriesBox.Location = ((System.Drawing.Point)(resources.GetObject("SeriesBox.Location")));
            this.SeriesBox.MaxLength = ((int)(resources.GetObject("SeriesBox.MaxLength")));
            this.SeriesBox.Multiline = ((bool)(resources.GetObject("SeriesBox.Multiline")));
            this.SeriesBox.Name = "SeriesBox";
            this.SeriesBox.PasswordChar = ((char)(resources.GetObject("SeriesBox.PasswordChar")));
            this.SeriesBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("SeriesBox.RightToLeft")));
            this.SeriesBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("SeriesBox.ScrollBars")));
            this.SeriesBox.Size = ((System.Drawing.Size)(resources.GetObject("SeriesBox.Size")));
            this.SeriesBox.TabIndex = ((int)(resources.GetObject("SeriesBox.TabIndex")));
            this.SeriesBox.Text = resources.GetString("SeriesBox.Text");
            this.SeriesBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("SeriesBox.TextAlign")));
            this.toolTip1.SetToolTip(this.SeriesBox, resources.GetString("SeriesBox.ToolTip"));
            this.SeriesBox.Visible = ((bool)(resources.GetObject("SeriesBox.Visible")));
            this.SeriesBox.WordWrap = ((bool)(resources.GetObject("SeriesBox.WordWrap")));
            this.SeriesBox.TextChanged += new System.EventHandler(this.SeriesBox_TextChanged);
            // 
            // label6
            // 
            this.label6.AccessibleDescription = resources.GetString("label6.AccessibleDescription");
            this.label6.AccessibleName = resources.GetString("label6.AccessibleName");
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label6.Anchor")));
            this.label6.AutoSize = ((bool)(resources.GetObject("label6.AutoSize")));
            this.label6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label6.Dock")));
            this.label6.Enabled = ((bool)(resources.GetObject("label6.Enabled")));
            this.label6.Font = ((System.Drawing.Font)(resources.GetObject("label6.Font")));
            this.label6.Image = ((System.Drawing.Image)(resources.GetObject("label6.Image")));
            this.label6.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.ImageAlign")));
            this.label6.ImageIndex = ((int)(resources.GetObject("label6.ImageIndex")));
            this.label6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label6.ImeMode")));
            this.label6.Location = ((System.Drawing.Point)(resources.GetObject("label6.Location")));
            this.label6.Name = "label6";
            this.label6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label6.RightToLeft")));
            this.label6.Size = ((System.Drawing.Size)(resources.GetObject("label6.Size")));
            this.label6.TabIndex = ((int)(resources.GetObject("label6.TabIndex")));
            this.label6.Text = resources.GetString("label6.Text");
            this.label6.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.TextAlign")));
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            this.label6.Visible = ((bool)(resources.GetObject("label6.Visible")));
            // 
            // CommentBox
            // 
            this.CommentBox.AccessibleDescription = resources.GetString("CommentBox.AccessibleDescription");
            this.CommentBox.AccessibleName = resources.GetString("CommentBox.AccessibleName");
            this.CommentBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CommentBox.Anchor")));
            this.CommentBox.AutoSize = ((bool)(resources.GetObject("CommentBox.AutoSize")));
            this.CommentBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CommentBox.BackgroundImage")));
            this.CommentBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CommentBox.Dock")));
            this.CommentBox.Enabled = ((bool)(resources.GetObject("CommentBox.Enabled")));
            this.CommentBox.Font = ((System.Drawing.Font)(resources.GetObject("CommentBox.Font")));
            this.CommentBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CommentBox.ImeMode")));
            this.CommentBox.Location = ((System.Drawing.Point)(resources.GetObject("CommentBox.Location")));
            this.CommentBox.MaxLength = ((int)(resources.GetObject("CommentBox.MaxLength")));
            this.CommentBox.Multiline = ((bool)(resources.GetObject("CommentBox.Multiline")));
            this.CommentBox.Name = "CommentBox";
            this.CommentBox.PasswordChar = ((char)(resources.GetObject("CommentBox.PasswordChar")));
            this.CommentBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CommentBox.RightToLeft")));
            this.CommentBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("CommentBox.ScrollBars")));
            this.CommentBox.Size = ((System.Drawing.Size)(resources.GetObject("CommentBox.Size")));
            this.CommentBox.TabIndex = ((int)(resources.GetObject("CommentBox.TabIndex")));
            this.CommentBox.Text = resources.GetString("CommentBox.Text");
            this.CommentBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("CommentBox.TextAlign")));
            this.toolTip1.SetToolTip(this.CommentBox, resources.GetString("CommentBox.ToolTip"));
            this.CommentBox.Visible = ((bool)(resources.GetObject("CommentBox.Visible")));
            this.CommentBox.WordWrap = ((bool)(resources.GetObject("CommentBox.WordWrap")));
            this.CommentBox.TextChanged += new System.EventHandler(this.CommentBox_TextChanged);
            // 
            // SaveProjectButton
            // 
            this.SaveProjectButton.AccessibleDescription = resources.GetString("SaveProjectButton.AccessibleDescription");
            this.SaveProjectButton.AccessibleName = resources.GetString("SaveProjectButton.AccessibleName");
            this.SaveProjectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("SaveProjectButton.Anchor")));
            this.SaveProjectButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SaveProjectButton.BackgroundImage")));
            this.SaveProjectButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("SaveProjectButton.Dock")));
            this.SaveProjectButton.Enabled = ((bool)(resources.GetObject("SaveProjectButton.Enabled")));
            this.SaveProjectButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("SaveProjectButton.FlatStyle")));
            this.SaveProjectButton.Font = ((System.Drawing.Font)(resources.GetObject("SaveProjectButton.Font")));
            this.SaveProjectButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveProjectButton.Image")));
            this.SaveProjectButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("SaveProjectButton.ImageAlign")));
            this.SaveProjectButton.ImageIndex = ((int)(resources.GetObject("SaveProjectButton.ImageIndex")));
            this.SaveProjectButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("SaveProjectButton.ImeMode")));
            this.SaveProjectButton.Location = ((System.Drawing.Point)(resources.GetObject("SaveProjectButton.Location")));
            this.SaveProjectButton.Name = "SaveProjectButton";
            this.SaveProjectButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("SaveProjectButton.RightToLeft")));
            this.SaveProjectButton.Size = ((System.Drawing.Size)(resources.GetObject("SaveProjectButton.Size")));
            this.SaveProjectButton.TabIndex = ((int)(resources.GetObject("SaveProjectButton.TabIndex")));
            this.SaveProjectButton.Text = resources.GetString("SaveProjectButton.Text");
            this.SaveProjectButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("SaveProjectButton.TextAlign")));
            this.toolTip1.SetToolTip(this.SaveProjectButton, resources.GetString("SaveProjectButton.ToolTip"));
            this.SaveProjectButton.Visible = ((bool)(resources.GetObject("SaveProjectButton.Visible")));
            this.SaveProjectButton.Click += new System.EventHandler(this.SaveProjectButton_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = resources.GetString("saveFileDialog.Filter");
            this.saveFileDialog.Title = resources.GetString("saveFileDialog.Title");
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
            this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
            // 
            // EVRIVOProjectForm
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AllowDrop = true;
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.SaveProjectButton);
            this.Controls.Add(this.CommentBox);
            this.Controls.Add(this.SeriesBox);
            this.Controls.Add(this.AlbumBox);
            this.Controls.Add(this.ArtistBox);
            this.Controls.Add(this.XmlFileBox);
            this.Controls.Add(this.projectLabel);
            this.Controls.Add(this.projectTreeLabel);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.versionPanel);
            this.Controls.Add(this.projectTree);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "EVRIVOProjectForm";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EVRIVOProjectForm_KeyDown);
            this.Load += new System.EventHandler(this.ProjectForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.EVRIVOProjectForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.EVRIVOProjectForm_DragEnter);
            this.ResumeLayout(false);
        }
		#endregion

		private void ProjectForm_Load(object sender, System.EventArgs e) {
			// Project discovery runs once when the form first loads; later rescans call
			// ReloadProjects directly.
			ReloadProjects();
		}

		/// <summary>
		/// Depth-first search that stops descending as soon as a directory counts as a project, so
		/// folders nested inside a project are never scanned.
		/// </summary>
		private void FindProject(ArrayList pList, string path) {
			// A directory with any .xml file counts as handled, even if none of those files parses
			// into a project.
			if(FindProjectXml(pList, path)) {
				return;
			}

			string[] files = Directory.GetFiles(path);
			string[] dirs = Directory.GetDirectories(path);

			// Without XML, a directory needs both an .mp3 and a .txt file to count as a project;
			// otherwise its subdirectories are searched.
			if(FindProjectInFiles(pList, files)) {
				return ;
			}  

			//at this point, no project has been found, read subdirectories
			foreach (string dir in dirs) {
				FindProject(pList, dir);
			}
		}

        /// <summary>
        /// Does nothing while there are unsaved changes, so a programmatic selection never triggers
        /// the save prompt; the category argument is matched against the top-level node text, which
        /// is the parent folder name.
        /// </summary>
        public void SelectProjectTreeNode(string category, string name) {
            if (!(currentProjectChanged)) {
                foreach (TreeNode n in projectTree.Nodes) {
                    if (n.Text == category) {
                        foreach (TreeNode sn in n.Nodes) {
                            if (sn.Text == name) {
                                projectTree.SelectedNode = sn;
                                return;
                            }
                        }
                    }
                }
            }
        }


		//Find a new project by xml file
		private bool FindProjectXml(ArrayList pList, string path) {
			// Every .xml file in the directory is tried, so one directory can yield several
			// projects; files that fail CreateFromXml are skipped silently.
			string[] xmlFiles = Directory.GetFiles(path, "*.xml");
			EVRIVOProject project;
			bool foundXml = false;

			foreach(string xmlFile in xmlFiles) {
				project = new EVRIVOProject();
				if(project.CreateFromXml(xmlFile)) {
					toolsForm.SetStatusMessage("Loading project:" + project.category + "/" + project.name);
					pList.Add(project);
				}
				foundXml = true;
			}
			return foundXml;
		}
		
		//Find a new project by mp3s and txts
		private bool FindProjectInFiles(ArrayList pList, string[] files) {
			bool hasMp3 = false;
			bool hasTxt = false;
			string ext;

			//check to see if this directory contains any mp3 or text files
			foreach(string file in files) {
				ext = Path.GetExtension(file).ToLower();
				if(ext == ".mp3")
					hasMp3 = true;
				if(ext == ".txt")
					hasTxt = true;
			}
			if(hasMp3 && hasTxt) {
				EVRIVOProject project = new EVRIVOProject();
				if(project.CreateFromFiles(files)) {
					toolsForm.SetStatusMessage("Loading project:" + project.category + "/" + project.name);
					pList.Add(project);
				}
				// Returns true even when CreateFromFiles fails, which still stops the recursion
				// into subdirectories.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds all project state from disk; the tree, label and status bar are refreshed at
		/// the end, so callers need no extra steps.
		/// </summary>
		public void ReloadProjects() {
			projectList = new ArrayList();
			FindProject(projectList, Application.StartupPath + @"\Songs");

			projects = new EVRIVOProject[projectList.Count];
			folderList = new ArrayList();
			songCount = 0;
			// Each project is processed in its own try block, so one that throws shows a message
			// box and the loop moves on to the rest.
			for(int i = 0; i < projectList.Count; i++) {
				try {
					projects[i] = (EVRIVOProject)projectList[i];
					projects[i].FindExtraMedia();
					songCount += projects[i].songs.Length;
					
					// Parent folders are deduplicated here, so two projects in the same folder
					// share one tree node.
					if(!folderList.Contains(projects[i].parentFolder))
						folderList.Add(projects[i].parentFolder);
				}
				catch(Exception exc) {
					MessageBox.Show("Error!??\r\n" + exc.Message);
				}
			}

			RefreshProjectTree();
			projectTreeLabel.Text = "Available Projects\r\n(" + projects.Length + " projects " + songCount + " songs)";
			toolsForm.SetStatusMessage("Done loading projects");
		}

		/// <summary>
		/// Builds two tree levels: one node per parent folder, with the full path in Tag and the
		/// last path segment as text, then each project's own node under its folder.
		/// </summary>
		private void RefreshProjectTree() {
			projectTree.Nodes.Clear();

			TreeNode node;

			foreach (string folder in folderList) {
				node = projectTree.Nodes.Add(Path.GetFileName(folder));
				node.Tag = folder;
			}

			foreach(EVRIVOProject project in projects) {
				foreach(TreeNode categoryNode in projectTree.Nodes) {
					// Projects are matched to folders by comparing the full path in Tag with
					// parentFolder, so the strings must be identical.
					if(categoryNode.Tag.ToString() == project.parentFolder) {
						categoryNode.Nodes.Add(project.CreateTreeNode());
						categoryNode.Collapse();
					}
				}
			}

			projectTree.CollapseAll();
		}

		/// <summary>
		/// Linear search by node reference; returns null for folder nodes or any node not created
		/// by a project.
		/// </summary>
		private EVRIVOProject FindProject(TreeNode node) {
			for(int i = 0; i < projects.Length; i++) {
				if(projects[i].node == node) {
					return projects[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Runs before the selection moves: Yes saves, No discards, Cancel keeps the old node
		/// selected by cancelling the event.
		/// </summary>
		private void projectTree_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e) {
			if(currentProjectChanged) { 
				DialogResult answer = MessageBox.Show("Current project changed, save?","Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

				if(answer == DialogResult.Yes) {
					SaveProject();
				}
				else if(answer == DialogResult.Cancel) {
					e.Cancel = true;
					return;
				}
				// Reached for Yes and No, so the flag is cleared before AfterSelect loads the next
				// project.
				SetChanged(false);
			}
		}

		private void projectTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			// currentProject is set before SetCurrentProject fills the boxes, so the TextChanged
			// handlers compare against the newly selected project.
			currentProject = FindProject(projectTree.SelectedNode);
			SetCurrentProject(currentProject);
			toolsForm.mediaViewer.UpdateMedia();
			toolsForm.textEditor.CheckCurrentProject();
		}

		/// <summary>
		/// Resets every field first so a null project leaves a blank, disabled editor; the boxes
		/// are enabled only once a real project is known.
		/// </summary>
		private void SetCurrentProject(EVRIVOProject project) {
			versionPanel.Controls.Clear();
			projectLabel.Text = "<none>";
			XmlFileBox.Text = "";
			SaveProjectButton.Enabled = false;
			
			ArtistBox.Enabled = false;
			AlbumBox.Enabled = false;
			SeriesBox.Enabled = false;
			CommentBox.Enabled = false;
			ArtistBox.Text = "";
			AlbumBox.Text = "";
			SeriesBox.Text = "";
			CommentBox.Text = "";

			if(project == null)
				return;

			projectLabel.Text = project.name;
			XmlFileBox.Text = Path.GetFileName(project.xmlFileName);
			
			ArtistBox.Enabled = true;
			AlbumBox.Enabled = true;
			SeriesBox.Enabled = true;
			CommentBox.Enabled = true;
			ArtistBox.Text = project.artist;
			AlbumBox.Text = project.album;
			SeriesBox.Text = project.series;
			CommentBox.Text = project.comment;

			EVRIVOSongVersionControl versionControl;

			// One version control per song, stacked vertically by placing each at the bottom edge
			// of the previous one.
			foreach(EVRIVOSong song in project.songs) {
				versionControl = new EVRIVOSongVersionControl(this);
				versionControl.SetSong(song);
				if(versionPanel.Controls.Count > 0) {
					versionControl.Top = versionPanel.Controls[versionPanel.Controls.Count-1].Bottom;
				}
				versionPanel.Controls.Add(versionControl);
			}
			// Clearing and refilling the boxes can fire TextChanged and mark the project as
			// changed, so the flag is reset once loading is done.
			SetChanged(false);
		}

		/// <summary>
		/// Song file names are stored relative to the project folder and joined with a backslash;
		/// the MP3 goes to the player and the text file to the editor.
		/// </summary>
		public void OpenSongFiles(EVRIVOProject project, EVRIVOSong song) {
			toolsForm.mp3Player.OpenMp3(project.projectFolder + @"\" + song.mp3FileName);
			
			toolsForm.textEditor.OpenTextFile(project.projectFolder + @"\" + song.txtFileName, currentProject);			
		}

		/// <summary>
		/// Uses the same Yes, No and Cancel prompt as a tree selection change; only Cancel stops
		/// the new-project dialog from opening.
		/// </summary>
		public void NewProject() {
			if(currentProjectChanged) { 
				DialogResult answer = MessageBox.Show("Current project changed, save?","Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

				if(answer == DialogResult.Yes) {
					SaveProject();
				}
				else if(answer == DialogResult.Cancel) {
					return;
				}
			}
			SetChanged(false);
			EVRIVONewProjectForm newProjectForm = new EVRIVONewProjectForm(toolsForm, currentProject);
			newProjectForm.ShowDialog();
		}


		/// <summary>
		/// Insertion sort by modification date, newest first; a project with a date equal to
		/// existing entries goes after them. Example: dates 3, 5, 4 give [3], then [5, 3], then 4
		/// is not newer than 5, is newer than 3 and is inserted there, giving [5, 4, 3].
		/// </summary>
		public ArrayList GetProjectsSortedByDate() {
			ArrayList sortedProjects = new ArrayList();

			foreach(EVRIVOProject p in projects) {
				DateTime thistime = p.GetModificationDate();
				if(sortedProjects.Count == 0) 
					sortedProjects.Add(p);
				else {
					for(int i = 0; i < sortedProjects.Count; i++) {
						EVRIVOProject compareProject = (EVRIVOProject)sortedProjects[i];
						DateTime comparetime = compareProject.GetModificationDate();
						if(thistime > comparetime) {
							sortedProjects.Insert(i, p);
							break;
						}
						// On the last existing entry with no newer match, the project is appended,
						// making it the oldest so far.
						if(i == sortedProjects.Count - 1) {
							sortedProjects.Add(p);
							break;
						}
					}
				}
			}
			return sortedProjects;
		}

		/// <summary>
		/// Writes an HTML change list grouped by modification date, newest first, and then opens
		/// the file with the shell's default handler.
		/// </summary>
		public void ExportChangeList() {
			//create html
			saveFileDialog.DefaultExt = ".htm";
			saveFileDialog.Filter = "Html files|*.htm";
			saveFileDialog.FileName = "EVRIVOSongChangeList.htm";
			if(saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			if(saveFileDialog.FileName == "") {
				return;
			}

			ArrayList sortedProjects = GetProjectsSortedByDate();
			
			StreamWriter file = new StreamWriter(saveFileDialog.FileName);
			
			file.WriteLine("<html>");
			file.WriteLine("<title>Soramimi Karaoke Song Changelist</title>");
			file.WriteLine("<body>");
			file.WriteLine("<font face=\"Arial\" size=3>");
			file.WriteLine("<h2>Soramimi Karaoke Song Changelist</h2>");
			file.WriteLine("Last updated: " + DateTime.Today.ToShortDateString() + "<br>");

			// skipChangelist marks projects already listed as added, so they are not listed again
			// as modified; every flag is cleared before the run.
			foreach(EVRIVOProject p in projects)
				p.skipChangelist = false;

			string currdate = "";

            foreach (EVRIVOProject p in sortedProjects) {
				DateTime datetime = p.GetModificationDate();
				DateTime createdtime = p.GetCreatedDate();
				
				string currfiledate = datetime.ToShortDateString();
				// On the first project of each new date, every project created on that date is
				// listed once per song as "added" and flagged as skipped.
				if(currfiledate != currdate) {
					file.WriteLine("<h3>[" + currfiledate + "]</h3>");
					foreach(EVRIVOProject p2 in projects) {
                        if (currfiledate == p2.GetCreatedDate().ToShortDateString()) {
							foreach(EVRIVOSong s in p2.songs) {
								file.Write("<font size=2><b> added</b> </font>");
								file.Write(p2.category + " - " + p2.name + "");
								if(s.versionName != "")
									file.Write(" ("+s.versionName+")");
								file.WriteLine("<br>");
							}
							p2.skipChangelist = true;
						}
					}
				}
				currdate = currfiledate;
				toolsForm.SetStatusMessage("Changelist: " + currdate + " " + p.category + " " + p.name);
                if (!p.skipChangelist) {
					file.Write(p.category + " - " + p.name + "");
					// The modified files' extensions are joined without their dots and the
					// trailing ", " is cut off; for example "a.txt" and "b.mp3" become "txt, mp3".
					string[] modifiedNames = p.GetModifiedFiles();
                    if (modifiedNames != null) {
						string ext = "";
						foreach(string name in modifiedNames) {
							ext = ext + Path.GetExtension(name).Remove(0, 1) + ", ";
						}
						file.Write(" <font size=2><b>(" + ext.Substring(0, ext.Length - 2) + ")</b></font><br>");
					} else
						file.Write("<br>");
				}
				file.WriteLine();
			}
			file.WriteLine("</body>");
			file.WriteLine("</html>");
			file.Close();
			toolsForm.SetStatusMessage("Done exporting changelist");
			//show result
			Process.Start(saveFileDialog.FileName);
		}
		
		/// <summary>
		/// Repeated adjacent-swap passes, one per project, ordering by category with string
		/// CompareTo; a swap is done by removing the earlier item and reinserting it one slot
		/// later.
		/// </summary>
		public ArrayList GetProjectsSortedByCategory() {
			ArrayList sortedProjects = new ArrayList();

			foreach(EVRIVOProject p in projects) {
				sortedProjects.Add(p);
			}
			int i = 0;
			int j = 0;

			//super bubble sort :O
            for (i = 0; i < sortedProjects.Count; i++) {
                for (j = 0; j < sortedProjects.Count - 1; j++) {
					EVRIVOProject p1 = (EVRIVOProject)sortedProjects[j];
					EVRIVOProject p2 = (EVRIVOProject)sortedProjects[j+1];
                    if (p1.category.CompareTo(p2.category) > 0) {
						sortedProjects.Remove(p1);
						sortedProjects.Insert(j+1, p1);
					}

				}
			}

			return sortedProjects;
		}
		
		/// <summary>
		/// Same pass structure as the category sort, but the main key is artist; this list feeds
		/// the artist table of the song-list export.
		/// </summary>
		public ArrayList GetProjectsSortedByArtist() {
			ArrayList sortedProjects = new ArrayList();

			foreach(EVRIVOProject p in projects) {
				sortedProjects.Add(p);
			}
			int i = 0;
			int j = 0;

			//super bubble sort :O
            for (i = 0; i < sortedProjects.Count; i++) {
                for (j = 0; j < sortedProjects.Count - 1; j++) {
					EVRIVOProject p1 = (EVRIVOProject)sortedProjects[j];
					EVRIVOProject p2 = (EVRIVOProject)sortedProjects[j+1];
                    if (p1.artist.CompareTo(p2.artist) > 0) {
						sortedProjects.Remove(sortedProjects[j]);
						sortedProjects.Insert(j+1, p1);
                    } else if (p1.category.CompareTo(p2.category) > 0) {
						sortedProjects.Remove(p1);
						sortedProjects.Insert(j, p1);
					}

				}
			}

			return sortedProjects;
		}

		/// <summary>
		/// Writes one HTML file with two tables, by category and by artist, with one row per song
		/// version, then opens it with the shell's default handler.
		/// </summary>
		public void ExportSongList() {
			//create html
			saveFileDialog.DefaultExt = ".htm";
			saveFileDialog.Filter = "Html files|*.htm";
			saveFileDialog.FileName = "EVRIVOSongList.htm";
			if(saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			if(saveFileDialog.FileName == "") {
				return;
			}


			ArrayList sortedProjectsByCategory = GetProjectsSortedByCategory();
			ArrayList sortedProjectsByArtist = GetProjectsSortedByArtist();
			
			StreamWriter file = new StreamWriter(saveFileDialog.FileName);
			// With colours, row groups get alternating background colours; without, the first row
			// of each group is bold instead.
			DialogResult result = MessageBox.Show("Use colours?","Export songlist",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			bool useColours = (result == DialogResult.Yes);

			file.WriteLine("<html>");
			file.WriteLine("<title>Soramimi Karaoke Songlist</title>");
			file.WriteLine("<body>");
			file.WriteLine("<font face=\"Arial\" size=3>");
			file.WriteLine("<a name=\"top\"></a>");
			file.WriteLine("<h2>Soramimi Karaoke Songlist</h2>");
			file.WriteLine("Last updated: " + DateTime.Today.ToShortDateString() + "<br>");
			file.WriteLine("Current score: <b>" + projects.Length + "</b> song entries counting <b>" + songCount + " </b>different versions (Karaoke etc.)<br>");
			file.WriteLine("<a href=\"#artist\">Sorted by artist name</a>");

			// Index into rowColours, advanced whenever a group starts; it is not reset between the
			// two tables, so the artist table continues the cycle.
			int colourIndex = -1;
			string spanBold = "";
			string[] rowColours = {"#EEEEFF", "#EEFFEE", "#FFEEEE"};
			string compareCat = "";

			file.WriteLine("<h3>Sorted by Category</h3>");
			file.WriteLine("<font face=\"Arial\" size=3>");
			file.WriteLine("<table border=\"0\" cellpadding=\"1\" cellspacing=\"1\" summary=\"\" frame=\"border\"" + ">\r\n");
			if(useColours) {
				file.WriteLine("<tr bgcolor=\"#FFFFEE\"><td>Category</td><td>Song name</td><td>Artist</td><td>Album</td><td>Series</td><td>Comment</td></tr>\r\n");
			}
			else {
				file.WriteLine("<tr><td>Category</td><td>Song name</td><td>Artist</td><td>Album</td><td>Series</td><td>Comment</td></tr>\r\n");
			}

			foreach(EVRIVOProject p in sortedProjectsByCategory) {

                if (compareCat != p.category) {
					// Cycles through the three colours; for example categories A, A, B, C, D get
					// colours 0, 0, 1, 2, 0.
					colourIndex = (colourIndex + 1) % rowColours.Length; 
					compareCat = p.category;
                    if (!useColours) {
						spanBold = "<b>";
					}
                } else if(!useColours)
					spanBold = "";
				
				foreach(EVRIVOSong song in p.songs) {
                    if (useColours) {
						file.Write("<tr bgcolor=\"" + rowColours[colourIndex] + "\">");
					}
					else {
						file.Write("<tr>");
					}
					file.Write("<td>" + spanBold + p.category + "</td>");
					file.Write("<td>" + spanBold + p.name);
					if(song.versionName != "")
						file.Write(" (" + song.versionName + ")");
					file.Write("</td>");
					file.Write("<td>" + spanBold + p.artist + "</td>");
					file.Write("<td>" + spanBold + p.album + "</td>");
					file.Write("<td>" + spanBold + p.series + "</td>");
					file.Write("<td>" + spanBold + p.comment + "</td>");
					file.Write("</tr>");
					file.WriteLine("");

					// Only the first song row of a group gets the bold prefix; later versions of
					// the same project print plain.
					spanBold = "";
				}
			}
			file.WriteLine("</table>\r\n");
			file.WriteLine("<br>");
			file.WriteLine("<a name=\"artist\"></a>");
			file.WriteLine("<a href=\"#top\">Top</a>");
			file.WriteLine("<h3>Sorted by Artist Name</h3>");
			file.WriteLine("<font face=\"Arial\" size=3>");

			string oldArtist = "";
			compareCat = "";

			file.WriteLine("<table border=\"0\" cellpadding=\"1\" cellspacing=\"1\" summary=\"\" frame=\"border\"" + ">\r\n");
			if(useColours) {
				file.WriteLine("<tr bgcolor=\"#FFFFEE\"><td>Artist</td><td>Song Name</td><td>Category</td><td>Album</td><td>Series</td><td>Comment</td></tr>\r\n");
			}
			else {
				file.WriteLine("<tr><td>Artist</td><td>Song Name</td><td>Category</td><td>Album</td><td>Series</td><td>Comment</td></tr>\r\n");
			}
			foreach(EVRIVOProject p in sortedProjectsByArtist) {

                // Projects with an empty artist are left out of the artist table entirely.
                if (p.artist != "") {
                    // A new group starts when the artist changes, or when the same artist appears
                    // under a different category.
                    if (oldArtist != p.artist || (compareCat != p.category && oldArtist == p.artist)) {
						colourIndex = (colourIndex + 1) % rowColours.Length; 
						oldArtist = p.artist;
						compareCat = p.category;
                        if (!useColours) {
							spanBold = "<b>";
						}
                    } else if (!useColours)
						spanBold = "";
					
					foreach(EVRIVOSong song in p.songs) {
                        if (useColours) {
							file.Write("<tr bgcolor=\"" + rowColours[colourIndex] + "\">");
						}
						else {
							file.Write("<tr>");
						}
						file.Write("<td>" + spanBold + p.artist + "</td>");
						file.Write("<td>" + spanBold + p.name);
						if(song.versionName != "")
							file.Write(" (" + song.versionName + ")");
						file.Write("</td>");
						file.Write("<td>" + spanBold + p.category + "</td>");
						file.Write("<td>" + spanBold + p.album + "</td>");
						file.Write("<td>" + spanBold + p.series + "</td>");
						file.Write("<td>" + spanBold + p.comment + "</td>");
						file.Write("</tr>");
						file.WriteLine("");

						spanBold = "";
					}
				}
			}
			file.WriteLine("</table>\r\n");
			file.WriteLine("</body>");
			file.WriteLine("</html>");
			file.Close();
			//show result
			Process.Start(saveFileDialog.FileName);
		}

		/// <summary>
		/// Writes an index page plus one HTML page of lyrics per project into a chosen folder, then
		/// opens the index.
		/// </summary>
		public void ExportLyricsToHTML() {
			if(folderBrowserDialog.ShowDialog() != DialogResult.OK)
				return;
			if(folderBrowserDialog.SelectedPath == "") {
				return;
			}
			Console.WriteLine("export ok! " + folderBrowserDialog.SelectedPath);

            
			string indexFileName = folderBrowserDialog.SelectedPath + @"\EVRIVOLyrics.htm";
			StreamWriter indexFile = new StreamWriter(indexFileName);
			
			indexFile.WriteLine("<html>");
			indexFile.WriteLine("<title>Soramimi Song Lyrics</title>");
			indexFile.WriteLine("<body>");
			indexFile.WriteLine("<font face=\"Arial\" size=3>");
			indexFile.WriteLine("<a name=\"top\"></a>");
			indexFile.WriteLine("<h2>Soramimi Song Lyrics</h2>");

			foreach(EVRIVOProject project in projects) {
                toolsForm.SetStatusMessage("Exporting lyrics of: " + project.category+"/"+project.name);
				foreach(EVRIVOSong song in project.songs) {
					string lyricsFileName = "";
					lyricsFileName = project.category + project.name;
					if(song.versionName != "")
						lyricsFileName += song.versionName;
					// Page names are category, name and version run together, with spaces turned
					// into underscores; for example category "Anime", name "Foo Bar" and version
					// "Karaoke" give "AnimeFoo_BarKaraoke.htm".
					lyricsFileName = lyricsFileName.Replace(" ","_") + ".htm";
					if(song.versionName != "")
						indexFile.WriteLine("<a href="+lyricsFileName+">" + project.category + " - " + project.name + " " + song.versionName +"</a><br>");
					else
						indexFile.WriteLine("<a href="+lyricsFileName+">" + project.category + " - " + project.name + " " + song.versionName +"</a><br>");

					EVRIVOTextFile songTextFile = new EVRIVOTextFile();
					songTextFile.OpenTextFile(project.projectFolder + @"\" + song.txtFileName);
					// Time codes are parsed before GetLyricsOnly is called for each line to get
					// the text to show.
					songTextFile.InitializeTimeCodes();

					string lyricsFile =  "<html>\r\n";
					lyricsFile = lyricsFile + "<title>" + project.category + " - " + project.name + "</title>";
					lyricsFile = lyricsFile + "<body>";
					lyricsFile = lyricsFile + "<font face=\"Arial\" size=2><a href=EVRIVOLyrics.htm>back to lyrics index</a></font>";
					lyricsFile = lyricsFile + "<font face=\"Arial\" size=3>";
					lyricsFile = lyricsFile + "<a name=\"top\"></a>";
					lyricsFile = lyricsFile + "<h3>" + project.category + " - " + project.name + "</h3>";
					for(int i = 0; i < songTextFile.lines.Length; i++) {
						lyricsFile = lyricsFile + songTextFile.GetLyricsOnly(i) + "<br>" + "\r\n";
					}
					lyricsFile = lyricsFile + "<font face=\"Arial\" size=2><a href=EVRIVOLyrics.htm>back to lyrics index</a></font>";
					lyricsFile = lyricsFile + "</html>\r\n";

					StreamWriter outFile = new StreamWriter(folderBrowserDialog.SelectedPath+@"\"+lyricsFileName);
					outFile.Write(lyricsFile);
					outFile.Close();
					// Leaves the song loop after the first song, so each project yields one index
					// entry and one lyrics page.
					break;
				}
			}
			indexFile.Close();
			//show result
			Process.Start(indexFileName);
			toolsForm.SetStatusMessage("Done exporting lyrics to html");
		}

		/// <summary>
		/// Same index layout as the HTML export, but each project's first song text file is copied
		/// as-is, time codes included.
		/// </summary>
		public void ExportLyricsToText() {
			if(folderBrowserDialog.ShowDialog() != DialogResult.OK)
				return;
			if(folderBrowserDialog.SelectedPath == "") {
				return;
			}
			Console.WriteLine("export ok! " + folderBrowserDialog.SelectedPath);

			string indexFileName = folderBrowserDialog.SelectedPath + @"\EVRIVOLyricsTimeCoded.htm";
			StreamWriter indexFile = new StreamWriter(indexFileName);
			
			indexFile.WriteLine("<html>");
			indexFile.WriteLine("<title>Soramimi Song Lyrics</title>");
			indexFile.WriteLine("<body>");
			indexFile.WriteLine("<font face=\"Arial\" size=3>");
			indexFile.WriteLine("<a name=\"top\"></a>");
			indexFile.WriteLine("<h2>Soramimi Song Lyrics</h2>");

			foreach(EVRIVOProject project in projects) {
                toolsForm.SetStatusMessage("Exporting lyrics of: " + project.category+"/"+project.name);
				foreach(EVRIVOSong song in project.songs) {
					string lyricsFileName = "";
					lyricsFileName = project.category + project.name;
					if(song.versionName != "")
						lyricsFileName += song.versionName;
					lyricsFileName = lyricsFileName.Replace(" ","_") + ".txt";
					if(song.versionName != "")
						indexFile.WriteLine("<a href="+lyricsFileName+">" + project.category + " - " + project.name + " " + song.versionName +"</a><br>");
					else
						indexFile.WriteLine("<a href="+lyricsFileName+">" + project.category + " - " + project.name + " " + song.versionName +"</a><br>");

					// The true argument overwrites an existing file of the same name in the target
					// folder.
					File.Copy(project.projectFolder + @"\" + song.txtFileName, folderBrowserDialog.SelectedPath + @"\" + lyricsFileName, true);
					break;
				}
			}
			indexFile.Close();
			//show result
			Process.Start(indexFileName);
			toolsForm.SetStatusMessage("Done exporting lyrics to txt");
		}

		private void SaveProjectButton_Click(object sender, System.EventArgs e) {
			SaveProject();
		}

		/// <summary>
		/// Expects currentProject to be set; copies the boxes and version controls into it, then
		/// writes the XML file.
		/// </summary>
		public void SaveProject() {
			UpdateProjectInfo();
			// A project with no XML file yet gets one in its own folder named "category -
			// name.xml".
			if(currentProject.xmlFileName == "") {
				currentProject.GenerateXml(currentProject.projectFolder + @"\" + currentProject.category + " - " + currentProject.name + ".xml");
			}
			else {
				currentProject.GenerateXml(currentProject.xmlFileName);
			}
			// The box is refreshed from the project's xmlFileName after writing.
			XmlFileBox.Text = Path.GetFileName(currentProject.xmlFileName);	
			SetChanged(false);
		}

		/// <summary>
		/// Keeps the save button and the unsaved-changes flag in step; all code should go through
		/// this rather than setting the field directly.
		/// </summary>
		public void SetChanged(bool hasChanged) {
            if (hasChanged) {
				SaveProjectButton.Enabled = true;
				currentProjectChanged = true;
			}
			else {
				SaveProjectButton.Enabled = false;
				currentProjectChanged = false;
			}
	}

		/// <summary>
		/// Pulls the edited values from the boxes and from each version control into the current
		/// project; does nothing when none is selected.
		/// </summary>
		public void UpdateProjectInfo() {
			if(currentProject != null) {
				currentProject.artist = ArtistBox.Text;
				currentProject.album = AlbumBox.Text;
				currentProject.series = SeriesBox.Text;
				currentProject.comment = CommentBox.Text;
				foreach(EVRIVOSongVersionControl c in versionPanel.Controls) {
					c.UpdateSongInfo();
				}
			}
		}
		
		private void ArtistBox_TextChanged(object sender, System.EventArgs e) {
            // Only text that differs from the stored value counts as a change, so loading a
            // project's own values does not mark it as changed.
            if (currentProject != null && currentProject.artist != ArtistBox.Text) {
				SetChanged(true);
			}
		}

		private void AlbumBox_TextChanged(object sender, System.EventArgs e) {
            if (currentProject != null &&  currentProject.album != AlbumBox.Text) {
				SetChanged(true);
			}
		}

		private void SeriesBox_TextChanged(object sender, System.EventArgs e) {
            if (currentProject != null && currentProject.series != SeriesBox.Text) {
				SetChanged(true);
			}

		}

		private void CommentBox_TextChanged(object sender, System.EventArgs e) {
            if (currentProject != null && currentProject.comment != CommentBox.Text) {
				SetChanged(true);
			}
		}

		private void EVRIVOProjectForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			switch(e.KeyCode) {
				// The S key saves the current project; this reaches SaveProject even when no
				// project is selected.
				case Keys.S: SaveProject(); e.Handled = true; break;
			}
			
		}

		/// <summary>
		/// Dumps every loaded project, its songs and each song's full lyrics text with time codes
		/// into one XML file, using the system's default encoding.
		/// </summary>
		public void ExportProjectInfoXML() {

			saveFileDialog.DefaultExt = ".xml";
			saveFileDialog.Filter = "Xml files|*.xml";
			saveFileDialog.FileName = "EVRIVOProjects.xml";
			if(saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			if(saveFileDialog.FileName == "") {
				return;
			}
			
			XmlTextWriter xmlFile = new XmlTextWriter(saveFileDialog.FileName, Encoding.Default);

			xmlFile.WriteStartDocument();

			// One text-file reader is reused for every song; each OpenTextFile call loads the next
			// file before its text is written.
			EVRIVOTextFile tempTextfile = new EVRIVOTextFile();

			xmlFile.WriteStartElement("projects");
			foreach(EVRIVOProject current in projects) {
				xmlFile.WriteStartElement("project");
				WriteXMLElement(xmlFile, "xmlFile", current.xmlFileName);
				WriteXMLElement(xmlFile, "name", current.name);
				WriteXMLElement(xmlFile, "category", current.category);
				WriteXMLElement(xmlFile, "artist", current.artist);
				WriteXMLElement(xmlFile, "album", current.album);
				WriteXMLElement(xmlFile, "series", current.series);
				foreach(EVRIVOSong song in current.songs) {
                    if (song.versionName == "") {
						toolsForm.SetStatusMessage("Exporting: " + current.category + "/" + current.name);
					} else {
						toolsForm.SetStatusMessage("Exporting: " + current.category + "/" + current.name + "/" + song.versionName);
					}
					xmlFile.WriteStartElement("song");
					WriteXMLElement(xmlFile, "version", song.versionName);
					WriteXMLElement(xmlFile, "txt", song.txtFileName);
					WriteXMLElement(xmlFile, "mp3", song.mp3FileName);
					tempTextfile.OpenTextFile(current.projectFolder + @"\" + song.txtFileName);
					WriteXMLElement(xmlFile, "lyricsTimecodes", tempTextfile.text);
					xmlFile.WriteEndElement();
				}
				xmlFile.WriteEndElement();
			}
			xmlFile.WriteEndElement();
			xmlFile.Close();
			toolsForm.SetStatusMessage("Done exporting projects to xml");
		}

		/// <summary>
		/// Writes one element with escaped text content, then a line break after it to keep the
		/// file readable.
		/// </summary>
		private void WriteXMLElement(XmlTextWriter wr, string name, string content) {
			wr.WriteStartElement(name);
			wr.WriteString(content);
			wr.WriteEndElement();
			wr.WriteString("\r\n");
		}

		private void EVRIVOProjectForm_DragDrop(object sender, DragEventArgs e) {
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop,false);
			// Only .jpg and .avi files, matched without regard to case, are passed on; other
			// dropped files are printed to the console and ignored.
			foreach(string file in files) {
				System.Console.WriteLine(file);
                if (Path.GetExtension(file).ToLower() == ".jpg") {
					AddMedia(file);
				}
                if (Path.GetExtension(file).ToLower() == ".avi") {
					AddMedia(file);
				}
			}
		}

		/// <summary>
		/// Any drop that carries file paths is accepted; the file types are checked only after the
		/// drop.
		/// </summary>
		private void EVRIVOProjectForm_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				e.Effect = DragDropEffects.All;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Copies a dropped picture or video into the current project's folder as "category -
		/// name.jpg" or ".avi", asking first and replacing any existing file of that type.
		/// </summary>
		private void AddMedia(string fileName) {
            if (currentProject != null) {
				string name = Path.GetFileName(fileName);
				string ext = Path.GetExtension(fileName).ToLower();
                if (MessageBox.Show("Copy " + name + "?", "Add media", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes) {
                    // When a file of this type already exists, the user must confirm, and the old
                    // file is deleted before the copy; a failed delete stops here.
                    if (ext == ".jpg" && currentProject.jpgFileName != "") {
                        if (MessageBox.Show("A JPG picture is already present, overwrite?", "File exists", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) {
                            return;
                        }
                        try {
							// The media viewer is cleared before the existing file is deleted.
							toolsForm.mediaViewer.Clear();
                            File.Delete(currentProject.jpgFileName);
                        } catch (Exception exc) {
                            MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else if (ext == ".avi" && currentProject.aviFileName != "") {
                        if (MessageBox.Show("An AVI video is already present, overwrite?", "File exists", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) {
                            return;
                        }
                        try {
							toolsForm.mediaViewer.Clear();
                            File.Delete(currentProject.aviFileName);
                        } catch (Exception exc) {
                            MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
					}
                    try {
						toolsForm.mediaViewer.Clear();
                        if (ext == ".jpg") {
                            // Both the copy and the stored path use the same fixed name, and the
                            // copy overwrites a file of that name.
                            File.Copy(fileName, currentProject.projectFolder + @"\" + currentProject.category + " - " + currentProject.name + ".jpg", true);
							currentProject.jpgFileName = currentProject.projectFolder + @"\" + currentProject.category + " - " + currentProject.name + ".jpg";
                        } else if (ext == ".avi") {
                            File.Copy(fileName, currentProject.projectFolder + @"\" + currentProject.category + " - " + currentProject.name + ".avi", true);
							currentProject.aviFileName = currentProject.projectFolder + @"\" + currentProject.category + " - " + currentProject.name + ".avi";
						}
					} catch (Exception exc) {
						MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
					// The viewer reloads whether or not the copy succeeded, so it shows whatever
					// media the project now has.
					toolsForm.mediaViewer.UpdateMedia();
				}
			} else {
				MessageBox.Show("No project to add media to!\nSelect a project first.", "Cannot add media", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

	}
}
