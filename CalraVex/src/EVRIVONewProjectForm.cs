/*
 * Collects an mp3 file, lyrics (a text file or pasted text), a category folder and a project name,
 * then copies the files into StartupPath\Songs\category\project and writes a project xml there.
 * Every edit goes through CheckInputs, which restarts a 500 ms timer so that CheckInputsData runs
 * once after typing pauses. That check colours labels, shows error text, refreshes the target file
 * names and enables Finish only when every check passes. Category and name edits also call
 * UpdateProjectNameBox and CheckExistingProject, which set addProject when the pair names a loaded
 * project, so Finish adds a new version instead of a new project. FinishButton_Click copies or
 * writes the files, saves the xml and has the owner's project form reload and select the result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace CalraVex
{
	/// <summary>
	/// Summary description for EVRIVONewProjectForm.
	/// </summary>
	public class EVRIVONewProjectForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owner form: Load reads its project list, copyCurrent reads its player and text editor,
		/// and Finish reloads its project form.
		/// </summary>
		public CalraVexForm toolsForm;
		/// <summary>
		/// Project that the typed category and name resolve to, set only by CheckExistingProject
		/// and reset to null at the start of each call; non-null means Finish adds a song version
		/// to it.
		/// </summary>
		public EVRIVOProject addProject;
		/// <summary>
		/// Optional project whose name and category prefill the boxes on Load; null leaves the form
		/// empty.
		/// </summary>
		public EVRIVOProject baseProject;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.TextBox mp3TextBox;
		private System.Windows.Forms.Button browseMp3Button;
		private System.Windows.Forms.Button Cancel_Button;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox txtTextBox;
		private System.Windows.Forms.TextBox copiedTextBox;
		private System.Windows.Forms.Button pasteClipboardButton;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.ComboBox categoryBox;
		private System.Windows.Forms.Label mp3Label;
		private System.Windows.Forms.Label txtLabel;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label folderLabel;
		private System.Windows.Forms.Button copyCurrent;
		private System.Windows.Forms.CheckBox copyRenameBox;
		private System.Windows.Forms.TextBox newMp3TextBox;
		private System.Windows.Forms.TextBox newTxtTextBox;
		private System.Windows.Forms.CheckBox addToProjectBox;
		private System.Windows.Forms.ComboBox projectNameBox;
		private System.Windows.Forms.Button browseTxtButton;
		private System.Windows.Forms.TextBox versionBox;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Label versionErrorLabel;
		private System.Windows.Forms.Label folderErrorLabel;
		private System.Windows.Forms.Label nameErrorLabel;
		private System.Windows.Forms.Label txtErrorLabel;
		private System.Windows.Forms.Label mp3ErrorLabel;
		/// <summary>
		/// One-shot 500 ms debounce timer that runs CheckInputsData.
		/// </summary>
		private System.Windows.Forms.Timer checkTimer;
		private System.Windows.Forms.Timer checkProjectTimer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public EVRIVONewProjectForm(CalraVexForm inForm,EVRIVOProject inProject)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			toolsForm=inForm;
			baseProject=inProject;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVRIVONewProjectForm));
			this.FinishButton = new System.Windows.Forms.Button();
			this.mp3TextBox = new System.Windows.Forms.TextBox();
			this.browseMp3Button = new System.Windows.Forms.Button();
			this.browseTxtButton = new System.Windows.Forms.Button();
			this.txtTextBox = new System.Windows.Forms.TextBox();
			this.mp3Label = new System.Windows.Forms.Label();
			this.txtLabel = new System.Windows.Forms.Label();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.copiedTextBox = new System.Windows.Forms.TextBox();
			this.pasteClipboardButton = new System.Windows.Forms.Button();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.categoryBox = new System.Windows.Forms.ComboBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.folderLabel = new System.Windows.Forms.Label();
			this.copyCurrent = new System.Windows.Forms.Button();
			this.copyRenameBox = new System.Windows.Forms.CheckBox();
			this.newMp3TextBox = new System.Windows.Forms.TextBox();
			this.newTxtTextBox = new System.Windows.Forms.TextBox();
			this.addToProjectBox = new System.Windows.Forms.CheckBox();
			this.projectNameBox = new System.Windows.Forms.ComboBox();
			this.versionBox = new System.Windows.Forms.TextBox();
			this.versionLabel = new System.Windows.Forms.Label();
			this.versionErrorLabel = new System.Windows.Forms.Label();
			this.folderErrorLabel = new System.Windows.Forms.Label();
			this.nameErrorLabel = new System.Windows.Forms.Label();
			this.txtErrorLabel = new System.Windows.Forms.Label();
			this.mp3ErrorLabel = new System.Windows.Forms.Label();
			this.checkTimer = new System.Windows.Forms.Timer(this.components);
			this.checkProjectTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// FinishButton
			// 
			this.FinishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.FinishButton.Enabled = false;
			this.FinishButton.Location = new System.Drawing.Point(352, 456);
			this.FinishButton.Name = "FinishButton";
			this.FinishButton.TabIndex = 0;
			this.FinishButton.Text = "Finish";
			this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
			// 
			// mp3TextBox
			// 
			this.mp3TextBox.Location = new System.Drawing.Point(48, 200);
			this.mp3TextBox.Name = "mp3TextBox";
			this.mp3TextBox.Size = new System.Drawing.Size(376, 20);
			this.mp3TextBox.TabIndex = 5;
			this.mp3TextBox.Text = "";
			this.mp3TextBox.TextChanged += new System.EventHandler(this.mp3TextBox_TextChanged);
			// 
			// browseMp3Button
			// 
			this.browseMp3Button.Location = new System.Drawing.Point(16, 200);
			this.browseMp3Button.Name = "browseMp3Button";
			this.browseMp3Button.Size = new System.Drawing.Size(24, 23);
			this.browseMp3Button.TabIndex = 4;
			this.browseMp3Button.Text = "...";
			this.browseMp3Button.Click += new System.EventHandler(this.browseMp3Button_Click);
			// 
			// browseTxtButton
			// 
			this.browseTxtButton.Location = new System.Drawing.Point(24, 296);
			this.browseTxtButton.Name = "browseTxtButton";
			this.browseTxtButton.Size = new System.Drawing.Size(24, 23);
			this.browseTxtButton.TabIndex = 8;
			this.browseTxtButton.Text = "...";
			this.browseTxtButton.Click += new System.EventHandler(this.browseTxtButton_Click);
			// 
			// txtTextBox
			// 
			this.txtTextBox.Location = new System.Drawing.Point(56, 296);
			this.txtTextBox.Name = "txtTextBox";
			this.txtTextBox.Size = new System.Drawing.Size(368, 20);
			this.txtTextBox.TabIndex = 9;
			this.txtTextBox.Text = "";
			this.txtTextBox.TextChanged += new System.EventHandler(this.txtTextBox_TextChanged);
			// 
			// mp3Label
			// 
			this.mp3Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mp3Label.Location = new System.Drawing.Point(16, 184);
			this.mp3Label.Name = "mp3Label";
			this.mp3Label.Size = new System.Drawing.Size(48, 16);
			this.mp3Label.TabIndex = 5;
			this.mp3Label.Text = "Mp3 file";
			// 
			// txtLabel
			// 
			this.txtLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLabel.Location = new System.Drawing.Point(16, 256);
			this.txtLabel.Name = "txtLabel";
			this.txtLabel.Size = new System.Drawing.Size(40, 16);
			this.txtLabel.TabIndex = 6;
			this.txtLabel.Text = "Lyrics";
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Location = new System.Drawing.Point(272, 456);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.TabIndex = 16;
			this.Cancel_Button.Text = "Cancel";
			// 
			// copiedTextBox
			// 
			this.copiedTextBox.Location = new System.Drawing.Point(56, 368);
			this.copiedTextBox.Multiline = true;
			this.copiedTextBox.Name = "copiedTextBox";
			this.copiedTextBox.Size = new System.Drawing.Size(368, 80);
			this.copiedTextBox.TabIndex = 13;
			this.copiedTextBox.Text = "";
			this.copiedTextBox.TextChanged += new System.EventHandler(this.copiedTextBox_TextChanged);
			// 
			// pasteClipboardButton
			// 
			this.pasteClipboardButton.Location = new System.Drawing.Point(136, 344);
			this.pasteClipboardButton.Name = "pasteClipboardButton";
			this.pasteClipboardButton.Size = new System.Drawing.Size(48, 23);
			this.pasteClipboardButton.TabIndex = 12;
			this.pasteClipboardButton.Text = "Paste";
			this.pasteClipboardButton.Click += new System.EventHandler(this.pasteClipboardButton_Click);
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(24, 272);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.TabIndex = 7;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Use text file";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(24, 344);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.TabIndex = 11;
			this.radioButton2.Text = "Use copied text";
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// categoryBox
			// 
			this.categoryBox.Location = new System.Drawing.Point(48, 32);
			this.categoryBox.Name = "categoryBox";
			this.categoryBox.Size = new System.Drawing.Size(376, 21);
			this.categoryBox.Sorted = true;
			this.categoryBox.TabIndex = 1;
			this.categoryBox.TextChanged += new System.EventHandler(this.categoryBox_TextChanged);
			this.categoryBox.SelectedIndexChanged += new System.EventHandler(this.categoryBox_SelectedIndexChanged);
			// 
			// nameLabel
			// 
			this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameLabel.Location = new System.Drawing.Point(16, 64);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(88, 16);
			this.nameLabel.TabIndex = 13;
			this.nameLabel.Text = "Project name";
			// 
			// folderLabel
			// 
			this.folderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.folderLabel.Location = new System.Drawing.Point(16, 8);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(88, 16);
			this.folderLabel.TabIndex = 14;
			this.folderLabel.Text = "Category folder";
			// 
			// copyCurrent
			// 
			this.copyCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.copyCurrent.Location = new System.Drawing.Point(8, 456);
			this.copyCurrent.Name = "copyCurrent";
			this.copyCurrent.Size = new System.Drawing.Size(96, 23);
			this.copyCurrent.TabIndex = 14;
			this.copyCurrent.Text = "Set from current";
			this.copyCurrent.Click += new System.EventHandler(this.copyCurrent_Click);
			// 
			// copyRenameBox
			// 
			this.copyRenameBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.copyRenameBox.Checked = true;
			this.copyRenameBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.copyRenameBox.Location = new System.Drawing.Point(112, 456);
			this.copyRenameBox.Name = "copyRenameBox";
			this.copyRenameBox.Size = new System.Drawing.Size(152, 24);
			this.copyRenameBox.TabIndex = 15;
			this.copyRenameBox.Text = "Copy (and rename) files";
			this.copyRenameBox.CheckedChanged += new System.EventHandler(this.copyRenameBox_CheckedChanged);
			// 
			// newMp3TextBox
			// 
			this.newMp3TextBox.Enabled = false;
			this.newMp3TextBox.Location = new System.Drawing.Point(152, 224);
			this.newMp3TextBox.Name = "newMp3TextBox";
			this.newMp3TextBox.Size = new System.Drawing.Size(272, 20);
			this.newMp3TextBox.TabIndex = 6;
			this.newMp3TextBox.Text = "";
			// 
			// newTxtTextBox
			// 
			this.newTxtTextBox.Enabled = false;
			this.newTxtTextBox.Location = new System.Drawing.Point(160, 320);
			this.newTxtTextBox.Name = "newTxtTextBox";
			this.newTxtTextBox.Size = new System.Drawing.Size(264, 20);
			this.newTxtTextBox.TabIndex = 10;
			this.newTxtTextBox.Text = "";
			// 
			// addToProjectBox
			// 
			this.addToProjectBox.Enabled = false;
			this.addToProjectBox.Location = new System.Drawing.Point(48, 112);
			this.addToProjectBox.Name = "addToProjectBox";
			this.addToProjectBox.Size = new System.Drawing.Size(152, 24);
			this.addToProjectBox.TabIndex = 20;
			this.addToProjectBox.Text = "Add to existing project";
			// 
			// projectNameBox
			// 
			this.projectNameBox.Location = new System.Drawing.Point(48, 80);
			this.projectNameBox.Name = "projectNameBox";
			this.projectNameBox.Size = new System.Drawing.Size(376, 21);
			this.projectNameBox.Sorted = true;
			this.projectNameBox.TabIndex = 2;
			this.projectNameBox.TextChanged += new System.EventHandler(this.projectNameBox_TextChanged);
			this.projectNameBox.SelectedIndexChanged += new System.EventHandler(this.projectNameBox_SelectedIndexChanged);
			// 
			// versionBox
			// 
			this.versionBox.Enabled = false;
			this.versionBox.Location = new System.Drawing.Point(64, 152);
			this.versionBox.Name = "versionBox";
			this.versionBox.Size = new System.Drawing.Size(360, 20);
			this.versionBox.TabIndex = 3;
			this.versionBox.Text = "";
			this.versionBox.TextChanged += new System.EventHandler(this.versionBox_TextChanged);
			// 
			// versionLabel
			// 
			this.versionLabel.Enabled = false;
			this.versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.versionLabel.Location = new System.Drawing.Point(48, 136);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(100, 16);
			this.versionLabel.TabIndex = 23;
			this.versionLabel.Text = "Version name";
			// 
			// versionErrorLabel
			// 
			this.versionErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.versionErrorLabel.Location = new System.Drawing.Point(144, 136);
			this.versionErrorLabel.Name = "versionErrorLabel";
			this.versionErrorLabel.Size = new System.Drawing.Size(280, 16);
			this.versionErrorLabel.TabIndex = 28;
			this.versionErrorLabel.Text = "Version name";
			this.versionErrorLabel.Visible = false;
			// 
			// folderErrorLabel
			// 
			this.folderErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.folderErrorLabel.Location = new System.Drawing.Point(120, 8);
			this.folderErrorLabel.Name = "folderErrorLabel";
			this.folderErrorLabel.Size = new System.Drawing.Size(304, 16);
			this.folderErrorLabel.TabIndex = 27;
			this.folderErrorLabel.Text = "Category folder";
			this.folderErrorLabel.Visible = false;
			// 
			// nameErrorLabel
			// 
			this.nameErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameErrorLabel.Location = new System.Drawing.Point(120, 64);
			this.nameErrorLabel.Name = "nameErrorLabel";
			this.nameErrorLabel.Size = new System.Drawing.Size(304, 16);
			this.nameErrorLabel.TabIndex = 26;
			this.nameErrorLabel.Text = "Project name";
			this.nameErrorLabel.Visible = false;
			// 
			// txtErrorLabel
			// 
			this.txtErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtErrorLabel.Location = new System.Drawing.Point(80, 256);
			this.txtErrorLabel.Name = "txtErrorLabel";
			this.txtErrorLabel.Size = new System.Drawing.Size(344, 16);
			this.txtErrorLabel.TabIndex = 25;
			this.txtErrorLabel.Text = "Lyrics";
			this.txtErrorLabel.Visible = false;
			// 
			// mp3ErrorLabel
			// 
			this.mp3ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mp3ErrorLabel.Location = new System.Drawing.Point(80, 184);
			this.mp3ErrorLabel.Name = "mp3ErrorLabel";
			this.mp3ErrorLabel.Size = new System.Drawing.Size(344, 16);
			this.mp3ErrorLabel.TabIndex = 24;
			this.mp3ErrorLabel.Text = "Mp3 file";
			this.mp3ErrorLabel.Visible = false;
			// 
			// checkTimer
			// 
			this.checkTimer.Interval = 500;
			this.checkTimer.Tick += new System.EventHandler(this.checkTimer_Tick);
			// 
			// checkProjectTimer
			// 
			this.checkProjectTimer.Interval = 500;
			// 
			// EVRIVONewProjectForm
			// 
			this.AcceptButton = this.FinishButton;
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.Cancel_Button;
			this.ClientSize = new System.Drawing.Size(432, 486);
			this.Controls.Add(this.versionErrorLabel);
			this.Controls.Add(this.folderErrorLabel);
			this.Controls.Add(this.nameErrorLabel);
			this.Controls.Add(this.txtErrorLabel);
			this.Controls.Add(this.mp3ErrorLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.versionBox);
			this.Controls.Add(this.newTxtTextBox);
			this.Controls.Add(this.newMp3TextBox);
			this.Controls.Add(this.copiedTextBox);
			this.Controls.Add(this.txtTextBox);
			this.Controls.Add(this.mp3TextBox);
			this.Controls.Add(this.projectNameBox);
			this.Controls.Add(this.addToProjectBox);
			this.Controls.Add(this.copyRenameBox);
			this.Controls.Add(this.copyCurrent);
			this.Controls.Add(this.folderLabel);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.categoryBox);
			this.Controls.Add(this.radioButton2);
			this.Controls.Add(this.radioButton1);
			this.Controls.Add(this.pasteClipboardButton);
			this.Controls.Add(this.Cancel_Button);
			this.Controls.Add(this.txtLabel);
			this.Controls.Add(this.mp3Label);
			this.Controls.Add(this.browseTxtButton);
			this.Controls.Add(this.browseMp3Button);
			this.Controls.Add(this.FinishButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EVRIVONewProjectForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "New Project";
			this.Load += new System.EventHandler(this.EVRIVONewProjectForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.EVRIVONewProjectForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.EVRIVONewProjectForm_DragEnter);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only file drops are accepted, so DragDrop can cast the data to a string array.
		/// </summary>
		private void EVRIVONewProjectForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				e.Effect=DragDropEffects.All;
			}
			else
			{
				e.Effect=DragDropEffects.None;
			}
		}

		private void EVRIVONewProjectForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Each dropped file is routed by its extension, compared case-insensitively, and other
			// extensions are ignored. When two files share a type the later one wins: dropping
			// a.mp3 and b.mp3 leaves b.mp3. Setting Text fires TextChanged, which schedules
			// validation.
			string[] filenames=(string[])e.Data.GetData(DataFormats.FileDrop,false);

			foreach(string filename in filenames)
			{
				System.Console.WriteLine(filename);
				if(System.IO.Path.GetExtension(filename).ToLower()==".mp3")
				{
					mp3TextBox.Text=filename;
				}
				if(System.IO.Path.GetExtension(filename).ToLower()==".txt")
				{
					txtTextBox.Text=filename;
				}
			}
		}

		/// <summary>
		/// The dialog is shared with the lyrics browse button, so DefaultExt is set again on each
		/// use; cancelling leaves the box unchanged.
		/// </summary>
		private void browseMp3Button_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.DefaultExt="mp3";
			if(openFileDialog1.ShowDialog()==DialogResult.OK && openFileDialog1.FileName!="")
			{
				mp3TextBox.Text=openFileDialog1.FileName;
			}
		}

		private void browseTxtButton_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.DefaultExt="txt";
			if(openFileDialog1.ShowDialog()==DialogResult.OK && openFileDialog1.FileName!="")
			{
				txtTextBox.Text=openFileDialog1.FileName;
			}
		}

		/// <summary>
		/// Stop then Start resets the countdown, so a burst of keystrokes gives a single check 500
		/// ms after the last one.
		/// </summary>
		private void CheckInputs()
		{
			checkTimer.Stop();
			checkTimer.Enabled=true;
			checkTimer.Start();
		}

		/// <summary>
		/// The tick stops the timer again, so each CheckInputs call leads to at most one check.
		/// </summary>
		private void checkTimer_Tick(object sender, System.EventArgs e)
		{
			CheckInputsData();
			checkTimer.Enabled=false;
			checkTimer.Stop();
		}

		/// <summary>
		/// Each section first resets its label colour and hides its error, so an error from an
		/// earlier pass disappears once fixed; allOk only ever goes from true to false.
		/// </summary>
		private void CheckInputsData()
		{
			this.SuspendLayout();
			bool allOk=true;

			mp3Label.ForeColor=Color.Empty;
			mp3ErrorLabel.Visible=false;
			if(mp3TextBox.Text=="")
			{
				mp3Label.ForeColor=Color.Red;
				mp3ErrorLabel.Text="no mp3 file specified";
				mp3ErrorLabel.Visible=true;
				allOk=false;
			}
			else
			{
				if(!System.IO.File.Exists(mp3TextBox.Text))
				{
					mp3ErrorLabel.Text="file does not exist";
					mp3Label.ForeColor=Color.Red;
					mp3ErrorLabel.Visible=true;
					allOk=false;
				}
			}
			// The error text takes the field label's colour, red when the section failed.
			mp3ErrorLabel.ForeColor=mp3Label.ForeColor;

			txtLabel.ForeColor=Color.Empty;
			txtErrorLabel.Visible=false;
			// Lyrics rules depend on the radio choice: a chosen file must exist, while pasted text
			// must contain more than whitespace.
			if(radioButton1.Checked==true)
			{
				if(txtTextBox.Text=="")
				{
					txtLabel.ForeColor=Color.Red;
					txtErrorLabel.Text="no textfile specified";
					txtErrorLabel.Visible=true;
					allOk=false;
				}
				else
				{
					if(!System.IO.File.Exists(txtTextBox.Text))
					{
						txtLabel.ForeColor=Color.Red;
						txtErrorLabel.Text="file does not exist";
						txtErrorLabel.Visible=true;
						allOk=false;
					}
				}
			}
			else
			{
				if(radioButton2.Checked==true && copiedTextBox.Text.Trim()=="")
				{
					txtLabel.ForeColor=Color.Red;
					txtErrorLabel.Text="no text, enter or paste new text";
					txtErrorLabel.Visible=true;
					allOk=false;
				}
			}
			txtErrorLabel.ForeColor=txtLabel.ForeColor;


			folderLabel.ForeColor=Color.Empty;
			folderErrorLabel.Visible=false;
			if(categoryBox.Text=="")
			{
				folderLabel.ForeColor=Color.Red;
				folderErrorLabel.Text="no category specified";
				folderErrorLabel.Visible=true;
				allOk=false;
			}
			else
			{
				if(ContainsIllegalPathCharacters(categoryBox.Text))
				{
					folderLabel.ForeColor=Color.Red;
					folderErrorLabel.Text="Illegal characters used ( : \\ \" . * ? | < >)";
					folderErrorLabel.Visible=true;
					allOk=false;
				}
				else
				{
					// Indexing Text[0] cannot fail here because the empty case was handled above.
					// " Rock" and "Rock " are both rejected.
					if(categoryBox.Text.EndsWith(" ") || categoryBox.Text[0]==' ')
					{
						folderLabel.ForeColor=Color.Red;
						folderErrorLabel.Text="Spaces at beginning or end, please check";
						folderErrorLabel.Visible=true;
						allOk=false;
					}
				}
			}
			folderErrorLabel.ForeColor=folderLabel.ForeColor;


			nameLabel.ForeColor=Color.Empty;
			nameErrorLabel.Visible=false;
			if(projectNameBox.Text=="")
			{
				nameLabel.ForeColor=Color.Red;
				nameErrorLabel.Text="no project name specified";
				nameErrorLabel.Visible=true;
				allOk=false;
			}
			else
			{
				if(ContainsIllegalPathCharacters(projectNameBox.Text))
				{
					nameLabel.ForeColor=Color.Red;
					nameErrorLabel.Text="Illegal characters used ( : \\ \" . * ? | < >)";
					nameErrorLabel.Visible=true;
					allOk=false;
				}
				else
				{
					if(projectNameBox.Text.EndsWith(" ") || projectNameBox.Text[0]==' ')
					{
						nameLabel.ForeColor=Color.Red;
						nameErrorLabel.Text="Spaces at beginning or end, please check";
						nameErrorLabel.Visible=true;
						allOk=false;
					}
				}
			}
			nameErrorLabel.ForeColor=nameLabel.ForeColor;
			

			versionLabel.ForeColor=Color.Empty;
			versionErrorLabel.Visible=false;
			// Version rules apply only when adding to an existing project. addToProjectBox is
			// checked only when CheckExistingProject found addProject, so addProject is non-null
			// inside this block.
			if(addToProjectBox.Checked==true)
			{
				if(versionBox.Text=="")
				{
					versionLabel.ForeColor=Color.Red;
					versionErrorLabel.Text="no version specified";
					versionErrorLabel.Visible=true;
					allOk=false;
				}
				else
				{
					foreach(EVRIVOSong item in addProject.songs)
					{
						// The comparison ignores case, so "Live" clashes with an existing "live".
						if(item.versionName.ToLower()==versionBox.Text.ToLower())
						{
							versionLabel.ForeColor=Color.Red;
							versionErrorLabel.Text="version allready exists";
							versionErrorLabel.Visible=true;
							allOk=false;
							break;
						}
					}
				}
				versionErrorLabel.ForeColor=versionLabel.ForeColor;
			}
			// Target names are rebuilt on every check while copy/rename is on, so they follow
			// category, name and version edits.
			if(copyRenameBox.Checked==true)
			{
				SetNewFileNames();
			}
			FinishButton.Enabled=allOk;
			this.ResumeLayout();
		}

		/// <summary>
		/// Scans left to right and returns at the first of nine rejected characters, so "My.Song"
		/// yields true at index 2. An empty string yields false.
		/// </summary>
		private bool ContainsIllegalPathCharacters(string inString)
		{
			for(int a=0;a<inString.Length;a++)
			{
				if(inString[a]==':' ||
					inString[a]=='\\' ||
					inString[a]=='"' ||
					inString[a]=='.' ||
					inString[a]=='*' ||
					inString[a]=='?' ||
					inString[a]=='|' ||
					inString[a]=='<' ||
					inString[a]=='>')
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Clipboard text switches the form to the pasted-text option, and otherwise it falls back
		/// to the file option. The explicit CheckInputs covers a paste that leaves the text
		/// unchanged, where no TextChanged fires.
		/// </summary>
		private void pasteClipboardButton_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.IDataObject data=System.Windows.Forms.Clipboard.GetDataObject();
			if (data.GetDataPresent(System.Windows.Forms.DataFormats.Text))
			{
				copiedTextBox.Text=data.GetData(System.Windows.Forms.DataFormats.Text).ToString();
				this.radioButton1.Checked=false;
				this.radioButton2.Checked=true;
			}
			else
			{
				this.radioButton1.Checked=true;
				this.radioButton2.Checked=false;
			}
			CheckInputs();
		}

		private void EVRIVONewProjectForm_Load(object sender, System.EventArgs e)
		{
			if(toolsForm!=null)
			{
				// Items.Contains compares exactly, so categories and names differing only in case
				// are listed separately.
				foreach(EVRIVOProject item in toolsForm.projectForm.projectList)
				{
					if(categoryBox.Items.Contains(item.category)==false)
					{
						categoryBox.Items.Add(item.category);
					}
					if(projectNameBox.Items.Contains(item.name)==false)
					{
						projectNameBox.Items.Add(item.name);
					}
				}

				if(baseProject!=null)
				{
					// Setting Text fires the TextChanged handlers too; the explicit calls keep the
					// list and project state in the right order.
					projectNameBox.Text=baseProject.name;
					categoryBox.Text=baseProject.category;
					UpdateProjectNameBox();
					CheckExistingProject();
				}
			}
			CheckInputs();
		}

		private void mp3TextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		private void txtTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		private void copiedTextBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		/// <summary>
		/// The name list must be refreshed before CheckExistingProject searches it.
		/// </summary>
		private void categoryBox_TextChanged(object sender, System.EventArgs e)
		{
			UpdateProjectNameBox();
			CheckExistingProject();
			CheckInputs();
		}

		private void categoryBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateProjectNameBox();
			CheckExistingProject();
			CheckInputs();
		}

		private void projectNameBox_TextChanged(object sender, System.EventArgs e)
		{
			CheckExistingProject();
			CheckInputs();
		}

		/// <summary>
		/// Replaces the name list with the subfolders of the category folder, but only when the
		/// typed text matches a listed category; otherwise the list is left as it was.
		/// </summary>
		private void UpdateProjectNameBox()
		{
			foreach(string category in categoryBox.Items)
			{
				// A case-insensitive match that uses the stored spelling in the path. For example,
				// typing "rock" lists the subfolders of StartupPath\Songs\Rock.
				if(category.Length==categoryBox.Text.Length && category.ToLower()==categoryBox.Text.ToLower())
				{
					string folder=System.Windows.Forms.Application.StartupPath+"\\Songs\\"+category;
					string[] projects=System.IO.Directory.GetDirectories(folder);
					// The list is cleared only after the folder has been read.
					projectNameBox.Items.Clear();
					foreach(string project in projects)
					{
						projectNameBox.Items.Add(System.IO.Path.GetFileName(project));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Starts from the new-project state and then adopts the stored spelling. Typing "rock"
		/// while "Rock" is listed rewrites the box to "Rock". That rewrite fires TextChanged, which
		/// calls this method again; the second pass finds an exact match and writes nothing, so the
		/// recursion ends.
		/// </summary>
		private void CheckExistingProject()
		{
			addProject=null;
			addToProjectBox.Checked=false;
			versionBox.Enabled=false;
			versionLabel.Enabled=false;
			bool categoryFound=false;

			foreach(string category in categoryBox.Items)
			{
				if(category!="" && category.ToLower()==categoryBox.Text.ToLower())
				{
					if(category!=categoryBox.Text)
					{
						categoryBox.Text=category;
					}
					categoryFound=true;
					break;
				}
			}

			bool projectFound=false;
			foreach(string project in projectNameBox.Items)
			{
				if(project!="" && project.ToLower()==projectNameBox.Text.ToLower())
				{
					if(project!=projectNameBox.Text)
					{
						projectNameBox.Text=project;
					}
					projectFound=true;
					break;
				}
			}

			if(categoryFound==true && projectFound==true)
			{
				// Exact comparisons work here because both boxes were just rewritten to their
				// stored spellings.
				foreach(EVRIVOProject item in toolsForm.projectForm.projectList)
				{
					if(item.name==projectNameBox.Text && item.category==categoryBox.Text)
					{
						addProject=item;
						break;
					}
				}
				// A folder that holds no loaded project is no project to add to.
				versionBox.Enabled=addProject!=null;
				versionLabel.Enabled=addProject!=null;
				addToProjectBox.Checked=addProject!=null;
			}
		}

		/// <summary>
		/// With category Rock, project Song and version live this gives "Rock_Song(live).mp3" and
		/// "Rock_Song(live).txt". For a new project it gives "Rock_Song.mp3" and "Rock_Song.txt".
		/// </summary>
		private void SetNewFileNames()
		{
			if(addToProjectBox.Checked==true)
			{
				newMp3TextBox.Text=categoryBox.Text+"_"+projectNameBox.Text+"("+versionBox.Text+").mp3";
				newTxtTextBox.Text=categoryBox.Text+"_"+projectNameBox.Text+"("+versionBox.Text+").txt";
			}
			else
			{
				newMp3TextBox.Text=categoryBox.Text+"_"+projectNameBox.Text+".mp3";
				newTxtTextBox.Text=categoryBox.Text+"_"+projectNameBox.Text+".txt";
			}
		}

		/// <summary>
		/// Takes the player's current file, prefers the editor's file name for lyrics and falls
		/// back to the editor's unsaved text. When both are empty the lyrics fields are left alone.
		/// </summary>
		private void copyCurrent_Click(object sender, System.EventArgs e)
		{
			mp3TextBox.Text=this.toolsForm.mp3Player.currentFileName;
			if(this.toolsForm.textEditor.textFile.fileName!="")
			{
				txtTextBox.Text=this.toolsForm.textEditor.textFile.fileName;
				radioButton1.Checked=true;
			}
			else
			{
				if(this.toolsForm.textEditor.textFile.text!="")
				{
					copiedTextBox.Text=this.toolsForm.textEditor.textFile.text;
					radioButton2.Checked=true;
				}
			}
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			string message="The following items will be created\r\n";
			string songsPath=Application.StartupPath+"\\Songs";
			// The target names are relative to the project folder, so typed or generated names
			// decide where files land.
			string projectPath=songsPath+"\\"+categoryBox.Text+"\\"+projectNameBox.Text;

			string mp3Out=projectPath+"\\"+newMp3TextBox.Text;
			string txtOut=projectPath+"\\"+newTxtTextBox.Text;
			message+="Mp3: "+mp3Out+"\r\n";
			message+="Lyrics: "+txtOut+"\r\n";
			DialogResult result=MessageBox.Show(message,"Finish & add project",
				MessageBoxButtons.OKCancel);
			// Cancel returns before anything is created on disk.
			if(result==DialogResult.Cancel)
			{
				return;
			}

			//en nu eerst alles gewoon kopieren.
			if(System.IO.Directory.Exists(projectPath)==false)
			{
				// CreateDirectory also creates the category folder when it does not exist yet.
				System.IO.Directory.CreateDirectory(projectPath);
			}

			bool copyOk=true;

			// Because of short-circuit evaluation, a failed mp3 copy means the lyrics are not
			// copied or written afterwards.
			copyOk=copyOk && CopyFile(mp3TextBox.Text,mp3Out);
			if(radioButton1.Checked==true)
			{
				copyOk=copyOk && CopyFile(txtTextBox.Text,txtOut);
			}
			else
			{
				try
				{
					// Overwrites any existing file and writes in the system default encoding.
					System.IO.StreamWriter writer=new System.IO.StreamWriter(txtOut,false,System.Text.Encoding.Default);
					writer.Write(copiedTextBox.Text);
					writer.Close();
				}
				catch(Exception e1)
				{
					string message1="Error writing to\r\n"+txtOut+"\r\nreturned error:\r\n"+e1.Message;
					MessageBox.Show(message1,"Error writing text file",MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					copyOk=false;
				}
			}

			// A failed copy has been reported, and no project is written for files that are missing.
			if(copyOk==false)
			{
				return;
			}

			EVRIVOSong newSong=new EVRIVOSong();
			// Only an added version gets a version name; a new project's first song keeps the
			// EVRIVOSong default.
			if(addProject!=null)
			{
				newSong.versionName=this.versionBox.Text;
			}
			// Stored names are relative: removing projectPath plus one backslash turns
			// ...\Rock\Song\Rock_Song.mp3 into Rock_Song.mp3.
			newSong.mp3FileName=mp3Out.Remove(0,projectPath.Length+1);
			newSong.txtFileName=txtOut.Remove(0,projectPath.Length+1);

			if(addProject==null)
			{
				EVRIVOProject newProject=new EVRIVOProject();
				newProject.name=projectNameBox.Text;
				newProject.category=categoryBox.Text;
				newProject.projectFolder=projectPath;
				newProject.AddSong(newSong);
				// The xml is named "category - name.xml" inside the project folder, for example
				// "Rock - Song.xml".
				newProject.GenerateXml(projectPath+"\\"+newProject.category+" - "+newProject.name+".xml");
			}
			else
			{
				addProject.AddSong(newSong);
				addProject.GenerateXml(projectPath+"\\"+addProject.category+" - "+addProject.name+".xml");
			}

			// The projects are reloaded before selection so that the tree already holds the new
			// node.
			this.toolsForm.projectForm.ReloadProjects();
			toolsForm.projectForm.SelectProjectTreeNode(categoryBox.Text,projectNameBox.Text);
			Close();
		}

		/// <summary>
		/// Overwrites an existing target. Any exception is shown to the user and turned into false,
		/// so callers only test the result.
		/// </summary>
		private bool CopyFile(string inFile,string outFile)
		{
			try
			{
				System.IO.File.Copy(inFile,outFile,true);
			}
			catch(Exception e)
			{
				string message="Error copying\r\n"+inFile+" to\r\n"+outFile+"\r\nreturned error:\r\n"+e.Message;
				MessageBox.Show(message,"Error",MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Compares the file's folder with the project folder as exact strings, so a difference in
		/// case or a trailing backslash gives false. An empty name gives false.
		/// </summary>
		private bool FileAllreadyInProjectFolder(string fileName)
		{
			if(fileName=="")
				return false;
			string songsPath=Application.StartupPath+"\\Songs";
			string projectPath=songsPath+"\\"+categoryBox.Text+"\\"+projectNameBox.Text;
			if(System.IO.Path.GetDirectoryName(fileName)==projectPath)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The target name boxes are editable only while auto-naming is off; turning it back on
		/// overwrites names typed by hand.
		/// </summary>
		private void copyRenameBox_CheckedChanged(object sender, System.EventArgs e)
		{
			newMp3TextBox.Enabled=!copyRenameBox.Checked;
			newTxtTextBox.Enabled=!copyRenameBox.Checked;
			if(copyRenameBox.Checked==true)
			{
				this.SetNewFileNames();
			}
		}

		private void versionBox_TextChanged(object sender, System.EventArgs e)
		{
			// Names typed by hand are kept while copy/rename is off.
			if(copyRenameBox.Checked==true)
			{
				SetNewFileNames();
			}
			CheckInputs();
		}

		private void projectNameBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckInputs();
		}

		private void ExternalButton_Click(object sender, System.EventArgs e)
		{
			// Opens the external lyrics form modally with the same owner form.
			EVRIVOExternalLyricsForm externalForm=new EVRIVOExternalLyricsForm(toolsForm);
			externalForm.ShowDialog();
		}

		private void categoryTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Clears the selection so the combo box holds only typed text.
			categoryBox.SelectedIndex=-1;
		}

		private void projectNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Clears the selection so the combo box holds only typed text.
			projectNameBox.SelectedIndex=-1;
		}
	}
}
