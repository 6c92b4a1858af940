/*
 * Drives the program through its main window: each case calls Start, which leaves the main form in
 * main. It then fires menu and button handlers by name with Click or Call and reads private
 * controls and fields with Get. A dialog's reply is queued with Answer before the click that shows
 * it, and Pump waits a given number of milliseconds while the player runs. WriteWav's second
 * argument is the length in seconds, as the 10000 ms track bar of a 10 s file shows. The layout
 * case relies on the config that Close writes being read by the next Start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CalraVex.Tests
{
	/// <summary>
	/// Start, window layout, the text editor's file and text tools, the player and the wave form.
	/// </summary>
	public class StartTests : ProgramTest
	{
		/// <summary>
		/// The six forms must all be MDI children of main, while the media viewer is checked as an
		/// owned window instead; of the children, the wave form is shown and the time-shifter
		/// starts hidden.
		/// </summary>
		[Fact]
		public void StartCreatesEveryChildWindow()
		{
			Start();
			Assert.Equal("Soramimi Karaoke Tools", main.Text);
			foreach(Form child in new Form[] {main.mp3Player, main.lyricsDisplayer, main.textEditor, main.projectForm, main.waveForm, main.timeShifter})
			{
				Assert.Same(main, child.MdiParent);
			}
			Assert.True(main.waveForm.Visible);
			Assert.False(main.timeShifter.Visible);
			Assert.True(main.mediaViewer.Visible);
			Assert.Same(main, main.mediaViewer.Owner);
			// The status bar is a private field, reached through Get by its name.
			Assert.Equal("Done loading projects", Get<StatusBar>(main, "statusBar").Text);
		}

		[Fact]
		public void LayoutSurvivesARestartAndResetViewsPutsItBack()
		{
			Start();
			// Taken from a fresh start, before any change, so it is what Reset View must bring
			// back.
			Rectangle defaultBounds = main.textEditor.Bounds;
			main.textEditor.SetBounds(40, 50, 600, 400);
			// Close is what writes the layout to ConfigPath, and the next Start reads it back.
			main.Close();
			Assert.True(File.Exists(ConfigPath));

			Start();
			Assert.Equal(new Rectangle(40, 50, 600, 400), main.textEditor.Bounds);
			// Reset View restores the defaults even though the current layout came from the
			// config.
			Click(main, "menuItemResetView_Click");
			Assert.Equal(defaultBounds, main.textEditor.Bounds);
		}

		[Fact]
		public void OpenPassesFilesWithCapitalsToEditorAndPlayer()
		{
			Start();
			// The upper-case .TXT and .WAV extensions must still reach the editor and the player.
			string txt = Path.Combine(WorkPath, "My Song.TXT");
			File.WriteAllText(txt, "ka_ra_o_ke");
			string wav = WriteWav("Tone.WAV", 2);
			File.WriteAllText(Path.Combine(WorkPath, "Other.doc"), "");
			// The wav is opened before the .doc, so the player still holding the wav afterwards
			// shows the .doc did not replace it; the text file comes last.
			foreach(string path in new string[] {wav, Path.Combine(WorkPath, "Other.doc"), txt})
			{
				// Each reply is consumed by the one file dialog that the next Click shows.
				Answer(FileDialogAnswer(path));
				Click(main, "menuFileOpen_Click");
			}
			Assert.Equal(txt, main.textEditor.textFile.fileName);
			Assert.Equal("ka_ra_o_ke", main.textEditor.GetTextBox().Text);
			// Same instance, not an equal copy: the displayer works on the editor's own text file
			// object.
			Assert.Same(main.textEditor.textFile, main.lyricsDisplayer.textFile);
			Assert.Equal(wav, main.mp3Player.currentFileName);

			// Cancel opens nothing, not even the files chosen last time.
			EVRIVOTextFile opened = main.textEditor.textFile;
			Answer(FileDialogAnswer(null));
			Click(main, "menuFileOpen_Click");
			// Same, not Equal, so reloading the file into a new object would also fail here.
			Assert.Same(opened, main.textEditor.textFile);
		}

		[Fact]
		public void NewSaveAndSaveAsWriteTheEditorsText()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			editor.GetTextBox().Text = "first";
			// The title is the file name, "<untitled>" before any save, with "*" added once the
			// text differs from what was saved.
			Assert.Equal("<untitled>*", editor.Text);

			string path = Path.Combine(WorkPath, "saved.txt");
			Answer(FileDialogAnswer(path));
			Click(main, "menuItemSaveTextFileAs_Click");
			Assert.Equal("first", File.ReadAllText(path));
			// Save As takes the title from the chosen path and drops the star.
			Assert.Equal("saved.txt", editor.Text);

			editor.GetTextBox().Text = "second";
			Assert.Equal("saved.txt*", editor.Text);
			// No reply is queued here, so Ctrl+S in the text box writes to the known path without
			// a dialog.
			Call(editor, "textBox1_KeyDown", editor, new KeyEventArgs(Keys.Control | Keys.S));
			Assert.Equal("second", File.ReadAllText(path));

			// New asks before discarding text: Cancel keeps "second", OK empties the box and
			// resets the title without a star.
			Answer(MessageBoxAnswer(DialogResult.Cancel));
			Click(main, "menuItemNewTextFile_Click");
			Assert.Equal("second", editor.GetTextBox().Text);
			Answer(MessageBoxAnswer(DialogResult.OK));
			Click(main, "menuItemNewTextFile_Click");
			Assert.Equal("", editor.GetTextBox().Text);
			Assert.Equal("<untitled>", editor.Text);

			// Cancel writes nothing and leaves the text changed.
			editor.GetTextBox().Text = "third";
			Answer(FileDialogAnswer(null));
			Click(main, "menuItemSaveTextFileAs_Click");
			// The file still holds the last saved text.
			Assert.Equal("second", File.ReadAllText(path));
			Assert.Equal("<untitled>*", editor.Text);
		}

		[Fact]
		public void KanaButtonsUseTheShippedTable()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			TextBox pane = Get<TextBox>(editor, "textBox2");
			editor.GetTextBox().Text = "karaoke kitte";
			// Splitting fills the side pane, textBox2, with each syllable followed by an
			// underscore: "karaoke kitte" becomes "ka_ra_o_ke_ ki_tte_".
			Click(editor, "ConvertRomajiSepButton_Click");
			Assert.Equal("ka_ra_o_ke_ ki_tte_", pane.Text);
			// Hiragana conversion then replaces the pane's text, "tte" giving a small tsu before
			// te.
			Click(editor, "ConvHiraganaButton_Click");
			Assert.Equal("からおけ きって", pane.Text);
			// Copy moves the pane's text into the main box and empties the pane.
			Click(editor, "CopyTextButton_Click");
			Assert.Equal("からおけ きって", editor.GetTextBox().Text);
			Assert.Equal("", pane.Text);

			// Without the table beside the program the buttons convert nothing.
			File.Delete(Path.Combine(StartupPath, "EVRIVOKanaTable.txt"));
			// The program is restarted so that the new start finds no table file.
			main.Close();
			Start();
			pane = Get<TextBox>(main.textEditor, "textBox2");
			main.textEditor.GetTextBox().Text = "karaoke";
			Click(main.textEditor, "ConvertRomajiSepButton_Click");
			Click(main.textEditor, "ConvHiraganaButton_Click");
			// Neither button puts anything in the pane.
			Assert.Equal("", pane.Text);
		}

		[Fact]
		public void SelectionToolsChangeEveryInstance()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			TextBox box = editor.GetTextBox();
			box.Text = "la la_la\r\nno";
			// "la" at 0 is selected; answering Yes applies the change to every instance, so all
			// three "la" become "LA" while "no" stays.
			box.Select(0, 2);
			Answer(MessageBoxAnswer(DialogResult.Yes));
			Click(editor, "UCaseButton_Click");
			Assert.Equal("LA LA_LA\r\nno", box.Text);

			box.Select(3, 2);
			// With "LA" at 3 selected, Cancel to the same question leaves the text as it was.
			Answer(MessageBoxAnswer(DialogResult.Cancel));
			Click(editor, "LCaseButton_Click");
			Assert.Equal("LA LA_LA\r\nno", box.Text);

			Click(editor, "RemoveUnderscoreButton_Click");
			Assert.Equal("LA LALA\r\nno", box.Text);

			box.Select(0, 2);
			// Ctrl+D deletes every instance of the selected "LA": "LA LALA" loses all three and
			// only the space is left.
			Call(editor, "textBox1_KeyDown", editor, new KeyEventArgs(Keys.Control | Keys.D));
			Assert.Equal(" \r\nno", box.Text);

			Call(editor, "textBox1_KeyDown", editor, new KeyEventArgs(Keys.Control | Keys.A));
			// Ctrl+A selects the whole box, which the paste below then replaces.
			Assert.Equal(box.Text, box.SelectedText);

			Clipboard.SetText("pasted");
			Click(editor, "PasteClipboardButton_Click");
			Assert.Equal("pasted", box.Text);
		}

		[Fact]
		public void TimeCodeToolsWorkOnSelectionOrWholeText()
		{
			Start();
			EVRIVOTextEditor editor = main.textEditor;
			TextBox box = editor.GetTextBox();
			box.Text = "[chorus] [00:01:00]ka[00:01:50]ra[00:02:00]\r\n[00:03:00]o[00:03:50]ke[x]";
			// 43 characters cover the first line up to, not including, "\r\n": 9 for "[chorus] ",
			// three 10-character codes, "ka" and "ra".
			box.Select(0, 43);
			Click(editor, "replaceTimecodesButton_Click");
			// Inside the selection the first two codes become underscores and the last one a line
			// break; "[chorus]" and "[x]" stay as text and the second line is untouched.
			Assert.Equal("[chorus] _ka_ra\r\n\r\n[00:03:00]o[00:03:50]ke[x]", box.Text);
			// An empty selection makes the remover work on the whole text, taking both codes from
			// the second line.
			box.Select(0, 0);
			Click(editor, "removeTimecodeButton_Click");
			Assert.Equal("[chorus] _ka_ra\r\n\r\noke[x]", box.Text);
		}

		[Fact]
		public void PlayerPlaysPausesSeeksAndStops()
		{
			Start();
			Mp3PlayerForm player = main.mp3Player;
			player.OpenMp3(WriteWav("tone.wav", 10));
			// The track bar counts milliseconds, so a 10 s file gives 10000.
			Assert.Equal(10000, Get<TrackBar>(player, "positionTrackBar").Maximum);

			player.Play();
			// After 300 ms the range 150 to 2000 only asks that the position moved forward by a
			// plausible amount.
			Pump(300);
			Assert.True(player.IsPlaying());
			int playing = player.GetMp3Time();
			Assert.InRange(playing, 150, 2000);
			// The title shows the file name, the position and the length, here 0:10:0.
			Assert.StartsWith("tone.wav 0:", player.Text);
			Assert.EndsWith("/0:10:0", player.Text);

			// A second Play while playing pauses, and the position then holds still through 200
			// ms.
			player.Play();
			Assert.True(player.IsPaused());
			int paused = player.GetMp3Time();
			Pump(200);
			Assert.Equal(paused, player.GetMp3Time());

			player.SetMp3Time(7000);
			Assert.Equal(7000, player.GetMp3Time());
			// A seek past the end is clamped: 20000 in a 10000 ms file gives 9999, its last
			// millisecond.
			player.SetMp3Time(20000);
			Assert.Equal(9999, player.GetMp3Time());

			// Arrow and page keys on the track bar seek at once and playback goes on.
			player.Play();
			TrackBar track = Get<TrackBar>(player, "positionTrackBar");
			// Setting Value does not raise Scroll, so the handler is called by hand as a key on
			// the bar would.
			track.Value = 5000;
			Call(player, "positionTrackBar_Scroll", track, EventArgs.Empty);
			Assert.False(player.IsPaused());
			// The seek lands at 5000 and playback continues, so a little time may pass before the
			// read.
			Assert.InRange(player.GetMp3Time(), 5000, 5300);

			player.Stop();
			// Stop rewinds to 0 and puts the button label back to "Play".
			Assert.Equal(0, player.GetMp3Time());
			Assert.Equal("Play", Get<Button>(player, "PlayButton").Text);
		}

		[Fact]
		public void SpeedVolumeAndNormalizeDriveTheChannelAndEffects()
		{
			Start();
			Mp3PlayerForm player = main.mp3Player;
			player.OpenMp3(WriteWav("tone.wav", 10));
			// The two FMOD effects are private fields of the player, read by name.
			FMOD.DSP normalize = Get<FMOD.DSP>(player, "dspNormalize");
			FMOD.DSP pitch = Get<FMOD.DSP>(player, "dspPitchShift");
			bool active = false;
			normalize.getActive(ref active);
			// Normalizing is on as soon as a file opens, and clearing the check box turns the
			// effect off.
			Assert.True(active);
			Get<CheckBox>(player, "NormalizeCheckbox").Checked = false;
			normalize.getActive(ref active);
			Assert.False(active);

			// Two Plays leave the channel paused, so the seek and the speed changes happen without
			// time passing.
			player.Play();
			player.Play();
			player.SetMp3Time(1000);
			player.Slower();
			player.Slower();
			// Two Slower steps reach a divisor of 2, and with pitch fixing on the pitch-shift
			// effect is active.
			Assert.Equal("Speed / 2", Get<Label>(player, "speedLabel").Text);
			pitch.getActive(ref active);
			Assert.True(active);
			Get<CheckBox>(player, "NoFixPitchCheckbox").Checked = true;
			pitch.getActive(ref active);
			Assert.False(active);
			player.Play();
			Pump(400);
			// At half speed, 400 ms of waiting moves the position about 200 ms, from 1000 to near
			// 1200, hence 1150 to 1450.
			Assert.InRange(player.GetMp3Time(), 1150, 1450);
			// A new channel plays at the speed the bar shows, with its pitch fix.
			player.Stop();
			Get<CheckBox>(player, "NoFixPitchCheckbox").Checked = false;
			// Stop then Play makes a new channel from 0 that must take the speed and the pitch fix
			// again: 600 ms at half speed is about 300 ms, hence 200 to 450.
			player.Play();
			pitch.getActive(ref active);
			Assert.True(active);
			Pump(600);
			Assert.InRange(player.GetMp3Time(), 200, 450);

			player.VolumeUp();
			Assert.Equal("Volume 60%", Get<Label>(player, "volumeLabel").Text);
			FMOD.Channel channel = Get<FMOD.Channel>(player, "channel");
			float volume = 0;
			channel.getVolume(ref volume);
			// The label's 60% is the channel's volume of 0.6.
			Assert.Equal(0.6f, volume);

			// A file at 48000 Hz plays at the speed the bar shows too.
			player.Stop();
			// The third WriteWav argument is the sample rate, and the speed divisor of 2 still
			// holds.
			player.OpenMp3(WriteWav("tone48.wav", 10, 48000));
			player.Play();
			int start = player.GetMp3Time();
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			Pump(1000);
			// Sound time gained per wall-clock time, times 100, must be about 50: for example 500
			// ms of sound in 1000 ms gives 50.
			Assert.InRange((player.GetMp3Time() - start) * 100 / clock.ElapsedMilliseconds, 48, 52);
		}

		[Fact]
		public void WaveFormDrawsTheOpenedSoundsSamples()
		{
			Start();
			main.mp3Player.OpenMp3(WriteWav("tone.wav", 2));
			// Opening a file hands the same FMOD sound object to the wave form.
			Assert.Same(Get<FMOD.Sound>(main.mp3Player, "sound"), main.waveForm.sound);
			// The timer tick is what reads the samples, so it runs once before painting.
			Call(main.waveForm, "timer1_Tick", null, EventArgs.Empty);
			using(Bitmap bitmap = new Bitmap(200, 200))
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					// Paints into a 200 by 200 bitmap, then counts pixels of the wave colour in
					// its left half.
					Call(main.waveForm, "EVRIVOWaveForm_Paint", main.waveForm, new PaintEventArgs(g, new Rectangle(0, 0, 200, 200)));
				}
				int drawn = 0;
				for(int x = 0; x < 100; x++)
				{
					for(int y = 0; y < 200; y++)
					{
						if(bitmap.GetPixel(x, y).ToArgb() == Color.FromArgb(120, 200, 160).ToArgb())
						{
							drawn++;
						}
					}
				}
				Assert.True(drawn > 0);
			}

			// A 1 s mp3 of a tone is read at the play position in 10 ms steps up to its end; what
			// is read is the tone, not the silence of a decoder that starts cold at each seek.
			main.mp3Player.OpenMp3(Path.Combine(DataPath, "song.mp3"));
			main.mp3Player.Play();
			int loud = 0;
			for(int ms = 0; ms <= 1000; ms += 10)
			{
				main.mp3Player.SetMp3Time(ms);
				Call(main.waveForm, "timer1_Tick", null, EventArgs.Empty);
				// peakdata holds the samples read on the tick; a value above 10000 marks a loud
				// step, and more than 90 of the 101 steps from 0 to 1000 must be loud.
				if(Array.Exists(Get<short[]>(main.waveForm, "peakdata"), sample => sample > 10000))
				{
					loud++;
				}
			}
			Assert.True(loud > 90);
		}
	}
}
