/*
 * Drives the replace, export projects, playlist monitor and about dialogs through their private
 * handlers, and checks what each leaves on screen or on disk. Answer is queued before the click
 * that opens a modal dialog, because that click returns only once the dialog closes. Each answer
 * returns false and keeps waiting while the topmost form is not the one it expects.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CalraVex.Tests
{
	/// <summary>
	/// The replace, export projects, playlist monitor and about dialogs.
	/// </summary>
	public class DialogTests : ProgramTest
	{
		[Fact]
		public void ReplaceChangesEveryInstanceOfTheSelection()
		{
			Start();
			TextBox box = main.textEditor.GetTextBox();
			box.Text = "la li la";
			// With the first "la" selected, Ctrl+R opens the dialog with "la" already in the find
			// box; the answer refuses any other find text, so a wrong selection never gets
			// replaced.
			box.Select(0, 2);
			Answer(delegate(Form form)
			{
				if(!(form is ReplaceForm) || Get<TextBox>(form, "findBox").Text != "la")
				{
					return false;
				}
				Get<TextBox>(form, "replaceBox").Text = "lo";
				Click(form, "ReplaceButton_Click");
				return true;
			});
			Call(main.textEditor, "textBox1_KeyDown", main.textEditor, new KeyEventArgs(Keys.Control | Keys.R));
			// Both "la" become "lo" and "li" is untouched: "la li la" turns into "lo li lo".
			Assert.Equal("lo li lo", box.Text);

			box.Select(3, 2);
			Answer(delegate(Form form)
			{
				if(!(form is ReplaceForm))
				{
					return false;
				}
				Get<TextBox>(form, "replaceBox").Text = "xx";
				// Cancel carries DialogResult.Cancel, so the dialog closes without using "xx" and
				// the text stays "lo li lo".
				Get<Button>(form, "Cancel_Button").PerformClick();
				return true;
			});
			Click(main.textEditor, "ReplaceButton_Click");
			Assert.Equal("lo li lo", box.Text);
		}

		[Fact]
		public void ExportCopiesTheCheckedProjectsOnly()
		{
			string alpha = AddProject("Anime", "Alpha", "la", "TV");
			AddProject("Pop", "Beta", "na");
			Start();
			EVRIVOExportProjectForm dialog = new EVRIVOExportProjectForm(main);
			dialog.Show();
			CheckedListBox list = Get<CheckedListBox>(dialog, "projectListBox");
			Assert.Equal(2, list.CheckedItems.Count);
			// Both projects start checked; unchecking Pop - Beta leaves Anime - Alpha alone to
			// export.
			list.SetItemChecked(list.Items.IndexOf("Pop - Beta"), false);

			Click(dialog, "ExportButton_Click");
			// With no target typed, the dialog stays open after Export.
			Assert.True(dialog.Visible);

			string target = Path.Combine(WorkPath, "export");
			Get<TextBox>(dialog, "targetBox").Text = target;
			Click(dialog, "ExportButton_Click");
			Assert.Equal(File.ReadAllText(Path.Combine(alpha, "AlphaTV.txt")), File.ReadAllText(Path.Combine(target, "Anime", "Alpha", "AlphaTV.txt")));
			Assert.True(File.Exists(Path.Combine(target, "Anime", "Alpha", "Anime - Alpha.xml")));
			Assert.False(Directory.Exists(Path.Combine(target, "Pop")));
			Assert.Equal("Done exporting projects", Get<StatusBar>(main, "statusBar").Text);
			Assert.True(dialog.IsDisposed);
		}

		[Fact]
		public void PlaylistMonitorShowsAndFollowsThePlaylist()
		{
			string playlist = Path.Combine(WorkPath, "list.m3u");
			// The #EXTM3U header and the blank line give no song; each entry shows as its file
			// name without folder or extension, each followed by CRLF.
			File.WriteAllText(playlist, "#EXTM3U\r\n/music/First Song.mp3\r\n\r\nSecond.ogg\r\n");
			EVRIVOPlaylistMonitor monitor = new EVRIVOPlaylistMonitor();
			monitor.Show();
			// The blank background lets the form's black show under the white songs; the buttons keep their colours.
			Assert.Equal(0, ((System.Drawing.Bitmap)monitor.BackgroundImage).GetPixel(0, 0).A);
			Assert.Equal(System.Drawing.SystemColors.Control, Get<Button>(monitor, "OpenButton").BackColor);
			Answer(FileDialogAnswer(playlist));
			Click(monitor, "OpenButton_Click");
			Label songs = Get<Label>(monitor, "songsLabel");
			Assert.Equal("First Song\r\nSecond\r\n", songs.Text);

			File.WriteAllText(playlist, "Third.mp3\n");
			// Waits up to 100 rounds of 50 ms, about five seconds, for the monitor to pick up the
			// rewritten file.
			for(int i = 0; i < 100 && songs.Text != "Third\r\n"; i++)
			{
				Pump(50);
			}
			Assert.Equal("Third\r\n", songs.Text);
			monitor.Close();
		}

		[Fact]
		public void AboutNamesTheProgramAndHelpIsNotImplemented()
		{
			Start();
			string shown = "";
			Answer(delegate(Form form)
			{
				if(!(form is EVRIVOAboutForm))
				{
					return false;
				}
				shown = Get<Label>(form, "nameLabel").Text + " " + Get<Label>(form, "versionLabel").Text;
				form.DialogResult = DialogResult.OK;
				return true;
			});
			Click(main, "menuItemAbout_Click");
			Assert.Equal("Soramimi Karaoke Tools Version 1.0.0", shown);

			Answer(delegate(Form form)
			{
				if(!MessageBoxAnswer(DialogResult.OK)(form))
				{
					return false;
				}
				shown = Get<string>(form, "msgbox_text");
				return true;
			});
			Click(main, "menuItemHelp_Click");
			Assert.Equal("Not implemented yet -_-;", shown);
		}
	}
}
