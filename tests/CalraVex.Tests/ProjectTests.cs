/*
 * Exercises the Projects window against a Songs folder built fresh for each test: the constructor
 * writes both projects and starts the main window, and ProgramTest.Dispose deletes them again.
 * Alpha's lyrics are "[00:01:00]la la " plus the version name, so its TV file reads "[00:01:00]la
 * la TV", which later asserts rely on. Handlers are called through reflection. Answer is queued
 * before any call that opens a message box, file dialog or folder dialog, since those calls block
 * until the answer closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace CalraVex.Tests
{
	/// <summary>
	/// The Projects window on a Songs folder with two projects: Anime/Alpha, with an XML and two
	/// versions, and Pop/Beta, found by its .mp3 and .txt alone.
	/// </summary>
	public class ProjectTests : ProgramTest
	{
		string alpha;
		string beta;
		EVRIVOProjectForm projects;

		public ProjectTests()
		{
			// AddProject writes AlphaTV and AlphaFull .mp3/.txt pairs and an "Anime - Alpha.xml"
			// listing TV then Full; Beta, given no versions, gets only Beta.mp3 and Beta.txt.
			alpha = AddProject("Anime", "Alpha", "[00:01:00]la la ", "TV", "Full");
			beta = AddProject("Pop", "Beta", "na_na");
			Start();
			projects = main.projectForm;
		}

		void Select(string category, string name)
		{
			projects.SelectProjectTreeNode(category, name);
		}

		/// <summary>
		/// Rows in the version panel follow the XML's version order, so index 0 is TV and index 1
		/// is Full.
		/// </summary>
		EVRIVOSongVersionControl Version(int index)
		{
			return (EVRIVOSongVersionControl)Get<Panel>(projects, "versionPanel").Controls[index];
		}

		[Fact]
		public void LoadingBuildsTheTreeByCategoryWithCounts()
		{
			// Two projects, and songs counted as Alpha's two versions plus Beta's one: 2 + 1 = 3.
			Assert.Equal("Available Projects\r\n(2 projects 3 songs)", Get<Label>(projects, "projectTreeLabel").Text);
			TreeView tree = Get<TreeView>(projects, "projectTree");
			Assert.Equal(2, tree.Nodes.Count);
			foreach(TreeNode category in tree.Nodes)
			{
				Assert.Equal(category.Text == "Anime" ? "Alpha" : "Beta", category.Nodes[0].Text);
			}

			// A comment between the versions is no version. The timer answers a warning, if any,
			// so that a fault ends the test instead of hanging it.
			string xml = Path.Combine(alpha, "Anime - Alpha.xml");
			File.WriteAllText(xml, File.ReadAllText(xml).Replace("<version", "<!-- version --><version"));
			// This answer returns true on its first tick whatever form is on top, so the timer
			// stops after one try and nothing is left waiting.
			Answer(delegate(Form form) { MessageBoxAnswer(DialogResult.OK)(form); return true; });
			projects.ReloadProjects();
			// 150 ms covers at least one 100 ms tick, long enough for any warning box to be
			// closed.
			Pump(150);
			Assert.Equal("Available Projects\r\n(2 projects 3 songs)", Get<Label>(projects, "projectTreeLabel").Text);
		}

		[Fact]
		public void SelectingFillsTheFieldsAndSaveWritesTheEdits()
		{
			Select("Anime", "Alpha");
			Assert.Equal("Alpha", Get<Label>(projects, "projectLabel").Text);
			Assert.Equal("Anime - Alpha.xml", Get<TextBox>(projects, "XmlFileBox").Text);
			Assert.Equal("Artist Alpha", Get<TextBox>(projects, "ArtistBox").Text);
			Assert.Equal(2, Get<Panel>(projects, "versionPanel").Controls.Count);
			Assert.Equal("Full", Get<TextBox>(Version(1), "versionBox").Text);
			// The second row starts right where the first ends, with no gap.
			Assert.Equal(Version(0).Bottom, Version(1).Top);
			Assert.False(Get<Button>(projects, "SaveProjectButton").Enabled);

			Get<TextBox>(projects, "ArtistBox").Text = "Someone";
			Get<TextBox>(Version(1), "versionBox").Text = "Long";
			Assert.True(Get<Button>(projects, "SaveProjectButton").Enabled);
			Click(projects, "SaveProjectButton_Click");
			// Saving clears the changed flag that the edits set.
			Assert.False(projects.currentProjectChanged);

			XmlDocument xml = new XmlDocument();
			xml.Load(Path.Combine(alpha, "Anime - Alpha.xml"));
			Assert.Equal("Someone", xml.DocumentElement.GetAttribute("artist"));
			// AddProject writes no whitespace between elements, so ChildNodes[1] is the second
			// version element, Full, renamed here to Long.
			Assert.Equal("Long", ((XmlElement)xml.DocumentElement.ChildNodes[1]).GetAttribute("name"));
		}

		[Fact]
		public void OpeningAVersionEnablesQuickSavesIntoTheProject()
		{
			Select("Anime", "Alpha");
			Click(Version(0), "OpenButton_Click");
			// Backslashes are turned into slashes so the path compares equal on either separator.
			Assert.Equal(Path.Combine(alpha, "AlphaTV.mp3"), main.mp3Player.currentFileName.Replace('\\', '/'));
			Assert.Equal("[00:01:00]la la TV", main.textEditor.GetTextBox().Text);
			// Quick saves stay enabled only while the selected project is the one whose version is
			// open: selecting Beta turns them off and going back to Alpha turns them on.
			Assert.True(Get<Button>(main.textEditor, "QSaveKanaButton").Enabled);
			Select("Pop", "Beta");
			Assert.False(Get<Button>(main.textEditor, "QSaveKanaButton").Enabled);
			Select("Anime", "Alpha");
			Assert.True(Get<Button>(main.textEditor, "QSaveKanaButton").Enabled);

			Click(main.textEditor, "QSaveKanaButton_Click");
			// The kana quick save lands in a calravex_work subfolder of the project, named
			// Category_Name_Kana.txt.
			string kana = Path.Combine(alpha, "calravex_work", "Anime_Alpha_Kana.txt");
			Assert.Equal("[00:01:00]la la TV", File.ReadAllText(kana));
			Click(main.textEditor, "QSaveRomajiButton_Click");
			Assert.True(File.Exists(Path.Combine(alpha, "Anime_Alpha_Sync.snc")));

			main.textEditor.GetTextBox().Text = "changed";
			// Once the text differs from the saved kana file, quick save asks first: Cancel keeps
			// the file as it was and OK overwrites it with the new text.
			Answer(MessageBoxAnswer(DialogResult.Cancel));
			Click(main.textEditor, "QSaveKanaButton_Click");
			Assert.Equal("[00:01:00]la la TV", File.ReadAllText(kana));
			Answer(MessageBoxAnswer(DialogResult.OK));
			Click(main.textEditor, "QSaveKanaButton_Click");
			Assert.Equal("changed", File.ReadAllText(kana));

			// Opening Beta.txt directly, with null as the second argument, switches quick saves
			// off again.
			main.textEditor.OpenTextFile(Path.Combine(beta, "Beta.txt"), null);
			Assert.False(Get<Button>(main.textEditor, "QSaveKanaButton").Enabled);
		}

		[Fact]
		public void NewProjectDialogChecksItsFields()
		{
			EVRIVONewProjectForm dialog = new EVRIVONewProjectForm(main, null);
			dialog.Show();
			Get<TextBox>(dialog, "mp3TextBox").Text = Path.Combine(WorkPath, "missing.mp3");
			Get<TextBox>(dialog, "txtTextBox").Text = Path.Combine(beta, "Beta.txt");
			Get<ComboBox>(dialog, "categoryBox").Text = "anime";
			// Typing "anime" picks the existing Anime category, and the project name list fills
			// with that category's projects only.
			Assert.Equal("Anime", Get<ComboBox>(dialog, "categoryBox").Text);
			Assert.Equal(new object[] {"Alpha"}, new System.Collections.ArrayList(Get<ComboBox>(dialog, "projectNameBox").Items).ToArray());
			Get<ComboBox>(dialog, "projectNameBox").Text = "Al.pha";
			// Two checks fail at once, the missing mp3 path and the dot in the name, so Finish
			// stays disabled.
			Call(dialog, "CheckInputsData");
			Assert.Equal("file does not exist", Get<Label>(dialog, "mp3ErrorLabel").Text);
			Assert.Equal("Illegal characters used ( : \\ \" . * ? | < >)", Get<Label>(dialog, "nameErrorLabel").Text);
			Assert.False(Get<Button>(dialog, "FinishButton").Enabled);

			Get<TextBox>(dialog, "mp3TextBox").Text = Path.Combine(beta, "Beta.mp3");
			// Names match regardless of case: "alpha" finds Alpha, which ticks add-to-project, and
			// "tv" clashes with its TV version.
			Get<ComboBox>(dialog, "projectNameBox").Text = "alpha";
			Get<TextBox>(dialog, "versionBox").Text = "tv";
			Call(dialog, "CheckInputsData");
			Assert.True(Get<CheckBox>(dialog, "addToProjectBox").Checked);
			Assert.Equal("version allready exists", Get<Label>(dialog, "versionErrorLabel").Text);
			Assert.False(Get<Button>(dialog, "FinishButton").Enabled);

			// Live is a new version of Alpha, so nothing blocks Finish.
			Get<TextBox>(dialog, "versionBox").Text = "Live";
			Call(dialog, "CheckInputsData");
			Assert.True(Get<Button>(dialog, "FinishButton").Enabled);

			// A folder that holds no loaded project makes a new project.
			Directory.CreateDirectory(Path.Combine(SongsPath, "Pop", "Empty"));
			Get<ComboBox>(dialog, "categoryBox").Text = "Pop";
			Get<ComboBox>(dialog, "projectNameBox").Text = "Empty";
			Call(dialog, "CheckInputsData");
			Assert.False(Get<CheckBox>(dialog, "addToProjectBox").Checked);
			Assert.True(Get<Button>(dialog, "FinishButton").Enabled);
		}

		[Fact]
		public void FinishAddsANewProjectAndANewVersion()
		{
			main.mp3Player.OpenMp3(Path.Combine(beta, "Beta.mp3"));
			main.textEditor.GetTextBox().Text = "pasted lyrics";
			EVRIVONewProjectForm dialog = new EVRIVONewProjectForm(main, null);
			dialog.Show();
			// copyCurrent takes the player's open Beta.mp3 and the editor's text into the dialog,
			// selecting the second radio button.
			Click(dialog, "copyCurrent_Click");
			Assert.True(Get<RadioButton>(dialog, "radioButton2").Checked);
			Get<ComboBox>(dialog, "categoryBox").Text = "Rock";
			Get<ComboBox>(dialog, "projectNameBox").Text = "Gamma";
			// With copy-and-rename ticked, the files are written as Category_Name plus the
			// extension, as the asserts below show: Rock_Gamma.txt and Rock_Gamma.mp3.
			Get<CheckBox>(dialog, "copyRenameBox").Checked = true;
			Call(dialog, "CheckInputsData");
			string gamma = Path.Combine(SongsPath, "Rock", "Gamma");

			// A copy that fails writes no project.
			string mp3 = Get<TextBox>(dialog, "mp3TextBox").Text;
			Get<TextBox>(dialog, "mp3TextBox").Text = Path.Combine(WorkPath, "gone.mp3");
			// Two boxes are answered OK for the copy from a missing file, after which no XML
			// exists.
			Answer(MessageBoxAnswer(DialogResult.OK), MessageBoxAnswer(DialogResult.OK));
			Click(dialog, "FinishButton_Click");
			Assert.False(File.Exists(Path.Combine(gamma, "Rock - Gamma.xml")));

			Get<TextBox>(dialog, "mp3TextBox").Text = mp3;
			Answer(MessageBoxAnswer(DialogResult.OK));
			Click(dialog, "FinishButton_Click");
			Assert.Equal("pasted lyrics", File.ReadAllText(Path.Combine(gamma, "Rock_Gamma.txt")));
			Assert.True(File.Exists(Path.Combine(gamma, "Rock_Gamma.mp3")));
			Assert.Equal("Gamma", projects.currentProject.name);
			// Gamma adds one project with one song: 3 projects, 3 + 1 = 4 songs.
			Assert.Equal("Available Projects\r\n(3 projects 4 songs)", Get<Label>(projects, "projectTreeLabel").Text);

			// Passed the current project, the dialog adds a version to Gamma; radioButton1 uses
			// the files typed in the boxes, and the copy is named Rock_Gamma(Live) after the
			// version.
			dialog = new EVRIVONewProjectForm(main, projects.currentProject);
			dialog.Show();
			Get<TextBox>(dialog, "mp3TextBox").Text = Path.Combine(beta, "Beta.mp3");
			Get<TextBox>(dialog, "txtTextBox").Text = Path.Combine(beta, "Beta.txt");
			Get<RadioButton>(dialog, "radioButton1").Checked = true;
			Get<TextBox>(dialog, "versionBox").Text = "Live";
			Get<CheckBox>(dialog, "copyRenameBox").Checked = true;
			Call(dialog, "CheckInputsData");
			Answer(MessageBoxAnswer(DialogResult.OK));
			Click(dialog, "FinishButton_Click");
			Assert.Equal("na_na", File.ReadAllText(Path.Combine(gamma, "Rock_Gamma(Live).txt")));
			Assert.Equal(2, projects.currentProject.songs.Length);
			Assert.Equal("Live", projects.currentProject.songs[1].versionName);
		}

		[Fact]
		public void ReloadAsksToSaveChangesFirst()
		{
			Select("Pop", "Beta");
			// The edit marks Beta changed, and Delta is written to disk without being loaded yet.
			Get<TextBox>(projects, "AlbumBox").Text = "Best of";
			AddProject("Pop", "Delta", "da");
			// Cancel drops the reload, so Delta stays unseen and the count is still 2 projects, 3
			// songs.
			Answer(MessageBoxAnswer(DialogResult.Cancel));
			Click(main, "menuItemReloadProjects_Click");
			Assert.Equal("Available Projects\r\n(2 projects 3 songs)", Get<Label>(projects, "projectTreeLabel").Text);

			// No reloads without saving: Delta now counts, the flag clears, and Beta still has no
			// XML.
			Answer(MessageBoxAnswer(DialogResult.No));
			Click(main, "menuItemReloadProjects_Click");
			Assert.Equal("Available Projects\r\n(3 projects 4 songs)", Get<Label>(projects, "projectTreeLabel").Text);
			Assert.False(projects.currentProjectChanged);
			Assert.False(File.Exists(Path.Combine(beta, "Pop - Beta.xml")));

			Select("Pop", "Beta");
			Get<TextBox>(projects, "AlbumBox").Text = "Best of";
			// Yes saves before reloading, which creates Pop - Beta.xml holding the new album.
			Answer(MessageBoxAnswer(DialogResult.Yes));
			Click(main, "menuItemReloadProjects_Click");
			XmlDocument xml = new XmlDocument();
			xml.Load(Path.Combine(beta, "Pop - Beta.xml"));
			Assert.Equal("Best of", xml.DocumentElement.GetAttribute("album"));
		}

		[Fact]
		public void DroppedPictureIsCopiedAndShownForItsProjectOnly()
		{
			// The upper-case .JPG extension still ends up as "Anime - Alpha.jpg", named after the
			// project.
			string picture = Path.Combine(WorkPath, "cover.JPG");
			using(Bitmap bitmap = new Bitmap(8, 8))
			{
				bitmap.Save(picture, ImageFormat.Jpeg);
			}
			Select("Anime", "Alpha");
			// The drop also carries notes.txt, which never exists; only the picture is copied.
			DataObject data = new DataObject(DataFormats.FileDrop, new string[] {picture, Path.Combine(WorkPath, "notes.txt")});
			DragEventArgs drop = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
			Answer(MessageBoxAnswer(DialogResult.Yes));
			Call(projects, "EVRIVOProjectForm_DragDrop", projects, drop);
			Assert.True(File.Exists(Path.Combine(alpha, "Anime - Alpha.jpg")));
			PictureBox viewerPicture = Get<PictureBox>(main.mediaViewer, "pictureBox");
			Assert.NotNull(viewerPicture.Image);

			// Dropping the same picture again takes a Yes and then an OK, and the viewer still
			// shows a picture.
			Answer(MessageBoxAnswer(DialogResult.Yes), MessageBoxAnswer(DialogResult.OK));
			Call(projects, "EVRIVOProjectForm_DragDrop", projects, drop);
			Assert.NotNull(viewerPicture.Image);

			Select("Pop", "Beta");
			// Selecting Beta, which has no picture, empties the viewer; closing and reopening the
			// viewer and then selecting Alpha shows the picture again.
			Assert.Null(viewerPicture.Image);
			main.mediaViewer.Close();
			Click(main, "menuItemMediaViewer_Click");
			Select("Anime", "Alpha");
			Assert.NotNull(Get<PictureBox>(main.mediaViewer, "pictureBox").Image);
		}

		[Fact]
		public void ChangelistAndSonglistExportsWriteTheirPages()
		{
			string changes = Path.Combine(WorkPath, "changes.htm");
			Answer(FileDialogAnswer(changes));
			// The menu click writes the page and then ends in a Win32Exception, so the test
			// expects that and reads the file after.
			Assert.Throws<Win32Exception>(() => Click(main, "menuItemChangeList_Click"));
			string page = File.ReadAllText(changes);
			Assert.Contains("<b> added</b> </font>Anime - Alpha (TV)<br>", page);
			Assert.Contains("Pop - Beta", page);

			string songs = Path.Combine(WorkPath, "songs.htm");
			// The song list asks one Yes question after its file dialog.
			Answer(FileDialogAnswer(songs), MessageBoxAnswer(DialogResult.Yes));
			Assert.Throws<Win32Exception>(() => Click(main, "menuItemSongList_Click"));
			page = File.ReadAllText(songs);
			// Two projects are counted as entries, with three songs across them.
			Assert.Contains("<b>2</b> song entries counting <b>3 </b>", page);
			Assert.Contains("<tr bgcolor=\"#EEEEFF\"><td>Anime</td><td>Alpha (TV)</td>", page);
			Assert.True(page.IndexOf("<td>Anime</td>") < page.IndexOf("<td>Pop</td>"));
		}

		[Fact]
		public void LyricsExportsWriteAnIndexAndEachProjectsFirstVersion()
		{
			FolderBrowserDialog folder = Get<FolderBrowserDialog>(projects, "folderBrowserDialog");
			Answer(FolderDialogAnswer(folder, WorkPath));
			// Only each project's first version is exported, named Category+Name+Version:
			// AnimeAlphaTV.txt is written and AnimeAlphaFull.txt is not.
			Assert.Throws<Win32Exception>(() => Click(main, "menuItemLyricsTimeCoded_Click"));
			Assert.Contains("<a href=AnimeAlphaTV.txt>", File.ReadAllText(Path.Combine(WorkPath, "EVRIVOLyricsTimeCoded.htm")));
			Assert.Equal("[00:01:00]la la TV", File.ReadAllText(Path.Combine(WorkPath, "AnimeAlphaTV.txt")));
			Assert.False(File.Exists(Path.Combine(WorkPath, "AnimeAlphaFull.txt")));

			Answer(FolderDialogAnswer(folder, WorkPath));
			Assert.Throws<Win32Exception>(() => Click(main, "menuItemLyricsHtml_Click"));
			Assert.Contains("<a href=PopBeta.htm>", File.ReadAllText(Path.Combine(WorkPath, "EVRIVOLyrics.htm")));
			// The HTML page drops the [00:01:00] time code and shows the lyrics under a Category -
			// Name heading.
			Assert.Contains("<h3>Anime - Alpha</h3>la la TV<br>", File.ReadAllText(Path.Combine(WorkPath, "AnimeAlphaTV.htm")));
		}
	}
}
