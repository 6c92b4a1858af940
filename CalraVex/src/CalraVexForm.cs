/*
 * Main MDI window that creates the tool child windows when it loads, links them to each other and
 * sends menu commands to them. It keeps each child in a public field and passes itself to several
 * of them, so the children can reach one another through this form. Files picked in the open
 * dialog go through OpenFile, which hands each one to the player or the text editor based on its
 * extension. The configuration object is built last in Load, after the children exist. It is saved
 * when the window closes and restores the default layout on request.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using CalraVex;

namespace CalraVex{
	/// <summary>
	/// Main MDI window of the tools.
	/// </summary>

	public class CalraVexForm : System.Windows.Forms.Form{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.MenuItem menuFileOpen;


		/// <summary>
		/// Assigned only at the end of Load; the Closing and Reset views handlers call it without a
		/// null check, so they depend on Load having run.
		/// </summary>
		public EVRIVOConfig config ;
		/// <summary>
		/// Child tool windows, created in Load. Some handlers replace a field with a new instance
		/// once the old window has been closed and disposed, so other code should read the field
		/// each time rather than keep a reference.
		/// </summary>
		public Mp3PlayerForm mp3Player;
		public EVRIVOProjectForm projectForm;
		public EVRIVOTextEditor textEditor;
		public EVRIVOLyricsDisplayer lyricsDisplayer;
		public EVRIVOTimeShiftForm timeShifter;
		public EVRIVOMediaViewer mediaViewer;
		public EVRIVOWaveForm waveForm;


		private System.Windows.Forms.MenuItem menuItemProject;
		private System.Windows.Forms.MenuItem menuItemNewProject;
		private System.Windows.Forms.MenuItem menuItemSaveTextFile;
		private System.Windows.Forms.MenuItem menuItemSaveTextFileAs;
		private System.Windows.Forms.MenuItem menuItemNewTextFile;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemTimecodes;
		private System.Windows.Forms.MenuItem menuItemTimeShifter;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemEditMode;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItemChangeList;
		private System.Windows.Forms.SaveFileDialog saveExportDialog;
		private System.Windows.Forms.MenuItem menuItemLyricsTimeCoded;
		private System.Windows.Forms.MenuItem menuItemLyricsHtml;
		private System.Windows.Forms.MenuItem menuItemSongList;
		private System.Windows.Forms.MenuItem menuItemExportProjects;
		private System.Windows.Forms.MenuItem menuItemResetView;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemHelpMain;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemPlaylistMonitor;
		private System.Windows.Forms.MenuItem menuItemMediaViewer;
		private System.Windows.Forms.MenuItem menuItemRenameProject;
		private System.Windows.Forms.MenuItem menuItemReloadProjects;
		private System.Windows.Forms.MenuItem menuItemExportProjectInfo;
		private System.Windows.Forms.MenuItem menuItemExternalProject;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only the menus, dialogs and status bar are built here; the child windows are created
		/// later in Load.
		/// </summary>
		public CalraVexForm(){
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null) {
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
		private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalraVexForm));
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuItemNewTextFile = new System.Windows.Forms.MenuItem();
			this.menuItemSaveTextFile = new System.Windows.Forms.MenuItem();
			this.menuItemSaveTextFileAs = new System.Windows.Forms.MenuItem();
			this.menuItemProject = new System.Windows.Forms.MenuItem();
			this.menuItemNewProject = new System.Windows.Forms.MenuItem();
			this.menuItemRenameProject = new System.Windows.Forms.MenuItem();
			this.menuItemReloadProjects = new System.Windows.Forms.MenuItem();
			this.menuItemExternalProject = new System.Windows.Forms.MenuItem();
			this.menuItemTimecodes = new System.Windows.Forms.MenuItem();
			this.menuItemTimeShifter = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemResetView = new System.Windows.Forms.MenuItem();
			this.menuItemEditMode = new System.Windows.Forms.MenuItem();
			this.menuItemPlaylistMonitor = new System.Windows.Forms.MenuItem();
			this.menuItemMediaViewer = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItemChangeList = new System.Windows.Forms.MenuItem();
			this.menuItemSongList = new System.Windows.Forms.MenuItem();
			this.menuItemExportProjects = new System.Windows.Forms.MenuItem();
			this.menuItemLyricsTimeCoded = new System.Windows.Forms.MenuItem();
			this.menuItemLyricsHtml = new System.Windows.Forms.MenuItem();
			this.menuItemExportProjectInfo = new System.Windows.Forms.MenuItem();
			this.menuItemHelpMain = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.saveExportDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemProject,
            this.menuItemTimecodes,
            this.menuItemView,
            this.menuItemExport,
            this.menuItemHelpMain});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFileOpen,
            this.menuItemNewTextFile,
            this.menuItemSaveTextFile,
            this.menuItemSaveTextFileAs});
			this.menuItemFile.Text = "File";
			// 
			// menuFileOpen
			// 
			this.menuFileOpen.Index = 0;
			this.menuFileOpen.Text = "Open...";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			// 
			// menuItemNewTextFile
			// 
			this.menuItemNewTextFile.Index = 1;
			this.menuItemNewTextFile.Text = "New Text";
			this.menuItemNewTextFile.Click += new System.EventHandler(this.menuItemNewTextFile_Click);
			// 
			// menuItemSaveTextFile
			// 
			this.menuItemSaveTextFile.Index = 2;
			this.menuItemSaveTextFile.Text = "Save Text";
			this.menuItemSaveTextFile.Click += new System.EventHandler(this.menuItemSaveTextFile_Click);
			// 
			// menuItemSaveTextFileAs
			// 
			this.menuItemSaveTextFileAs.Index = 3;
			this.menuItemSaveTextFileAs.Text = "Save Text as...";
			this.menuItemSaveTextFileAs.Click += new System.EventHandler(this.menuItemSaveTextFileAs_Click);
			// 
			// menuItemProject
			// 
			this.menuItemProject.Index = 1;
			this.menuItemProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemNewProject,
            this.menuItemRenameProject,
            this.menuItemReloadProjects,
            this.menuItemExternalProject});
			this.menuItemProject.Text = "Project";
			// 
			// menuItemNewProject
			// 
			this.menuItemNewProject.Index = 0;
			this.menuItemNewProject.Text = "New";
			this.menuItemNewProject.Click += new System.EventHandler(this.menuItemNewProject_Click);
			// 
			// menuItemRenameProject
			// 
			this.menuItemRenameProject.Enabled = false;
			this.menuItemRenameProject.Index = 1;
			this.menuItemRenameProject.Text = "Rename";
			this.menuItemRenameProject.Click += new System.EventHandler(this.menuItemRenameProject_Click);
			// 
			// menuItemReloadProjects
			// 
			this.menuItemReloadProjects.Index = 2;
			this.menuItemReloadProjects.Text = "Reload Projects";
			this.menuItemReloadProjects.Click += new System.EventHandler(this.menuItemReloadProjects_Click);
			// 
			// menuItemExternalProject
			// 
			this.menuItemExternalProject.Enabled = false;
			this.menuItemExternalProject.Index = 3;
			this.menuItemExternalProject.Text = "External...";
			this.menuItemExternalProject.Visible = false;
			this.menuItemExternalProject.Click += new System.EventHandler(this.menuItemExternalProject_Click);
			// 
			// menuItemTimecodes
			// 
			this.menuItemTimecodes.Index = 2;
			this.menuItemTimecodes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTimeShifter});
			this.menuItemTimecodes.Text = "Timecodes";
			// 
			// menuItemTimeShifter
			// 
			this.menuItemTimeShifter.Index = 0;
			this.menuItemTimeShifter.Text = "Timeshifter";
			this.menuItemTimeShifter.Click += new System.EventHandler(this.menuItemTimeShifter_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 3;
			this.menuItemView.MdiList = true;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemResetView,
            this.menuItemEditMode,
            this.menuItemPlaylistMonitor,
            this.menuItemMediaViewer});
			this.menuItemView.Text = "View";
			// 
			// menuItemResetView
			// 
			this.menuItemResetView.Index = 0;
			this.menuItemResetView.Text = "Reset views";
			this.menuItemResetView.Click += new System.EventHandler(this.menuItemResetView_Click);
			// 
			// menuItemEditMode
			// 
			this.menuItemEditMode.Checked = true;
			this.menuItemEditMode.Index = 1;
			this.menuItemEditMode.Text = "Edit mode";
			this.menuItemEditMode.Click += new System.EventHandler(this.menuItemEditMode_Click);
			// 
			// menuItemPlaylistMonitor
			// 
			this.menuItemPlaylistMonitor.Index = 2;
			this.menuItemPlaylistMonitor.Text = "Playlist Monitor";
			this.menuItemPlaylistMonitor.Click += new System.EventHandler(this.menuItemPlaylistMonitor_Click);
			// 
			// menuItemMediaViewer
			// 
			this.menuItemMediaViewer.Index = 3;
			this.menuItemMediaViewer.Text = "Media Viewer";
			this.menuItemMediaViewer.Click += new System.EventHandler(this.menuItemMediaViewer_Click);
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 4;
			this.menuItemExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemChangeList,
            this.menuItemSongList,
            this.menuItemExportProjects,
            this.menuItemLyricsTimeCoded,
            this.menuItemLyricsHtml,
            this.menuItemExportProjectInfo});
			this.menuItemExport.Text = "Export";
			// 
			// menuItemChangeList
			// 
			this.menuItemChangeList.Index = 0;
			this.menuItemChangeList.Text = "Changelist";
			this.menuItemChangeList.Click += new System.EventHandler(this.menuItemChangeList_Click);
			// 
			// menuItemSongList
			// 
			this.menuItemSongList.Index = 1;
			this.menuItemSongList.Text = "Songlist";
			this.menuItemSongList.Click += new System.EventHandler(this.menuItemSongList_Click);
			// 
			// menuItemExportProjects
			// 
			this.menuItemExportProjects.Index = 2;
			this.menuItemExportProjects.Text = "Projects";
			this.menuItemExportProjects.Click += new System.EventHandler(this.menuItemExportProjects_Click);
			// 
			// menuItemLyricsTimeCoded
			// 
			this.menuItemLyricsTimeCoded.Index = 3;
			this.menuItemLyricsTimeCoded.Text = "Lyrics (Timecoded, TXT)";
			this.menuItemLyricsTimeCoded.Click += new System.EventHandler(this.menuItemLyricsTimeCoded_Click);
			// 
			// menuItemLyricsHtml
			// 
			this.menuItemLyricsHtml.Index = 4;
			this.menuItemLyricsHtml.Text = "Lyrics (Html)";
			this.menuItemLyricsHtml.Click += new System.EventHandler(this.menuItemLyricsHtml_Click);
			// 
			// menuItemExportProjectInfo
			// 
			this.menuItemExportProjectInfo.Enabled = false;
			this.menuItemExportProjectInfo.Index = 5;
			this.menuItemExportProjectInfo.Text = "All projects info (XML)";
			this.menuItemExportProjectInfo.Click += new System.EventHandler(this.menuItemExportProjectInfo_Click);
			// 
			// menuItemHelpMain
			// 
			this.menuItemHelpMain.Index = 5;
			this.menuItemHelpMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelp,
            this.menuItemAbout});
			this.menuItemHelpMain.Text = "Help";
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 0;
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 1;
			this.menuItemAbout.Text = "About Soramimi Karaoke Tools";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Multiselect = true;
			this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.FileName = "doc1";
			// 
			// statusBar
			// 
			this.statusBar.BackColor = System.Drawing.SystemColors.Control;
			this.statusBar.Location = new System.Drawing.Point(0, 697);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(1016, 16);
			this.statusBar.TabIndex = 1;
			// 
			// CalraVexForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.BackgroundImage = global::CalraVex.Properties.Resources.PlaylistBackground;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(1016, 713);
			this.Controls.Add(this.statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "CalraVexForm";
			this.Text = "Soramimi Karaoke Tools";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.CalraVexForm_Paint);
			this.Resize += new System.EventHandler(this.CalraVexForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CalraVexForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CalraVexForm_KeyDown);
			this.Load += new System.EventHandler(this.CalraVexForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
		

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			// Runs the message loop until this main window closes.
			Application.Run(new CalraVexForm());
		}

		private void CalraVexForm_Load(object sender, System.EventArgs e){
			
			mp3Player = new Mp3PlayerForm(this);
			
			// The text editor must exist before the displayer is linked, because the displayer
			// takes the editor's text file object.
			textEditor = new EVRIVOTextEditor();
			lyricsDisplayer = new EVRIVOLyricsDisplayer();
			// The displayer and the editor then hold the same text file object, so lyrics edited
			// in one are what the other shows.
			lyricsDisplayer.SetTextFile(textEditor.textFile);
			lyricsDisplayer.mp3Player = this.mp3Player;
			textEditor.lyricsDisplayer = this.lyricsDisplayer;
			textEditor.toolsForm = this;

			lyricsDisplayer.textEditor = textEditor;
			
			projectForm = new EVRIVOProjectForm();
			projectForm.toolsForm = this;

			timeShifter = new EVRIVOTimeShiftForm(this);

			mediaViewer = new EVRIVOMediaViewer(this);

			waveForm = new EVRIVOWaveForm(this);

			// Each call makes the child an MDI child of this window and shows it.
			ShowMDIForm(mp3Player);
			ShowMDIForm(lyricsDisplayer);
			ShowMDIForm(textEditor);
			ShowMDIForm(projectForm);
			ShowMDIForm(timeShifter);
			ShowMDIForm(waveForm);
			ShowMediaViewer();

			// The config is built only after every child window exists and is shown, so all public
			// child fields are assigned when EVRIVOConfig receives this form. Its file sits in the
			// startup folder.
			config = new EVRIVOConfig(this,Application.StartupPath+@"\CalraVexConfig.xml");

			// The time shifter is built and shown like the others, then hidden; its menu item
			// toggles it later.
			timeShifter.Visible = false;

			// Runs again as the last step of loading, so the media viewer is shown and brought in
			// front of the other children.
			ShowMediaViewer();
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e){
			// The dialog allows several files, and each one is opened in the order the dialog
			// returns them.
			if(openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileNames.Length > 0){
				for(int i = 0; i < openFileDialog.FileNames.Length; i++){
					OpenFile(openFileDialog.FileNames[i]);
				}
			}
		}

		private void menuFileSave_Click(object sender, System.EventArgs e){
			MessageBox.Show("Not implemented yet, use CTRL-S instead");
		}

		private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e){
			
		}
		private void menuItemOpenProjectWindow_Click(object sender, System.EventArgs e){
			// A closed child is disposed, so a fresh project form is created when the old one
			// can't be shown.
			if(!ShowMDIForm(projectForm)) {
				projectForm = new EVRIVOProjectForm();
				ShowMDIForm(projectForm);
			}
			
		}

		private void menuItemMp3Player_Click(object sender, System.EventArgs e){

		}

		/// <summary>
		/// True only for a non-null form that has not been disposed. Closing an MDI child disposes
		/// it, so this check tells whether the stored window can still be used.
		/// </summary>
		bool FormIsActive(Form inForm) {
			return (inForm != null && !inForm.IsDisposed);
		}
	
		/// <summary>
		/// Returns false and does nothing when the form is null or disposed; callers then create a
		/// new instance and call again.
		/// </summary>
		bool ShowMDIForm(Form inForm) {

			if(!FormIsActive(inForm))
				return false;

			inForm.MdiParent = this;
			inForm.Visible = true;
			inForm.Show();
			return true;

		}

		void OpenFile(string inFileName){
			// The extension test ignores case. The path is passed on as chosen, and
			// files with any other extension are skipped without a message.
			string lowerCaseFileName = inFileName.ToLower();
			if(lowerCaseFileName.EndsWith(".mp3") || lowerCaseFileName.EndsWith(".wav")){
				mp3Player.OpenMp3(inFileName);
				return;
			}
		
			if(lowerCaseFileName.EndsWith(".txt")){
				textEditor.OpenTextFile(inFileName,null);
				return;
			}


		}

		private void menuItemTextEditor_Click(object sender, System.EventArgs e){
			if(!ShowMDIForm(textEditor)){
				textEditor = new EVRIVOTextEditor();
				ShowMDIForm(textEditor);
			}
		}

		private void menuItemLyricDisplayer_Click(object sender, System.EventArgs e){
			// If a new displayer had to be built, it gets the editor's text file too, but only
			// while the editor is still alive.
			if(!ShowMDIForm(lyricsDisplayer)){
				lyricsDisplayer = new EVRIVOLyricsDisplayer();
				ShowMDIForm(lyricsDisplayer);
			}
			if(FormIsActive(textEditor)){
				lyricsDisplayer.textFile = textEditor.textFile;
			}
		}

		private void CalraVexForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e){
		}


		private void menuItemNewProject_Click(object sender, System.EventArgs e){
			projectForm.NewProject();
		}

		private void menuItemNewTextFile_Click(object sender, System.EventArgs e){
			textEditor.NewTextFile();
		}

		private void menuItemSaveTextFile_Click(object sender, System.EventArgs e){
			textEditor.Save();
		}

		private void menuItemSaveTextFileAs_Click(object sender, System.EventArgs e){
			textEditor.SaveAs();
		}

		private void menuItemTimeShifter_Click(object sender, System.EventArgs e){
			// A closed time shifter is disposed, so a new one is built as an MDI child first.
			if(!FormIsActive(timeShifter)){
				timeShifter = new EVRIVOTimeShiftForm(this);
				timeShifter.MdiParent = this;
			}
			// Each click flips visibility, so a second click hides the shifter again.
			timeShifter.Visible = !timeShifter.Visible;
		}


		private void menuItemEditMode_Click(object sender, System.EventArgs e){
			// The menu check mark follows the displayer's flag; the designer starts it checked.
			// Turning edit mode on also moves focus to the active line.
			lyricsDisplayer.editMode = !lyricsDisplayer.editMode;
			menuItemEditMode.Checked = lyricsDisplayer.editMode;
			if(lyricsDisplayer.editMode){
				lyricsDisplayer.FocusActiveLine();
			}
		}

		private void menuItemChangeList_Click(object sender, System.EventArgs e){
			projectForm.ExportChangeList();
		}

		private void menuItemSongList_Click(object sender, System.EventArgs e){
			projectForm.ExportSongList();
		}

		private void menuItemExportProjects_Click(object sender, System.EventArgs e){
			// Modal export dialog, disposed once it closes.
			EVRIVOExportProjectForm exportProject = new EVRIVOExportProjectForm(this);
			exportProject.ShowDialog();
			exportProject.Dispose();
		}

		private void CalraVexForm_Closing(object sender, System.ComponentModel.CancelEventArgs e){
			// Writes the current configuration on every close request; the close is never
			// cancelled here.
			config.SaveConfiguration();			
		}

		private void menuItemResetView_Click(object sender, System.EventArgs e){
			config.SetDefaultLayout();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e){
			EVRIVOAboutForm aboutForm = new EVRIVOAboutForm();
			aboutForm.ShowDialog();
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e){
			ShowNotImplemented();
		}
		public void ShowNotImplemented(){
			MessageBox.Show("Not implemented yet -_-;","CalraVex",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
		}

		private void menuItemLyricsTimeCoded_Click(object sender, System.EventArgs e){
			projectForm.ExportLyricsToText();
		}

		private void menuItemLyricsHtml_Click(object sender, System.EventArgs e){
			projectForm.ExportLyricsToHTML();
		}


		private void menuItemPlaylistMonitor_Click(object sender, System.EventArgs e){
			// Modal playlist monitor, disposed after it closes.
			EVRIVOPlaylistMonitor playlistMonitor = new EVRIVOPlaylistMonitor();
			playlistMonitor.ShowDialog();
			playlistMonitor.Dispose();
		}

		private void menuItemMediaViewer_Click(object sender, System.EventArgs e){

			ShowMediaViewer();
		}

		/// <summary>
		/// Public so other windows can bring the viewer back. A null or disposed viewer is replaced
		/// with a new one before it is shown and brought to the front.
		/// </summary>
		public void ShowMediaViewer(){
			if(mediaViewer == null || mediaViewer.IsDisposed){
				mediaViewer = new EVRIVOMediaViewer(this);
			}
			mediaViewer.Show();
			mediaViewer.BringToFront();
		}

		private void menuItemRenameProject_Click(object sender, System.EventArgs e){
			// The designer leaves this item disabled. When it does run, it acts only if a project
			// is selected and passes fixed category and name strings.
			if(projectForm.currentProject!=null){
				projectForm.currentProject.RenameProject("NewCategory","NewName");
			}
		}

		private void menuItemReloadProjects_Click(object sender, System.EventArgs e){
			// With unsaved changes: Yes saves first, No discards, and Cancel returns before
			// anything else. In both Yes and No the changed flag is cleared before the reload.
			if(projectForm.currentProjectChanged){
				DialogResult result = MessageBox.Show("Current project changed, save?","Save changes?",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				if(result == System.Windows.Forms.DialogResult.Yes){
					projectForm.SaveProject();
				}else if(result == DialogResult.Cancel){
					return;
				}
				projectForm.SetChanged(false);
			}
			projectForm.ReloadProjects();
		}
		public void SetStatusMessage(string message){
			// Update repaints at once, so the message appears even if the UI thread stays busy
			// right after this call.
			statusBar.Text = message;
			this.Update();
		}

		private void menuItemExportProjectInfo_Click(object sender, System.EventArgs e){
			projectForm.ExportProjectInfoXML();
		}

		private void menuItemExternalProject_Click(object sender, System.EventArgs e){
			// The designer makes this item disabled and hidden. When shown, the dialog is modal.
			EVRIVOExternalLyricsForm externalLyrics = new EVRIVOExternalLyricsForm(this);
			externalLyrics.ShowDialog();
		}

		private void CalraVexForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e){
		}

		private void CalraVexForm_Resize(object sender, System.EventArgs e){
		}
	}
}
