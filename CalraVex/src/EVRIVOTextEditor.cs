/*
 * Edits lyric text in the left box and keeps an EVRIVOTextFile in step with it: each edit copies
 * the text into textFile, parses its time codes again and refreshes the lyrics displayer.
 * Conversions to separated romaji, hiragana or plain romaji write to the right preview box, and
 * Copy moves that preview back into the editor. When the form is activated, lines changed in the
 * file's time code grid are written back into the text. Text is saved to the file's own name,
 * through a dialog, or as quick saves under the current project's folder. SetLyricsDisplayer must
 * be called before OpenTextFile or NewTextFile, and toolsForm must be set before a project is
 * passed in.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using KanaConversion;

namespace CalraVex
{
	public class EVRIVOTextEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// The model behind textBox1, replaced by OpenTextFile and NewTextFile; its text, lines and
		/// timeCodeGrid are read and written by the handlers below.
		/// </summary>
		public EVRIVOTextFile	textFile;
		/// <summary>
		/// Stays null when the table file fails to load, and the two kana conversion buttons then
		/// do nothing.
		/// </summary>
		public KanaTable	kanaTable;
		public EVRIVOLyricsDisplayer lyricsDisplayer;
		public CalraVexForm toolsForm;
		
		/// <summary>
		/// Set only by OpenTextFile; opening through the Open dialog passes null, which leaves the
		/// quick save buttons disabled.
		/// </summary>
		private EVRIVOProject currentProject;
		/// <summary>
		/// Drives the trailing "*" that SetTitle adds to the window caption.
		/// </summary>
		public bool hasChanged;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Button FormatButton;
		private System.Windows.Forms.Button RemoveUnderscoreButton;
		private System.Windows.Forms.CheckBox FirstLowerCheck;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox DoubleSpaceReturnCheck;
		private System.Windows.Forms.CheckBox DoubleReturnSingleCheck;
		private System.Windows.Forms.CheckBox RemoveIndentCheck;
		private System.Windows.Forms.CheckBox HepburnCheck;
		private System.Windows.Forms.CheckBox KanaReadingCheck;
		private System.Windows.Forms.Button QSaveKanaButton;
		private System.Windows.Forms.Button QSaveRomajiButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button UCaseButton;
		private System.Windows.Forms.Button LCaseButton;
		private System.Windows.Forms.Button PasteClipboardButton;
		private System.Windows.Forms.Button ConvertRomajiSepButton;
		private System.Windows.Forms.Button ConvHiraganaButton;
		private System.Windows.Forms.Button ConvTCRomajiButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Button CopyTextButton;
		private System.Windows.Forms.Button QSaveOriginalButton;
		private System.Windows.Forms.Button QSaveTimecodedButton;
		public Mp3PlayerForm mp3Player;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button removeTimecodeButton;
		private System.Windows.Forms.Button ReplaceButton;
		private System.Windows.Forms.Button replaceTimecodesButton;
		
		/// <summary>
		/// textFile must exist before SetTitle runs, because SetTitle reads textFile.fileName.
		/// </summary>
		public EVRIVOTextEditor()
		{
			InitializeComponent();
			kanaTable	= new KanaTable();
			if(kanaTable.LoadTable(Application.StartupPath + "\\EVRIVOKanaTable.txt") == false)
			{
				kanaTable = null;
			}
			
			textFile	= new EVRIVOTextFile();
			SetTitle();
			CheckCurrentProject();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		
		/// <summary>
		/// Assigning textBox1.Text fires textBox1_TextChanged, which sets hasChanged to true, so
		/// hasChanged is reset afterwards. Always returns true.
		/// </summary>
		public bool OpenTextFile(string path, EVRIVOProject project)
		{
			textFile = new EVRIVOTextFile();
			textFile.OpenTextFile(path);
			textBox1.Text = textFile.text;
			lyricsDisplayer.SetTextFile(textFile);
			currentProject = project;
			CheckCurrentProject();
			hasChanged = false;
			SetTitle();
			return true;
		}

		public void SetMp3Player(Mp3PlayerForm inMp3Player)
		{
			mp3Player = inMp3Player;
		}
		
		public void SetLyricsDisplayer(EVRIVOLyricsDisplayer inLyricsDisplayer)
		{
			lyricsDisplayer = inLyricsDisplayer;
		}
		/// <summary>
		/// Only swaps the reference; textBox1 and the lyrics displayer are left as they are.
		/// </summary>
		public bool SetTextFile(EVRIVOTextFile inTextFile)
		{
			textFile				= inTextFile;
			return true;
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVRIVOTextEditor));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.FormatButton = new System.Windows.Forms.Button();
			this.RemoveUnderscoreButton = new System.Windows.Forms.Button();
			this.FirstLowerCheck = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.HepburnCheck = new System.Windows.Forms.CheckBox();
			this.RemoveIndentCheck = new System.Windows.Forms.CheckBox();
			this.KanaReadingCheck = new System.Windows.Forms.CheckBox();
			this.QSaveKanaButton = new System.Windows.Forms.Button();
			this.QSaveRomajiButton = new System.Windows.Forms.Button();
			this.QSaveOriginalButton = new System.Windows.Forms.Button();
			this.QSaveTimecodedButton = new System.Windows.Forms.Button();
			this.UCaseButton = new System.Windows.Forms.Button();
			this.LCaseButton = new System.Windows.Forms.Button();
			this.PasteClipboardButton = new System.Windows.Forms.Button();
			this.ConvertRomajiSepButton = new System.Windows.Forms.Button();
			this.ConvHiraganaButton = new System.Windows.Forms.Button();
			this.ConvTCRomajiButton = new System.Windows.Forms.Button();
			this.CopyTextButton = new System.Windows.Forms.Button();
			this.removeTimecodeButton = new System.Windows.Forms.Button();
			this.ReplaceButton = new System.Windows.Forms.Button();
			this.DoubleSpaceReturnCheck = new System.Windows.Forms.CheckBox();
			this.DoubleReturnSingleCheck = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.replaceTimecodesButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(8, 8);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.Size = new System.Drawing.Size(352, 312);
			this.textBox1.TabIndex = 0;
			this.textBox1.WordWrap = false;
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			// 
			// textBox2
			// 
			this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox2.Location = new System.Drawing.Point(368, 8);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox2.Size = new System.Drawing.Size(288, 312);
			this.textBox2.TabIndex = 1;
			this.textBox2.WordWrap = false;
			this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
			// 
			// FormatButton
			// 
			this.FormatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.FormatButton.Location = new System.Drawing.Point(8, 360);
			this.FormatButton.Name = "FormatButton";
			this.FormatButton.Size = new System.Drawing.Size(64, 23);
			this.FormatButton.TabIndex = 2;
			this.FormatButton.Text = "Format";
			this.toolTip1.SetToolTip(this.FormatButton, "Format the text using formatting options");
			this.FormatButton.Click += new System.EventHandler(this.FormatButton_Click);
			// 
			// RemoveUnderscoreButton
			// 
			this.RemoveUnderscoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.RemoveUnderscoreButton.Image = ((System.Drawing.Image)(resources.GetObject("RemoveUnderscoreButton.Image")));
			this.RemoveUnderscoreButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.RemoveUnderscoreButton.Location = new System.Drawing.Point(216, 328);
			this.RemoveUnderscoreButton.Name = "RemoveUnderscoreButton";
			this.RemoveUnderscoreButton.Size = new System.Drawing.Size(64, 23);
			this.RemoveUnderscoreButton.TabIndex = 3;
			this.RemoveUnderscoreButton.Text = "_";
			this.RemoveUnderscoreButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.RemoveUnderscoreButton, "Delete underscore characters");
			this.RemoveUnderscoreButton.Click += new System.EventHandler(this.RemoveUnderscoreButton_Click);
			// 
			// FirstLowerCheck
			// 
			this.FirstLowerCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.FirstLowerCheck.Checked = true;
			this.FirstLowerCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.FirstLowerCheck.Location = new System.Drawing.Point(16, 416);
			this.FirstLowerCheck.Name = "FirstLowerCheck";
			this.FirstLowerCheck.Size = new System.Drawing.Size(176, 24);
			this.FirstLowerCheck.TabIndex = 4;
			this.FirstLowerCheck.Text = "First character lowercase";
			this.toolTip1.SetToolTip(this.FirstLowerCheck, "Makes the first characters in words lowercase if the entire word is not uppercase" +
				"");
			// 
			// HepburnCheck
			// 
			this.HepburnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.HepburnCheck.Checked = true;
			this.HepburnCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.HepburnCheck.Location = new System.Drawing.Point(192, 416);
			this.HepburnCheck.Name = "HepburnCheck";
			this.HepburnCheck.Size = new System.Drawing.Size(152, 24);
			this.HepburnCheck.TabIndex = 5;
			this.HepburnCheck.Text = "Hepburn conversion";
			this.toolTip1.SetToolTip(this.HepburnCheck, "Converts japanese romaji to \'Hepburn\' standard");
			// 
			// RemoveIndentCheck
			// 
			this.RemoveIndentCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.RemoveIndentCheck.Checked = true;
			this.RemoveIndentCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.RemoveIndentCheck.Location = new System.Drawing.Point(192, 440);
			this.RemoveIndentCheck.Name = "RemoveIndentCheck";
			this.RemoveIndentCheck.Size = new System.Drawing.Size(152, 24);
			this.RemoveIndentCheck.TabIndex = 8;
			this.RemoveIndentCheck.Text = "Remove indented lines";
			this.toolTip1.SetToolTip(this.RemoveIndentCheck, "Removes lines which are indented");
			// 
			// KanaReadingCheck
			// 
			this.KanaReadingCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.KanaReadingCheck.Checked = true;
			this.KanaReadingCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KanaReadingCheck.Location = new System.Drawing.Point(192, 464);
			this.KanaReadingCheck.Name = "KanaReadingCheck";
			this.KanaReadingCheck.Size = new System.Drawing.Size(152, 24);
			this.KanaReadingCheck.TabIndex = 9;
			this.KanaReadingCheck.Text = "Kana reading";
			this.toolTip1.SetToolTip(this.KanaReadingCheck, "Changes \'wa\', \'o\' and \'e\' to read as \'ha\' \'wo\' and \'he\' for correct Kana conve" +
				"rsion");
			// 
			// QSaveKanaButton
			// 
			this.QSaveKanaButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.QSaveKanaButton.Location = new System.Drawing.Point(584, 376);
			this.QSaveKanaButton.Name = "QSaveKanaButton";
			this.QSaveKanaButton.Size = new System.Drawing.Size(75, 23);
			this.QSaveKanaButton.TabIndex = 10;
			this.QSaveKanaButton.Text = "Kana";
			this.toolTip1.SetToolTip(this.QSaveKanaButton, "Quicksave (adding _Kana) to \\calravex_work folder");
			this.QSaveKanaButton.Click += new System.EventHandler(this.QSaveKanaButton_Click);
			// 
			// QSaveRomajiButton
			// 
			this.QSaveRomajiButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.QSaveRomajiButton.Location = new System.Drawing.Point(568, 472);
			this.QSaveRomajiButton.Name = "QSaveRomajiButton";
			this.QSaveRomajiButton.Size = new System.Drawing.Size(88, 23);
			this.QSaveRomajiButton.TabIndex = 11;
			this.QSaveRomajiButton.Text = "Save AVI Sync";
			this.toolTip1.SetToolTip(this.QSaveRomajiButton, "Placeholder to save as .snc (video sync file)");
			this.QSaveRomajiButton.Click += new System.EventHandler(this.QSaveRomajiButton_Click);
			// 
			// QSaveOriginalButton
			// 
			this.QSaveOriginalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.QSaveOriginalButton.Location = new System.Drawing.Point(584, 344);
			this.QSaveOriginalButton.Name = "QSaveOriginalButton";
			this.QSaveOriginalButton.Size = new System.Drawing.Size(75, 23);
			this.QSaveOriginalButton.TabIndex = 12;
			this.QSaveOriginalButton.Text = "Original";
			this.toolTip1.SetToolTip(this.QSaveOriginalButton, "Quicksave (adding _Original) to \\calravex_work folder");
			this.QSaveOriginalButton.Click += new System.EventHandler(this.QSaveOriginalButton_Click);
			// 
			// QSaveTimecodedButton
			// 
			this.QSaveTimecodedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.QSaveTimecodedButton.Location = new System.Drawing.Point(584, 408);
			this.QSaveTimecodedButton.Name = "QSaveTimecodedButton";
			this.QSaveTimecodedButton.Size = new System.Drawing.Size(75, 23);
			this.QSaveTimecodedButton.TabIndex = 13;
			this.QSaveTimecodedButton.Text = "Timecoded";
			this.toolTip1.SetToolTip(this.QSaveTimecodedButton, "Quicksave  (adding _TimeCoded)  to \\calravex_work folder");
			this.QSaveTimecodedButton.Click += new System.EventHandler(this.QSaveTimecodedButton_Click);
			// 
			// UCaseButton
			// 
			this.UCaseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.UCaseButton.Image = ((System.Drawing.Image)(resources.GetObject("UCaseButton.Image")));
			this.UCaseButton.Location = new System.Drawing.Point(152, 328);
			this.UCaseButton.Name = "UCaseButton";
			this.UCaseButton.Size = new System.Drawing.Size(56, 23);
			this.UCaseButton.TabIndex = 15;
			this.toolTip1.SetToolTip(this.UCaseButton, "Make uppercase");
			this.UCaseButton.Click += new System.EventHandler(this.UCaseButton_Click);
			// 
			// LCaseButton
			// 
			this.LCaseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.LCaseButton.Image = ((System.Drawing.Image)(resources.GetObject("LCaseButton.Image")));
			this.LCaseButton.Location = new System.Drawing.Point(80, 328);
			this.LCaseButton.Name = "LCaseButton";
			this.LCaseButton.Size = new System.Drawing.Size(64, 23);
			this.LCaseButton.TabIndex = 16;
			this.toolTip1.SetToolTip(this.LCaseButton, "Make lowercase");
			this.LCaseButton.Click += new System.EventHandler(this.LCaseButton_Click);
			// 
			// PasteClipboardButton
			// 
			this.PasteClipboardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.PasteClipboardButton.Image = ((System.Drawing.Image)(resources.GetObject("PasteClipboardButton.Image")));
			this.PasteClipboardButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.PasteClipboardButton.Location = new System.Drawing.Point(8, 328);
			this.PasteClipboardButton.Name = "PasteClipboardButton";
			this.PasteClipboardButton.Size = new System.Drawing.Size(64, 23);
			this.PasteClipboardButton.TabIndex = 17;
			this.PasteClipboardButton.Text = "Paste";
			this.PasteClipboardButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.PasteClipboardButton, "Paste text from clipboard");
			this.PasteClipboardButton.Click += new System.EventHandler(this.PasteClipboardButton_Click);
			// 
			// ConvertRomajiSepButton
			// 
			this.ConvertRomajiSepButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ConvertRomajiSepButton.Location = new System.Drawing.Point(368, 368);
			this.ConvertRomajiSepButton.Name = "ConvertRomajiSepButton";
			this.ConvertRomajiSepButton.Size = new System.Drawing.Size(72, 23);
			this.ConvertRomajiSepButton.TabIndex = 18;
			this.ConvertRomajiSepButton.Text = "ro_ma_ji";
			this.toolTip1.SetToolTip(this.ConvertRomajiSepButton, "Convert lyrics to underscore-seperated romaji syllables.");
			this.ConvertRomajiSepButton.Click += new System.EventHandler(this.ConvertRomajiSepButton_Click);
			// 
			// ConvHiraganaButton
			// 
			this.ConvHiraganaButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ConvHiraganaButton.Location = new System.Drawing.Point(368, 400);
			this.ConvHiraganaButton.Name = "ConvHiraganaButton";
			this.ConvHiraganaButton.Size = new System.Drawing.Size(72, 23);
			this.ConvHiraganaButton.TabIndex = 19;
			this.ConvHiraganaButton.Text = "あ";
			this.toolTip1.SetToolTip(this.ConvHiraganaButton, "Convert romaji syllables to hiragana");
			this.ConvHiraganaButton.Click += new System.EventHandler(this.ConvHiraganaButton_Click);
			// 
			// ConvTCRomajiButton
			// 
			this.ConvTCRomajiButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ConvTCRomajiButton.Location = new System.Drawing.Point(368, 432);
			this.ConvTCRomajiButton.Name = "ConvTCRomajiButton";
			this.ConvTCRomajiButton.Size = new System.Drawing.Size(72, 23);
			this.ConvTCRomajiButton.TabIndex = 20;
			this.ConvTCRomajiButton.Text = "ro[ ]ma[ ]ji";
			this.toolTip1.SetToolTip(this.ConvTCRomajiButton, "Reconvert timecoded romaji to normal romaji and remove underscores");
			this.ConvTCRomajiButton.Click += new System.EventHandler(this.ConvTCRomajiButton_Click);
			// 
			// CopyTextButton
			// 
			this.CopyTextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CopyTextButton.Location = new System.Drawing.Point(368, 336);
			this.CopyTextButton.Name = "CopyTextButton";
			this.CopyTextButton.Size = new System.Drawing.Size(56, 23);
			this.CopyTextButton.TabIndex = 21;
			this.CopyTextButton.Text = "<- Copy";
			this.toolTip1.SetToolTip(this.CopyTextButton, "Copy text from right preview pane to left textbox");
			this.CopyTextButton.Click += new System.EventHandler(this.CopyTextButton_Click);
			// 
			// removeTimecodeButton
			// 
			this.removeTimecodeButton.Image = ((System.Drawing.Image)(resources.GetObject("removeTimecodeButton.Image")));
			this.removeTimecodeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.removeTimecodeButton.Location = new System.Drawing.Point(216, 360);
			this.removeTimecodeButton.Name = "removeTimecodeButton";
			this.removeTimecodeButton.Size = new System.Drawing.Size(64, 23);
			this.removeTimecodeButton.TabIndex = 23;
			this.removeTimecodeButton.Text = "[00..]";
			this.removeTimecodeButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.removeTimecodeButton, "Remove timecodes");
			this.removeTimecodeButton.Click += new System.EventHandler(this.removeTimecodeButton_Click);
			// 
			// ReplaceButton
			// 
			this.ReplaceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ReplaceButton.Location = new System.Drawing.Point(152, 360);
			this.ReplaceButton.Name = "ReplaceButton";
			this.ReplaceButton.Size = new System.Drawing.Size(56, 23);
			this.ReplaceButton.TabIndex = 24;
			this.ReplaceButton.Text = "Replace";
			this.toolTip1.SetToolTip(this.ReplaceButton, "Make lowercase");
			this.ReplaceButton.Click += new System.EventHandler(this.ReplaceButton_Click);
			// 
			// DoubleSpaceReturnCheck
			// 
			this.DoubleSpaceReturnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DoubleSpaceReturnCheck.Location = new System.Drawing.Point(16, 440);
			this.DoubleSpaceReturnCheck.Name = "DoubleSpaceReturnCheck";
			this.DoubleSpaceReturnCheck.Size = new System.Drawing.Size(176, 24);
			this.DoubleSpaceReturnCheck.TabIndex = 6;
			this.DoubleSpaceReturnCheck.Text = "Double spaces to hard return";
			// 
			// DoubleReturnSingleCheck
			// 
			this.DoubleReturnSingleCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DoubleReturnSingleCheck.Checked = true;
			this.DoubleReturnSingleCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.DoubleReturnSingleCheck.Location = new System.Drawing.Point(16, 464);
			this.DoubleReturnSingleCheck.Name = "DoubleReturnSingleCheck";
			this.DoubleReturnSingleCheck.Size = new System.Drawing.Size(176, 24);
			this.DoubleReturnSingleCheck.TabIndex = 7;
			this.DoubleReturnSingleCheck.Text = "Double returns to single";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(584, 328);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 14;
			this.label1.Text = "Backup save";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "txt";
			this.openFileDialog.Filter = "Textfiles|*.txt|All files|*.*";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "txt";
			this.saveFileDialog.Filter = "Textfiles|*.txt|All files|*.*";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(8, 392);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(344, 104);
			this.label2.TabIndex = 22;
			this.label2.Text = "Formatting options:";
			// 
			// replaceTimecodesButton
			// 
			this.replaceTimecodesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.replaceTimecodesButton.Location = new System.Drawing.Point(286, 360);
			this.replaceTimecodesButton.Name = "replaceTimecodesButton";
			this.replaceTimecodesButton.Size = new System.Drawing.Size(64, 23);
			this.replaceTimecodesButton.TabIndex = 25;
			this.replaceTimecodesButton.Text = "[00..] -> _";
			this.replaceTimecodesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.replaceTimecodesButton, "Remove timecodes");
			this.replaceTimecodesButton.Click += new System.EventHandler(this.replaceTimecodesButton_Click);
			// 
			// EVRIVOTextEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(664, 502);
			this.ControlBox = false;
			this.Controls.Add(this.replaceTimecodesButton);
			this.Controls.Add(this.ReplaceButton);
			this.Controls.Add(this.removeTimecodeButton);
			this.Controls.Add(this.CopyTextButton);
			this.Controls.Add(this.ConvTCRomajiButton);
			this.Controls.Add(this.ConvHiraganaButton);
			this.Controls.Add(this.ConvertRomajiSepButton);
			this.Controls.Add(this.PasteClipboardButton);
			this.Controls.Add(this.LCaseButton);
			this.Controls.Add(this.UCaseButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.QSaveTimecodedButton);
			this.Controls.Add(this.QSaveOriginalButton);
			this.Controls.Add(this.QSaveRomajiButton);
			this.Controls.Add(this.QSaveKanaButton);
			this.Controls.Add(this.KanaReadingCheck);
			this.Controls.Add(this.RemoveIndentCheck);
			this.Controls.Add(this.DoubleReturnSingleCheck);
			this.Controls.Add(this.DoubleSpaceReturnCheck);
			this.Controls.Add(this.HepburnCheck);
			this.Controls.Add(this.FirstLowerCheck);
			this.Controls.Add(this.RemoveUnderscoreButton);
			this.Controls.Add(this.FormatButton);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "EVRIVOTextEditor";
			this.Text = "Text Editor";
			this.Activated += new System.EventHandler(this.EVRIVOTextEditor_Activated);
			this.Load += new System.EventHandler(this.EVRIVOTextEditor_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs on every edit, so the time codes are parsed again after each keystroke and after
		/// every programmatic assignment to textBox1.Text.
		/// </summary>
		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			if(textFile != null)
			{
				textFile.text		= textBox1.Text;
				textFile.InitializeTimeCodes();
				UpdateLyricsDisplayer();
				hasChanged			= true;
				SetTitle();			
			}
		}
		public void UpdateLyricsDisplayer()
		{
			if(lyricsDisplayer != null && lyricsDisplayer.IsDisposed == false && textFile != null)
			{
				lyricsDisplayer.Refresh();
			}
		}
		private void EVRIVOTextEditor_Load(object sender, System.EventArgs e)
		{
			
		}

		private void EVRIVOTextEditor_Activated(object sender, System.EventArgs e)
		{
			UpdateTextFileFromTimeCodeGrid();
		}

		/// <summary>
		/// Stops at the first changed line it finds, because one call to UpdateFromTimeCodeGrid
		/// rebuilds the whole text and clears all flags.
		/// </summary>
		public void UpdateTextFileFromTimeCodeGrid()
		{
			int i;
			if(textFile != null && textFile.lines != null)
			{
				for(i = 0; i < textFile.lines.Length; i++)
				{
					// Reads timeCodeGrid by the same index as lines, so the grid needs at least
					// lines.Length entries.
					if(textFile.timeCodeGrid[i].hasChanged == true)
					{
						UpdateFromTimeCodeGrid();
						return;
					}					
				}				
			}
		}

		public TextBox GetTextBox()
		{
			return textBox1;
		}
		private void UpdateFromTimeCodeGrid()
		{
			int i;			
			
			// Rebuilds the text from the grid, with CRLF between the lines as they were split, so
			// no empty line is added at the end. Each line's changed flag is cleared so the next
			// activation does not rebuild again. Assigning textBox1.Text then parses the time codes
			// again.
			textFile.text = "";
			for(i = 0; i < textFile.lines.Length; i++)
			{
				textFile.text = textFile.text + textFile.timeCodeGrid[i].GetTimeCodedLine() + (i < textFile.lines.Length-1 ? "\r\n" : "");
				textFile.timeCodeGrid[i].SetChanged(false);
			}
			textBox1.Text	= textFile.text;
			hasChanged		= true;
			SetTitle();
		}

		private void textBox2_TextChanged(object sender, System.EventArgs e)
		{
		
		}
		public void UpdateProjectSettings()
		{
			
		}

		private void FormatButton_Click(object sender, System.EventArgs e)
		{
			FormatTextBox(textBox1);
		}

		/// <summary>
		/// Each enabled option rewrites tb.Text in this fixed order; for textBox1 every assignment
		/// also fires TextChanged and updates textFile.
		/// </summary>
		private void FormatTextBox(TextBox tb)
		{
			tb.Text				= StringUtils.TrimLineEnds(tb.Text);
			if(RemoveIndentCheck.Checked == true)
			{
				tb.Text			= StringUtils.RemoveIndentedLines(tb.Text);
			}
			if(FirstLowerCheck.Checked == true)
			{
				tb.Text			= StringUtils.MakeWordsLowercase(tb.Text);
			}	
			if(DoubleSpaceReturnCheck.Checked == true)
			{
				// Runs before the return collapsing below, so line breaks made here can be
				// collapsed in the same pass. Example: "a  b" becomes "a" and "b" on two lines.
				tb.Text			= tb.Text.Replace("  "	, "\r\n");
			}	
			if(DoubleReturnSingleCheck.Checked == true)
			{
				// A single left-to-right pass: three CRLFs become two, but five become four,
				// because the last two no longer match.
				tb.Text			= tb.Text.Replace("\r\n\r\n\r\n"	, "\r\n\r\n");
			}	
			if(HepburnCheck.Checked == true)
			{
				tb.Text			= StringUtils.KunreiToHepburn(tb.Text);
			}	
			if(KanaReadingCheck.Checked == true)
			{
				// Passes true here, whereas the timecoded romaji button passes false.
				tb.Text			= StringUtils.RomanizeString(tb.Text, true);
			}		
		}

		/// <summary>
		/// Ctrl+R, D, U, L, A and S are marked handled so the text box does not process them as
		/// well; Ctrl+T is not marked and goes on to the text box.
		/// </summary>
		private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Control == true)
			{
				switch(e.KeyCode)
				{
					case Keys.T:
						break;
					case Keys.R:
						ReplaceSelection(textBox1);			
						e.Handled = true;
						break;
					case Keys.D:
						DeleteSelection(textBox1);			
						e.Handled = true;
						break;
					case Keys.U:
						UpperCaseSelection(textBox1);			
						e.Handled = true;
						break;
					case Keys.L:
						LowerCaseSelection(textBox1);			
						e.Handled = true;
						break;
					case Keys.A:
						textBox1.SelectionStart 	= 0;
						textBox1.SelectionLength 	= textBox1.Text.Length;			
						e.Handled = true;
						break;
					case Keys.S:
						Save();
						e.Handled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Clamps the caret to the last character. Example: with 10 characters, a position of 15
		/// becomes 9, and empty text gives 0.
		/// </summary>
		private void SetCursorPos(int inPos)
		{
			textBox1.SelectionLength = 0;
			if(inPos > textBox1.TextLength - 1)
			{
				textBox1.SelectionStart = Math.Max(textBox1.TextLength - 1, 0);
			}
			else
			{
				textBox1.SelectionStart = inPos;
			}
			textBox1.ScrollToCaret();
		}
		private void ReplaceSelection(TextBox tb)
		{
			// Saved before the dialog because the replace may change the text and the selection.
			int curPos = tb.SelectionStart;
			if(tb.SelectedText.Length == 0)
			{
				return;
			}
			ReplaceForm rf = new ReplaceForm();
			rf.SetStrings(tb.SelectedText, tb);
			rf.ShowDialog();
			SetCursorPos(curPos);
		}
		private void DeleteSelection(TextBox tb)
		{
			int curPos = tb.SelectionStart;
			if(tb.SelectedText.Length == 0)
			{
				return;
			}
			// Removes every occurrence of the selected string in the whole text, not only the
			// selection. Example: selecting "la" in "la la" leaves " ".
			tb.Text = tb.Text.Replace(tb.SelectedText, "");
			SetCursorPos(curPos);
		}
		private void UpperCaseSelection(TextBox tb)
		{
			int curPos = tb.SelectionStart;
			if(tb.SelectedText.Length == 0)
			{
				return;
			}
			DialogResult result = MessageBox.Show("Convert all instances of '" + tb.SelectedText + "'to uppercase?", "Make uppercase", MessageBoxButtons.YesNoCancel );
			if(result == DialogResult.Yes)
			{
				// Yes converts every occurrence in the whole text, No just the selection.
				string curString = tb.SelectedText;
				tb.Text = tb.Text.Replace(curString, curString.ToUpper());
			}
			else if(result == DialogResult.No)
			{
				tb.SelectedText = tb.SelectedText.ToUpper();
			}
			SetCursorPos(curPos);
		}
		private void LowerCaseSelection(TextBox tb)
		{
			int curPos = tb.SelectionStart;
			if(tb.SelectedText.Length == 0)
			{
				return;
			}
			DialogResult result = MessageBox.Show("Convert all instances of '" + tb.SelectedText + "'to lowercase?", "Make lowercase", MessageBoxButtons.YesNoCancel );
			if(result == DialogResult.Yes)
			{
				// Yes converts every occurrence in the whole text, No just the selection.
				string curString = tb.SelectedText;
				tb.Text = tb.Text.Replace(curString, curString.ToLower());
			}
			else if(result == DialogResult.No)
			{
				tb.SelectedText = tb.SelectedText.ToLower();
			}
			SetCursorPos(curPos);
		}
		private void ConvertRomajiSepButton_Click(object sender, System.EventArgs e)
		{
			// Without a loaded kana table there is nothing to convert with.
			if(kanaTable == null)
			{
				return;
			}
			// The second argument chooses the output: 0 here for underscore-separated romaji, 1 in
			// the hiragana handler.
			textBox2.Text		= kanaTable.BreakupRomajiString(textBox1.Text, 0);
		}

		private void ConvHiraganaButton_Click(object sender, System.EventArgs e)
		{
			if(kanaTable == null)
			{
				return;
			}
			textBox2.Text		= kanaTable.BreakupRomajiString(textBox1.Text, 1);
		}

		private void ConvTCRomajiButton_Click(object sender, System.EventArgs e)
		{
			// Underscores are removed before romanizing, so "ro_ma_ji" reaches RomanizeString as
			// "romaji".
			textBox2.Text		= StringUtils.RomanizeString(textBox1.Text.Replace("_", ""), false);
		}
		/// <summary>
		/// Without a file name this falls through to SaveAs; if that dialog is cancelled,
		/// hasChanged stays true and the "*" remains.
		/// </summary>
		public void Save()
		{
			if(textFile.fileName != "")
			{
				textFile.SaveTextFile(textFile.fileName);
				hasChanged	= false;
			}
			else
			{
				SaveAs();
			}
			SetTitle();						
		}
		public void Open()
		{
			// A file opened here gets no project, so CheckCurrentProject disables the quick save
			// buttons.
			if(openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName != "")
			{
				OpenTextFile(openFileDialog.FileName, null);
			}
			CheckCurrentProject();			
		}
		public void SaveAs()
		{
			if(saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "")
			{
				textFile.SaveTextFile(saveFileDialog.FileName);
				hasChanged	= false;
			}
			SetTitle();						
		}
		private void CopyTextButton_Click(object sender, System.EventArgs e)
		{
			// Replaces the editor text, which fires TextChanged and parses the time codes again,
			// then empties the preview.
			textBox1.Text	= textBox2.Text;
			textBox2.Text	= "";
			textBox1.Focus();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			textBox1.Undo();
		}

		private void UCaseButton_Click(object sender, System.EventArgs e)
		{
			UpperCaseSelection(textBox1);
		}

		private void LCaseButton_Click(object sender, System.EventArgs e)
		{
			LowerCaseSelection(textBox1);
		}

		private void RemoveUnderscoreButton_Click(object sender, System.EventArgs e)
		{
			textBox1.Text = textBox1.Text.Replace("_", "");
		}

		private void PasteClipboardButton_Click(object sender, System.EventArgs e)
		{
			// Only text data is taken, and it replaces the whole editor text; other clipboard
			// formats are ignored.
			IDataObject iData = Clipboard.GetDataObject();
			if( iData.GetDataPresent( DataFormats.Text))
			{
				textBox1.Text = iData.GetData(DataFormats.Text).ToString();	
			}
		}
		public void SetTitle()
		{
			string status = "";
			if(hasChanged == true)
			{
				status = "*";
			}
			// An empty fileName marks a file that has never been saved, shown as "<untitled>".
			if(textFile.fileName != "")
			{
				this.Text = Path.GetFileName( textFile.fileName) + status;
				return;
			}
			else
			{
				this.Text = "<untitled>" + status;
			}
			
		}

		public void NewTextFile()
		{
			DialogResult result;
			// Asks for confirmation only when there is text; with an empty editor the new file
			// replaces the old one at once.
			if(textBox1.Text != "")
			{
				result = MessageBox.Show("All text will be lost", "New textfile", MessageBoxButtons.OKCancel );
				if(result == DialogResult.Cancel)
				{
					return;
				}
			}
			textFile				= new EVRIVOTextFile();
			textBox1.Text			= textFile.text;
			lyricsDisplayer.SetTextFile(textFile);
			CheckCurrentProject();
			hasChanged				= false;
			SetTitle();
		}
		/// <summary>
		/// Disables all quick save buttons first, then enables them only when currentProject is the
		/// same instance as the project form's current project. Returns whether they were enabled.
		/// </summary>
		public bool CheckCurrentProject()
		{
						
			QSaveRomajiButton.Enabled	= false;
			QSaveOriginalButton.Enabled	= false;
			QSaveKanaButton.Enabled		= false;
			QSaveOriginalButton.Enabled	= false;
			QSaveTimecodedButton.Enabled= false;	
			if(currentProject != null && Object.ReferenceEquals(toolsForm.projectForm.currentProject, currentProject))
			{
				QSaveRomajiButton.Enabled	= true;
				QSaveOriginalButton.Enabled	= true;
				QSaveKanaButton.Enabled		= true;
				QSaveOriginalButton.Enabled	= true;
				QSaveTimecodedButton.Enabled= true;			
				return true;
			}
			return false;
		}
		public void QuickSave(string saveType)
		{
			string		folderPath;
			string		filePath;
			DialogResult result;			
			string		oldPath;
			
			// Example: category "Anime", name "Song" and "Kana" give
			// projectFolder\calravex_work\Anime_Song_Kana.txt. "Sync" instead writes
			// projectFolder\Anime_Song_Sync.snc.
			folderPath	= currentProject.projectFolder + "\\calravex_work";
			filePath	= folderPath + "\\" + currentProject.category  + "_" + currentProject.name + "_" + saveType + ".txt";
			if(saveType == "Sync")
			{
				folderPath	= currentProject.projectFolder;
				filePath	= folderPath + "\\" + currentProject.category  + "_" + currentProject.name + "_" + saveType + ".snc";
			}
			// CreateDirectory runs only when the folder is missing, so the quick save can write
			// its first file there.
			if(Directory.Exists(folderPath) == false)
			{
				Directory.CreateDirectory(folderPath);
			}						
			// Cancelling the prompt returns without writing anything.
			if(File.Exists(filePath) == true)
			{
				result = MessageBox.Show(filePath + "\r\nallread exists, overwrite anyway?", "File exists", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation );
				if(result == DialogResult.Cancel)
				{
					return;
				}
			}
			// The previous fileName is put back after the write, so whatever SaveTextFile leaves
			// in fileName, Save and the title keep using the path from before. hasChanged is not
			// cleared by a quick save.
			oldPath						= textFile.fileName;
			textFile.SaveTextFile(filePath);
			textFile.fileName		= oldPath;
			toolsForm.SetStatusMessage("Saved to:" + filePath);
			SetTitle();						
		}

		private void QSaveRomajiButton_Click(object sender, System.EventArgs e)
		{
			QuickSave("Sync");
		}

		private void QSaveOriginalButton_Click(object sender, System.EventArgs e)
		{
			QuickSave("Original");
		}

		private void QSaveKanaButton_Click(object sender, System.EventArgs e)
		{
			QuickSave("Kana");
		}

		private void QSaveTimecodedButton_Click(object sender, System.EventArgs e)
		{
			QuickSave("Timecoded");
		}

		private void removeTimecodeButton_Click(object sender, System.EventArgs e)
		{
			// With a selection only that part loses its time codes; otherwise the whole text is
			// processed.
			if(textBox1.SelectedText != "")
			{
				textBox1.SelectedText = StringUtils.RemoveTimeCodesFromString(textBox1.SelectedText);
			}
			else
			{
				textBox1.Text = StringUtils.RemoveTimeCodesFromString(textBox1.Text);
			}
		}

		private void ReplaceButton_Click(object sender, System.EventArgs e)
		{
			ReplaceSelection(textBox1);
		}

		private void replaceTimecodesButton_Click(object sender, System.EventArgs e)
		{
			// Like timecode removal, but each time code is replaced by an underscore, applied to
			// the selection if there is one or else to the whole text.
			if(textBox1.SelectedText != "")
			{
				textBox1.SelectedText = StringUtils.ReplaceTimeCodesInStringTrimmed(textBox1.SelectedText, "_");
			}
			else
			{
				textBox1.Text = StringUtils.ReplaceTimeCodesInStringTrimmed(textBox1.Text, "_");
			}
		}
	}
}
