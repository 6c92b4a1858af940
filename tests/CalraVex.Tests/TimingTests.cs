/*
 * Times lyrics through the lyrics displayer, which edits the text file the editor holds: Press and
 * Key send characters and keys, SetMp3Time sets the player's position, and each line's codes are
 * read back from its EVRIVOTimeCodeGrid. Codes are written [mm:ss:cc] in hundredths, so
 * "[00:01:50]" is 1500 ms. A stamp lands 50 ms before the player's time, 1000 ms giving
 * "[00:00:95]". Calling the editor's Activated handler writes the grids into the editor's text and
 * builds new ones. The time-shifter changes the grids, and Deactivate keeps a shift only after
 * Apply.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace CalraVex.Tests
{
	/// <summary>
	/// Timing lyrics in the lyrics displayer while the player plays, the time-shifter, and the
	/// time-code grid and text conversions that they rest on.
	/// </summary>
	public class TimingTests : ProgramTest
	{
		/// <summary>
		/// Set by StartPlaying, or directly by cases that start the program themselves.
		/// </summary>
		EVRIVOLyricsDisplayer displayer;
		Mp3PlayerForm player;

		/// <summary>
		/// Starts the program with the lyrics in the editor and a sound playing, paused.
		/// </summary>
		void StartPlaying(string lyrics)
		{
			Start();
			displayer = main.lyricsDisplayer;
			player = main.mp3Player;
			main.textEditor.GetTextBox().Text = lyrics;
			player.OpenMp3(WriteWav("song.wav", 20));
			// Playing for 50 ms and pressing Play again leaves the 20 s sound paused a little past
			// its start, so later positions come only from SetMp3Time.
			player.Play();
			Pump(50);
			player.Play();
		}

		EVRIVOTimeCodeGrid Grid(int line)
		{
			// Lines are indexed from 0 in the text file's grid array.
			return displayer.textFile.timeCodeGrid[line];
		}

		void StampAt(int ms)
		{
			player.SetMp3Time(ms);
			// Space stamps the syllable at the cursor with the position just set.
			Press(displayer, ' ');
		}

		[Fact]
		public void SpaceAndEnterStampSyllablesAndAnIdenticalLineCopiesTheTiming()
		{
			StartPlaying("ka_ra_o_ke\r\nka_ra_o_ke");
			int[] positions = {3, 6, 8, 10};
			for(int i = 0; i < 4; i++)
			{
				if(i == 2)
				{
					// The editor's rebuild makes new grids; the stamp still lands at the cursor.
					Call(main.textEditor, "EVRIVOTextEditor_Activated", main.textEditor, EventArgs.Empty);
				}
				StampAt(1000 + 500 * i);
				Assert.Equal(positions[i], Get<int>(displayer, "editPosition"));
			}
			player.SetMp3Time(3000);
			Key(displayer, Keys.Enter);
			Assert.Equal(1, Get<int>(displayer, "editLine"));
			Assert.Equal("[00:00:95]ka_[00:01:45]ra_[00:01:95]o_[00:02:45]ke[00:02:95]", Grid(0).GetTimeCodedLine());

			StampAt(5000);
			Assert.Equal("[00:04:95]ka_[00:05:45]ra_[00:05:95]o_[00:06:45]ke[00:06:95]", Grid(1).GetTimeCodedLine());
			Assert.Equal(3, Get<int>(displayer, "editPosition"));

			// Activated writes both grids back as the editor's lines, joined by "\r\n".
			Call(main.textEditor, "EVRIVOTextEditor_Activated", main.textEditor, EventArgs.Empty);
			Assert.Equal("[00:00:95]ka_[00:01:45]ra_[00:01:95]o_[00:02:45]ke[00:02:95]\r\n[00:04:95]ka_[00:05:45]ra_[00:05:95]o_[00:06:45]ke[00:06:95]", main.textEditor.GetTextBox().Text);
		}

		[Fact]
		public void BackspaceDeleteAndCtrlSpaceClearAndPushCodes()
		{
			StartPlaying("[00:01:00]ka_[00:02:00]ra_[00:03:00]o_ke\r\n[00:05:00]la");
			// End puts the cursor after "ke", and the first Backspace moves it back to 6, the last
			// stamped syllable, without clearing it.
			Key(displayer, Keys.End);
			Key(displayer, Keys.Back);
			Assert.Equal(6, Get<int>(displayer, "editPosition"));
			// The second Backspace clears the code at 6 and moves on to 3.
			Key(displayer, Keys.Back);
			Assert.Equal("[00:01:00]ka_[00:02:00]ra_o_ke", Grid(0).GetTimeCodedLine());
			Assert.Equal(3, Get<int>(displayer, "editPosition"));

			Call(main.textEditor, "EVRIVOTextEditor_Activated", main.textEditor, EventArgs.Empty);
			// Ctrl+Space then Space moves the code at 3 forward to 6, the next syllable.
			Key(displayer, Keys.Control | Keys.Space);
			Press(displayer, ' ');
			Assert.Equal("[00:01:00]ka_ra_[00:02:00]o_ke", Grid(0).GetTimeCodedLine());
			Key(displayer, Keys.Home);
			// At position 0, Delete clears that one code; Ctrl+Delete on the next line clears all
			// of them.
			Key(displayer, Keys.Delete);
			Assert.Equal("ka_ra_[00:02:00]o_ke", Grid(0).GetTimeCodedLine());

			Key(displayer, Keys.Down);
			Key(displayer, Keys.Control | Keys.Delete);
			Assert.Equal("la", Grid(1).GetTimeCodedLine());
		}

		[Fact]
		public void ShiftEnterSplitsALineAndShiftDeleteJoinsThem()
		{
			StartPlaying("[00:01:00]ka_ra [00:02:00]o_ke[00:03:00]");
			// Six Right presses put the cursor on the "o" after "ka_ra ", where Shift+Enter
			// splits.
			for(int i = 0; i < 6; i++)
			{
				Key(displayer, Keys.Right);
			}
			Key(displayer, Keys.Shift | Keys.Enter);
			Assert.Equal("[00:01:00]ka_ra[00:02:00]", Grid(0).GetTimeCodedLine());
			Assert.Equal("[00:02:00]o_ke[00:03:00]", Grid(1).GetTimeCodedLine());

			Key(displayer, Keys.Shift | Keys.Delete);
			// Joining puts a space back, and both copies of the 2:00 code stay on either side of
			// it.
			Assert.Equal("ka_ra o_ke", Grid(0).GetLineOnly());
			Assert.Equal("[00:01:00]ka_ra[00:02:00] [00:02:00]o_ke[00:03:00]", Grid(0).GetTimeCodedLine());
		}

		[Fact]
		public void PlayerKeysSeekPlayStopAndChangeVolumeAndSpeed()
		{
			// Before any lyrics are loaded, the player keys act and the other keys are ignored.
			Start();
			displayer = main.lyricsDisplayer;
			player = main.mp3Player;
			player.OpenMp3(WriteWav("song.wav", 20));
			// With no lyrics, Down, Delete and Backslash do nothing, while 'p' starts playback.
			Key(displayer, Keys.Down);
			Key(displayer, Keys.Delete);
			Press(displayer, '\\');
			Press(displayer, 'p');
			Pump(50);
			// Space has nothing to stamp and leaves playback on; 'p' then pauses.
			Press(displayer, ' ');
			Assert.True(player.IsPlaying());
			Press(displayer, 'p');
			Assert.True(player.IsPaused());

			// The displayer sees the new editor text without further calls.
			main.textEditor.GetTextBox().Text = "ka\r\n[00:04:00]ra[00:06:00]";
			player.SetMp3Time(5000);
			Press(displayer, '[');
			// '[' seeks back 2500 ms and ']' forward 2500 ms: 5000 - 2500 gives 2500, then two
			// steps forward give 7500.
			Assert.Equal(2500, player.GetMp3Time());
			Press(displayer, ']');
			Press(displayer, ']');
			Assert.Equal(7500, player.GetMp3Time());

			Key(displayer, Keys.Down);
			Press(displayer, '\\');
			Assert.Equal(3990, player.GetMp3Time());

			Press(displayer, '+');
			Press(displayer, '=');
			Press(displayer, '-');
			// '+' and '=' each raise the volume and '-' lowers it, ending at 60%.
			Assert.Equal("Volume 60%", Get<Label>(player, "volumeLabel").Text);
			Press(displayer, '/');
			// '/' slows to a divisor of 1.333333 and '*' brings it back to 1.
			Assert.Equal("Speed / 1.333333", Get<Label>(player, "speedLabel").Text);
			Press(displayer, '*');
			Assert.Equal("Speed / 1", Get<Label>(player, "speedLabel").Text);

			Press(displayer, 'p');
			Assert.False(player.IsPaused());
			Press(displayer, 's');
			// 's' stops and rewinds to 0.
			Assert.Equal(0, player.GetMp3Time());
			Assert.False(player.IsPlaying());
			Press(displayer, ' ');
			Assert.Equal("[00:04:00]ra[00:06:00]", Grid(1).GetTimeCodedLine());
		}

		[Fact]
		public void DisplayHighlightsTheActiveLineAndPlayModeFollowsIt()
		{
			StartPlaying("[00:01:00]ka[00:02:00]\r\n[00:04:00]ra_[00:05:00]o[00:06:00]");
			// The menu item toggles edit mode off, into play mode.
			Click(main, "menuItemEditMode_Click");
			Assert.False(displayer.editMode);
			player.SetMp3Time(4500);
			using(Bitmap bitmap = new Bitmap(displayer.Width, displayer.Height))
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					Call(displayer, "EVRIVOLyricsDisplayer_Paint", displayer, new PaintEventArgs(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height)));
				}
				Assert.Equal(1, Get<int>(displayer, "editLine"));
				bool highlighted = false;
				for(int y = 0; y < bitmap.Height; y++)
				{
					// The active line's band is looked for in the column at x = 2.
					highlighted |= bitmap.GetPixel(2, y).ToArgb() == Color.FromArgb(0, 0, 80).ToArgb();
				}
				Assert.True(highlighted);
			}
			Click(main, "menuItemEditMode_Click");
			Assert.True(displayer.editMode);
		}

		[Fact]
		public void TimeShifterShiftsAppliesAndUndoes()
		{
			// In a fresh program there is no text to shift.
			Start();
			// With no text these clicks must not fail.
			Click(main.timeShifter, "EarlierButton_Click");
			Click(main.timeShifter, "ShiftLaterButton_Click");
			main.Close();

			StartPlaying("[00:01:50]ka[00:02:00]");
			EVRIVOTimeShiftForm shifter = main.timeShifter;
			Call(shifter, "EVRIVOTimeShiftForm_Activated", shifter, EventArgs.Empty);
			// Earlier shifts every code by -1000 ms, so 1:50 becomes 0:50.
			Click(shifter, "EarlierButton_Click");
			Assert.Equal("[00:00:50]ka[00:01:00]", Grid(0).GetTimeCodedLine());
			// Another step would make 0:50 negative, so it is refused with a warning and the title
			// keeps -1000ms.
			Click(shifter, "EarlierButton_Click");
			Assert.Equal("[00:00:50]ka[00:01:00]", Grid(0).GetTimeCodedLine());
			Assert.Equal("Cannot shift back more", Get<Label>(shifter, "warningLabel").Text);
			Assert.Equal("Shifted -1000ms", shifter.Text);

			Click(shifter, "ShiftLaterButton_Click");
			Click(shifter, "ShiftLaterButton_Click");
			// Without Apply, Deactivate restores the codes from before the shift, even though the
			// net shift was +1000.
			Call(shifter, "EVRIVOTimeShiftForm_Deactivate", shifter, EventArgs.Empty);
			Assert.Equal("[00:01:50]ka[00:02:00]", Grid(0).GetTimeCodedLine());

			Call(shifter, "EVRIVOTimeShiftForm_Activated", shifter, EventArgs.Empty);
			Click(shifter, "ShiftLaterButton_Click");
			// Apply keeps the +1000 ms, and Deactivate writes it into the editor's text.
			Click(shifter, "ApplyButton_Click");
			Call(shifter, "EVRIVOTimeShiftForm_Deactivate", shifter, EventArgs.Empty);
			Assert.Equal("[00:02:50]ka[00:03:00]", main.textEditor.GetTextBox().Text);

			// A closed time-shifter is built again by the Timecodes menu.
			shifter.Close();
			// The menu item makes a new, visible MDI child in place of the disposed one.
			Click(main, "menuItemTimeShifter_Click");
			Assert.False(main.timeShifter.IsDisposed);
			Assert.True(main.timeShifter.Visible);
			Assert.Same(main, main.timeShifter.MdiParent);
		}

		[Fact]
		public void GridKeepsCodesInTheirSlots()
		{
			// A slot with two codes and a code after the last character read back as they went in.
			string line = "[00:01:00]ka[00:01:50][00:01:20]ra[00:02:00]";
			EVRIVOTimeCodeGrid grid = new EVRIVOTimeCodeGrid();
			// The grid is built from the line and the code string parsed from that same line.
			grid.CreateFromLine(line, EVRIVOTimeCodeString.GetTimeCodeStringFromLine(line));
			Assert.Equal("kara", grid.GetLineOnly());
			// Slot 2, before "r", keeps its two codes in written order, 1500 then 1200; slot 4 is
			// the one after the last character.
			Assert.Equal(new int[] {1500, 1200}, grid.times[2]);
			Assert.True(grid.timeSet[4]);
			// Building is not a change, and reading back gives the line unchanged.
			Assert.False(grid.hasChanged);
			Assert.Equal(line, grid.GetTimeCodedLine());
			// Four codes are counted, the two in slot 2 separately.
			Assert.Equal(4, grid.GetTimeCodeString().timeCodes.Length);
			Assert.Equal("kara", EVRIVOTimeCodeString.GetTimeCodeStringFromLine("[00:01:00]ka[00:02:00]ra").text);

			// Pushing from the end backwards gathers the codes in the end slot in time order.
			grid.currentPos = 2;
			// Pushing from slot 2 moves its codes into the end slot, sorted by time: 1200, 1500,
			// then 2000.
			grid.PushTimeCodes();
			Assert.Equal("[00:01:00]kara[00:01:20][00:01:50][00:02:00]", grid.GetTimeCodedLine());
			Assert.True(grid.hasChanged);

			// At the end slot there is no next position, and without codes before it no previous time.
			grid.currentPos = 4;
			Assert.Equal(-1, grid.SnapToNextPos());
			grid.ClearAllTimeCodes();
			Assert.Equal(0, grid.SnapToPreviousTime());

			// A line without codes, and one with a bracket that is no code.
			grid.CreateFromLine("[chorus] la", EVRIVOTimeCodeString.GetTimeCodeStringFromLine("[chorus] la"));
			Assert.Equal("[chorus] la", grid.GetTimeCodedLine());
			// 9 is the index of "l", because "[chorus] " counts as nine characters of text.
			Assert.Equal(9, grid.SnapToNextPos());
		}

		[Fact]
		public void FormatButtonCleansTheText()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			editor.GetTextBox().Text = "Kimi wa  Tomodati   \r\n  indented\r\nLOVE e  o  matsu\r\n\r\n\r\n\r\nend";
			Get<CheckBox>(editor, "DoubleSpaceReturnCheck").Checked = true;
			// With the double-space check set, "Kimi wa  Tomodati" splits at the double space into
			// two lines. Words are lowercased except the all-capital "LOVE". "wa" becomes "ha",
			// "e" becomes "he", "o" becomes "wo", and "ti" becomes "chi".
			Click(editor, "FormatButton_Click");
			Assert.Equal("kimi ha\r\ntomodachi\r\nLOVE he\r\nwo\r\nmatsu\r\n\r\n\r\nend\r\n\r\n", editor.GetTextBox().Text);
		}

		[Fact]
		public void TimeCodedRomajiConversionTurnsParticlesBack()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			editor.GetTextBox().Text = "[00:01:00]ki_mi [00:01:50]ha [00:02:00]he_ya";
			// The lone "ha" becomes "wa" but the "he" inside "he_ya" stays; underscores are
			// dropped, codes kept, and the result goes to the pane.
			Click(editor, "ConvTCRomajiButton_Click");
			Assert.Equal("[00:01:00]kimi [00:01:50]wa [00:02:00]heya", Get<TextBox>(editor, "textBox2").Text);
		}
	}
}
