/*
 * Shows lyric lines that carry per-character time codes, and lets the user stamp those times from
 * an mp3 player while it plays. A timer calls UpdateLyrics, which repaints the form whenever the
 * playback time falls inside a timed line. Painting draws every visible row, highlights the edit
 * line, underlines the line being sung in proportion to the time between its surrounding codes,
 * and records it as lastActiveLine. Keys move the cursor (editLine, editPosition), drive the
 * player and, in edit mode, set, clear, push, split or combine time codes. Split and combine
 * rewrite the text editor's textbox and rebuild the grids from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;






using KanaConversion;

using WMPLib;

namespace CalraVex
{
	public class EVRIVOLyricsDisplayer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns the lyric timer, so Dispose releases it with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created in the Load handler; its height is the row height, and rows are spaced 1.5 times
		/// that apart.
		/// </summary>
		private System.Drawing.Font		font;
		/// <summary>
		/// MeasureTrailingSpaces keeps a measured prefix that ends in spaces at its full width;
		/// GetStringRect replaces its measurable ranges on every call.
		/// </summary>
		private System.Drawing.StringFormat stringFormat;
		/// <summary>
		/// Its lines and timeCodeGrid are indexed in parallel; while it is null nothing is drawn
		/// and keys that need lyrics are ignored.
		/// </summary>
		public EVRIVOTextFile		textFile = null;

		private System.Windows.Forms.Timer lyricTimer;

		/// <summary>
		/// When false, the timing keys are ignored and painting moves editLine to the sung line.
		/// </summary>
		public bool editMode = true;
		public Mp3PlayerForm mp3Player;
		public EVRIVOTextEditor textEditor;
		/// <summary>
		/// Index of the row holding the cursor; painting keeps it near the vertical middle of the
		/// form.
		/// </summary>
		private int	editLine = 0;
		/// <summary>
		/// Written by painting: the last row whose set time codes enclose the playback time.
		/// </summary>
		private int lastActiveLine = 0;
		/// <summary>
		/// Character slot in the edit line, kept between 0 and the line length by SetEditPosition
		/// and copied into the grid's currentPos.
		/// </summary>
		private int editPosition = 0;
		/// <summary>
		/// Set by Ctrl+Space so the space KeyPress that follows only clears the flag instead of
		/// also stamping a time.
		/// </summary>
		private bool pushedTimeCodes = false;

		public EVRIVOLyricsDisplayer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// User painting with double buffering stops flicker under the timer's frequent
			// repaints.
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVRIVOLyricsDisplayer));
			this.lyricTimer = new System.Windows.Forms.Timer(this.components);
			// 
			// lyricTimer
			// 
			this.lyricTimer.Enabled = true;
			this.lyricTimer.Interval = 1;
			this.lyricTimer.Tick += new System.EventHandler(this.lyricTimer_Tick);
			// 
			// EVRIVOLyricsDisplayer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.ClientSize = new System.Drawing.Size(480, 501);
			this.ControlBox = false;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EVRIVOLyricsDisplayer";
			this.Text = "Lyrics Displayer";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EVRIVOLyricsDisplayer_KeyDown);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.EVRIVOLyricsDisplayer_Paint);
			this.Resize += new System.EventHandler(this.EVRIVOLyricsDisplayer_Resize);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EVRIVOLyricsDisplayer_KeyPress);
			this.Enter += new System.EventHandler(this.EVRIVOLyricsDisplayer_Enter);
			this.Load += new System.EventHandler(this.EVRIVOLyricsDisplayer_Load);
			this.Activated += new System.EventHandler(this.EVRIVOLyricsDisplayer_Activated);
		}

		
		private void EVRIVOLyricsDisplayer_Load(object sender, System.EventArgs e)
		{
			font = new Font( "Courier", 16);
			stringFormat = new System.Drawing.StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
		}

		/// <summary>
		/// With editing off and editLine behind the sung line, every row is processed, including
		/// rows scrolled above the top, so that the sung row is found and FocusActiveLine can
		/// follow it.
		/// </summary>
		private void EVRIVOLyricsDisplayer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			
			if(textFile != null)
			{
				if(!editMode && editLine != lastActiveLine)
				{
					DrawTextFileTag(g, true);
				}
				else
				{
					DrawTextFileTag(g, false);
				}
			}
			
		}

		private void DrawTextFileTag(Graphics g, bool forceDraw)
		{
			if(textFile == null)
			{
				return;
			}
			if(textFile.lines == null)
			{
				return;
			}
			float		x = 5, y = 5;
			float		w = 1000, h = 2000;
			
			// Shifts the rows so the edit row sits near mid-form: with Height 501, font height 20
			// and editLine 3, y = 5 + 250 - 4*20*1.5 = 135, and row 3 lands at 135 + 3*30 = 225.
			y += this.Height/2 - (editLine+1)*font.Height*1.5f;

			RectangleF	layoutRect = new RectangleF(x, y, w, h);
			RectangleF	itemRect = GetStringRect(" ", font, layoutRect, stringFormat, g);
			float		inc = font.Height;
			PointF[]	trianglePts = new PointF[3];

			// Unlike UpdateLyrics, the time is read even when the player is not playing.
			int mp3Time = 0;
			if(mp3Player != null)
			{
				mp3Time = mp3Player.GetMp3Time();
			}

			int	count = textFile.lines.Length;
			for(int i=0; i<count; i++)
			{
				// Rows more than one spacing above the top are skipped unless forced, but their Y
				// still advances below.
				if(layoutRect.Y > -font.Height*1.5f || forceDraw == true)
				{
					string line = textFile.timeCodeGrid[i].GetLineOnly();
					int prevTime = -1;
                    int nextTime = -1;
					int nextPos = -1;
					float prevX = 0;
					float nextX = 0;
					string s;
					// Slots run from 0 to the line length inclusive, so a time can sit before any
					// character or after the last one.
					int j, m=line.Length+1;
					// Slot j's x position is the right edge of the first j characters. prevTime
					// ends as the latest set time below mp3Time, and nextTime as the first set
					// time above it, where the scan stops. For example, with 1000 at slot 0, 2000
					// at slot 5 and mp3Time 1500, prev is at the left edge and next is after five
					// characters, with nextPos 5. A time equal to mp3Time counts as neither.
					for(j=0; j<m; j++)
					{
						if(textFile.timeCodeGrid[i].timeSet[j])
						{
							s = line.Substring(0, j);
							itemRect = GetStringRect(s, font, layoutRect, stringFormat, g);

							if(mp3Time > textFile.timeCodeGrid[i].times[j][0])
							{
								prevTime = textFile.timeCodeGrid[i].times[j][0];
								prevX = itemRect.X+itemRect.Width;
							}
						
							if(nextTime == -1 && 
								mp3Time < textFile.timeCodeGrid[i].times[j][0])
							{
								nextTime = textFile.timeCodeGrid[i].times[j][0];
								nextX = itemRect.X+itemRect.Width;
								nextPos = j;
								break;
							}
						}
					}
					if(i == editLine)
					{
						SolidBrush brush = new SolidBrush(Color.FromArgb(0, 0, 128));
						g.FillRectangle(brush, 0, layoutRect.Y, Width, font.Height);
						brush.Dispose();
					}

					// Only a row whose codes enclose the playback time gets the dimmer row fill
					// and the underline.
					if(prevTime != -1 && nextTime != -1 &&
						mp3Time > prevTime && mp3Time < nextTime)
					{
						if(i!=editLine)
						{
							SolidBrush brush = new SolidBrush(Color.FromArgb(0, 0, 80));
							g.FillRectangle(brush, 0, layoutRect.Y, Width, font.Height);
							brush.Dispose();
						}
						// With prev 1000, next 2000 and time 1500, percent is 0.5, so the
						// underline ends halfway between the two slot positions. It runs along the
						// bottom of the rectangle last measured, which is the next slot's.
						float percent = (float)(mp3Time-prevTime)/(float)(nextTime-prevTime);
						float currentX = prevX + percent*(nextX-prevX);
						g.DrawLine(Pens.LightBlue, itemRect.X, itemRect.Y+itemRect.Height, currentX, itemRect.Y+itemRect.Height);
					}

					// Draw a vertical cursor on the current line at the position of the character that will have its
					// time set next
					if(i == editLine)
					{
						g.DrawLine(Pens.DarkGray, 0, layoutRect.Y, Width, layoutRect.Y);
						g.DrawLine(Pens.DarkGray, 0, layoutRect.Y + font.Height + 1, Width, layoutRect.Y + font.Height + 1);
						// A cursor at slot 0, or on an empty line, is drawn at the left edge of
						// the row.
						if(line.Length > 0 && editPosition > 0)
						{
							if(editPosition < line.Length)
							{
								itemRect = GetStringRect(line.Substring(0, editPosition), font, layoutRect, stringFormat, g);
							}
							else
							{
								itemRect = GetStringRect(line, font, layoutRect, stringFormat, g);
							}

							g.DrawLine(Pens.DarkGray, itemRect.X+itemRect.Width, itemRect.Y, itemRect.X+itemRect.Width, itemRect.Y+font.Height);
						}
						else
						{
							g.DrawLine(Pens.DarkGray, layoutRect.X, layoutRect.Y, layoutRect.X, layoutRect.Y + font.Height);
						}
					}

					// The whole line is drawn gray, then its first nextPos characters are drawn
					// white over it to show the part already sung.
					if(prevTime != -1 && nextTime != -1)
					{
						g.DrawString(line, font, Brushes.Gray, layoutRect, stringFormat);
						g.DrawString(line.Substring(0, nextPos), font, Brushes.White, layoutRect, stringFormat);
						lastActiveLine = i;
						// editLine takes effect on the next paint, since this row's position has
						// already been computed.
						if(editMode == false)
						{
							FocusActiveLine();
						}
					}
					else
					{
						g.DrawString(line, font, Brushes.Gray, layoutRect, stringFormat);
					}

					// Marks each set slot with a small light-gray triangle at the bottom of its x
					// position.
					for(j=0; j<m; j++)
					{
						if(textFile.timeCodeGrid[i].timeSet[j])
						{
							s = line.Substring(0, j);
							itemRect = GetStringRect(s, font, layoutRect, stringFormat, g);
							trianglePts[0].X = itemRect.X+itemRect.Width;
							trianglePts[0].Y = itemRect.Y+itemRect.Height-4;
							trianglePts[1].X = itemRect.X+itemRect.Width;
							trianglePts[1].Y = itemRect.Y+itemRect.Height;
							trianglePts[2].X = itemRect.X+itemRect.Width-4;
							trianglePts[2].Y = itemRect.Y+itemRect.Height;
							g.FillPolygon(Brushes.LightGray, trianglePts);

							if(mp3Time > textFile.timeCodeGrid[i].times[j][0])
							{
								prevTime = textFile.timeCodeGrid[i].times[j][0];
								prevX = itemRect.X+itemRect.Width;
							}
						
							if(nextTime == -1 && 
								mp3Time < textFile.timeCodeGrid[i].times[j][0])
							{
								nextTime = textFile.timeCodeGrid[i].times[j][0];
								nextX = itemRect.X+itemRect.Width;
								nextPos = j;
								break;
							}
						}
					}
				}
				// Rows step by 1.5 font heights, and drawing stops once a row starts below the
				// form.
				layoutRect.Y += inc*1.5f;
				if(layoutRect.Y > Height)
				{
					return;
				}
			}
		}

		/// <summary>
		/// An out-of-range line index or a missing file leaves the cursor unchanged. pos is clamped
		/// to 0..line length, so End's 9999 becomes the line length.
		/// </summary>
		public void SetEditPosition(int lineIndex, int pos)
		{
			if(textFile != null)
			{
				if(lineIndex > -1 && lineIndex < textFile.lines.Length)
				{
					if(pos < 0)
					{
						pos = 0;
					}
					if(pos > textFile.timeCodeGrid[lineIndex].GetLineOnly().Length)
					{
						pos = textFile.timeCodeGrid[lineIndex].GetLineOnly().Length;
					} 
					editPosition = pos;
					textFile.timeCodeGrid[lineIndex].currentPos = editPosition;
				}
			}
		}


		/// <summary>
		/// Returns the layout bounds of the whole string drawn from layoutRect's origin; its right
		/// edge is the x position after s. An empty string is measured as one space and then given
		/// zero width, so it keeps the row's Y and height with its right edge at the start. It
		/// overwrites the measurable ranges of the passed StringFormat.
		/// </summary>
		public RectangleF GetStringRect(string s, Font stringFont, RectangleF layoutRect, StringFormat stringFormat, Graphics g)
		{
			bool bZeroLength = false;
			if(s.Length == 0)
			{
				s = " ";
				bZeroLength = true;
			}

			CharacterRange[] characterRanges = {new CharacterRange(0, s.Length)};
			stringFormat.SetMeasurableCharacterRanges(characterRanges);

			Region[] stringRegions = new Region[1];
			stringRegions = g.MeasureCharacterRanges(s, stringFont, layoutRect, stringFormat);

			RectangleF rectF = stringRegions[0].GetBounds(g);

			if(bZeroLength == true)
			{
				rectF.Width = 0;
			}
			return rectF;
		}

		/// <summary>
		/// Puts editLine and lastActiveLine back to the first row and repaints.
		/// </summary>
		public void SetTextFile(EVRIVOTextFile inTextFile)
		{
			textFile = inTextFile;
			Reset();
		}

		/// <summary>
		/// Repaints only when needed. For each row it scans set slots in order and calls Invalidate
		/// once one slot is already passed and a later one is not yet reached, that is, when the
		/// time is inside that row. The same test at 100 before the current time keeps repainting
		/// briefly after playback leaves a row, so its final state gets drawn.
		/// </summary>
		private void UpdateLyrics()
		{
			if(textFile == null)
			{
				return;
			}
			if(textFile.lines == null)
			{
				return;
			}

			int mp3Time = 0;
			// A stopped player counts as time 0.
			if(mp3Player != null && mp3Player.IsPlaying())
			{
				mp3Time = mp3Player.GetMp3Time();
			}

			int invalidateOffset = 100;
			int invalidateTime = mp3Time - invalidateOffset;

			int	count = textFile.lines.Length;
			for(int i=0; i<count; i++)
			{
				string line = textFile.timeCodeGrid[i].GetLineOnly();

				bool isActiveLine = false;
				bool isOldActiveLine = false;
				int j, m=line.Length+1;
				for(j=0; j<m; j++)
				{
					if(textFile.timeCodeGrid[i].timeSet[j])
					{
						if(isActiveLine == false)
						{
							if(mp3Time > textFile.timeCodeGrid[i].times[j][0])
							{
								isActiveLine = true;
							}
						}
						else
						{
							if(mp3Time < textFile.timeCodeGrid[i].times[j][0])
							{
								Invalidate();
								break;
							}
						}

						if(isOldActiveLine == false)
						{
							if(invalidateTime > textFile.timeCodeGrid[i].times[j][0])
							{
								isOldActiveLine = true;
							}
						}
						else
						{
							if(invalidateTime < textFile.timeCodeGrid[i].times[j][0])
							{
								Invalidate();
								break;
							}
						}

					}
				}
			}
			// Following mode needs a repaint whenever the cursor lags the sung row.
			if(editMode == false && editLine != lastActiveLine)
			{
				Invalidate();
			}
		}

		private void lyricTimer_Tick(object sender, System.EventArgs e)
		{
			UpdateLyrics();
		}

		private void EVRIVOLyricsDisplayer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// With no lyrics loaded there is no line to move in or time, so the keys are ignored.
			if(textFile == null  ||  textFile.lines == null)
			{
				return;
			}
			// Navigation works whether or not edit mode is on.
			switch(e.KeyCode)
			{
				case Keys.Up:
					if(editLine > 0)
					{
						editLine--;
						SetEditPosition(editLine, 0);
						Invalidate();
					}
					break;
				case Keys.Down:
					if(textFile != null)
					{
						if(editLine < textFile.lines.Length-1)
						{
							editLine++;
							SetEditPosition(editLine, 0);
							Invalidate();
						}
					}
					break;
				
				case Keys.PageUp:
					if(textFile != null)
					{
						// PageUp and PageDown move 10 rows and clamp at the ends: with 25 lines,
						// PageDown from row 20 lands on 24.
						if(editLine > 9)
						{
							editLine-=10;
						}
						else
						{
							editLine=0;
						}
						SetEditPosition(editLine, 0);
						Invalidate();
					}
					break;
				
				case Keys.PageDown:
					if(textFile != null)
					{
						if(editLine < textFile.lines.Length-10)
						{
							editLine+=10;
						}
						else
						{
							editLine=textFile.lines.Length-1;
						}
						SetEditPosition(editLine, 0);
						Invalidate();
					}
					break;

				case Keys.Left:
					SetEditPosition(editLine, editPosition-1);
					Invalidate();
					e.Handled = true;
					break;

				case Keys.Right:
					SetEditPosition(editLine, editPosition+1);
					Invalidate();
					e.Handled = true;
					break;

				case Keys.Home:
					SetEditPosition(editLine, 0);
					Invalidate();
					e.Handled = true;
					break;

				case Keys.End:
					SetEditPosition(editLine, 9999);
					Invalidate();
					e.Handled = true;
					break;

				// F jumps the cursor row to the row last found being sung.
				case Keys.F:
					FocusActiveLine();
					Invalidate();
					e.Handled = true;
					break;
			}

			if(editMode == false)
			{
				return;
			}
			// A rebuild of the text makes new grids, so the cursor is handed on before a key acts.
			SetEditPosition(editLine, editPosition);

			// Ctrl+Delete clears all codes on the row, Shift+Delete joins it with the next row,
			// and plain Delete clears the code at the cursor.
			switch(e.KeyCode)
			{
				case Keys.Delete:
					if(textFile != null)
					{
						if(e.Control)
						{
							textFile.timeCodeGrid[editLine].ClearAllTimeCodes();
						}
						else if(e.Shift)
						{
							CombineLines(editLine);
						}
						else
						{
							textFile.timeCodeGrid[editLine].ClearCurrentTimeCode();
						}
					}
					Invalidate();
					e.Handled = true;
					break;

				case Keys.Back:
					if(e.Shift)
					{
						// Shift+Backspace joins the previous row onto this one; on row 0
						// CombineLines gets -1 and does nothing.
						CombineLines(editLine-1);
						e.Handled = true;
					}
					else
					{
						ClearTimeCode();
						Invalidate();
						e.Handled = true;
					}
					break;

				case Keys.Enter:
					// Shift+Enter splits the row at the cursor, while plain Enter stamps a time at
					// the row's end.
					if(e.Shift)
					{
						e.Handled = true;
						SplitLine();
					}
					else
					{
						SetTimeCodeAtEnd();
						Invalidate();
						e.Handled = true;
					}
					break;

				case Keys.Space:
					if(e.Control)
					{
						textFile.timeCodeGrid[editLine].PushTimeCodes();
						e.Handled = true;
						Invalidate();
						pushedTimeCodes = true;
					}
					break;
			}
		}

		private void EVRIVOLyricsDisplayer_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Player keys work in either mode and each needs a player. [ and ] move the time by
			// 2500, and / and * call Slower and Faster.
			switch(e.KeyChar)
			{
				case '[':
					if(mp3Player != null)
					{
						mp3Player.SetMp3Time(mp3Player.GetMp3Time()-2500);
					}
					Invalidate();
					break;

				case ']':
					if(mp3Player != null)
					{
						mp3Player.SetMp3Time(mp3Player.GetMp3Time()+2500);
					}
					Invalidate();
					break;

				case 'p':
					if(mp3Player != null)
					{
						mp3Player.Play();
					}
					Invalidate();
					break;
				case 'P':
					if(mp3Player != null)
					{
						mp3Player.Play();
					}
					Invalidate();
					break;
				
				case 's':
					if(mp3Player != null)
					{
						mp3Player.Stop();
					}
					Invalidate();
					break;
				case 'S':
					if(mp3Player != null)
					{
						mp3Player.Stop();
					}
					Invalidate();
					break;

				case '+':
					if(mp3Player != null)
					{
						mp3Player.VolumeUp();
					}
					break;
				case '=':
					if(mp3Player != null)
					{
						mp3Player.VolumeUp();
					}
					break;
				
				case '-':
					if(mp3Player != null)
					{
						mp3Player.VolumeDown();
					}
					break;

				case '/':
					if(mp3Player != null)
					{
						mp3Player.Slower();
					}
					break;
				case '*':
					if(mp3Player != null)
					{
						mp3Player.Faster();
					}
					break;

				case '\\':
					// Seeking needs a player and loaded lyrics.
					if(mp3Player != null  &&  textFile != null  &&  textFile.lines != null)
					{
						FocusMp3ToEditLine();
					}
					Invalidate();
					e.Handled = true;
					break;
			}

			// The timing keys below need edit mode and loaded lyrics.
			if(editMode == false  ||  textFile == null  ||  textFile.lines == null)
			{
				return;
			}
			// A rebuild of the text makes new grids, so the cursor is handed on before a key acts.
			SetEditPosition(editLine, editPosition);

			switch(e.KeyChar)
			{
				// Stamping happens on KeyPress, so the Ctrl+Space push handled in KeyDown is
				// skipped here through pushedTimeCodes.
				case ' ':
					if(pushedTimeCodes == false)
					{
						SetTimeCode();
						Invalidate();
					}
					else
					{
						pushedTimeCodes = false;
					}
					break;
			}
		}

		/// <summary>
		/// After clearing, the cursor goes to the slot SnapToPreviousTime returns, clamped by
		/// SetEditPosition.
		/// </summary>
		public void ClearTimeCode()
		{
			if(textFile != null)
			{
				textFile.timeCodeGrid[editLine].ClearCurrentTimeCode();
				int snapPos = textFile.timeCodeGrid[editLine].SnapToPreviousTime();
				SetEditPosition(editLine, snapPos);
			}
		}

		/// <summary>
		/// Moves the cursor to the slot after the last character, then stamps there.
		/// </summary>
		public void SetTimeCodeAtEnd()
		{
			if(textFile != null && mp3Player != null)
			{
				SetEditPosition(editLine, 9999);
				SetTimeCode();
			}
		}
		
		/// <summary>
		/// Stamps only while the player is playing, using a time 50 earlier than the player's, and
		/// then moves the cursor on.
		/// </summary>
		public void SetTimeCode()
		{
			if(textFile != null && mp3Player != null)
			{
				if(mp3Player.IsPlaying())
				{
					int tickSize = 50;
					int mp3Time = mp3Player.GetMp3Time()-tickSize;
					
					bool timeSetViaCopy = false;
					// At slot 0 the nearest earlier row with identical text is looked for, and its
					// whole pattern is copied, shifted so that its first set time lands on the
					// stamp time. For example, 1000, 1400 and 1900 with a stamp at 5000 give diff
					// 4000 and 5000, 5400 and 5900.
					if(editPosition == 0)
					{
						int i;
						for(i=editLine-1; i>-1; i--)
						{
							if(textFile.timeCodeGrid[editLine].GetLineOnly() == textFile.timeCodeGrid[i].GetLineOnly())
							{
								int diff = 0;
								int j, m=textFile.timeCodeGrid[editLine].GetLineOnly().Length+1;
								for(j=0; j<m; j++)
								{
									if(textFile.timeCodeGrid[i].timeSet[j])
									{
										if(diff == 0)
										{
											diff = mp3Time - textFile.timeCodeGrid[i].times[j][0];
										}
										textFile.timeCodeGrid[editLine].currentPos = j;
										textFile.timeCodeGrid[editLine].SetTimeCode(textFile.timeCodeGrid[i].times[j][0]+diff);
									}
								}
								timeSetViaCopy = true;
								// Copying moved currentPos around, so it is put back before the
								// snap below. The nearest identical line is the one copied.
								textFile.timeCodeGrid[editLine].currentPos = editPosition;
								break;
							}
						}
					}

					if(timeSetViaCopy == false)
					{
						textFile.timeCodeGrid[editLine].SetTimeCode(mp3Time);
					}
					// When SnapToNextPos returns -1, the cursor moves to the start of the next
					// row, or to slot 0 of the last row if there is no next row.
					int snapPos = textFile.timeCodeGrid[editLine].SnapToNextPos();
					if(snapPos > -1)
					{
						SetEditPosition(editLine, snapPos);
					}
					else
					{
						if(editLine < textFile.lines.Length-1)
						{
							editLine++;
						}
						SetEditPosition(editLine, 0);
					}
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Called by paint in following mode and by the F key; the row is drawn there on the next
		/// paint.
		/// </summary>
		public void FocusActiveLine()
		{
			editLine = lastActiveLine;
		}

		/// <summary>
		/// Seeks to 10 before the first time of the nearest row, at or above the edit row, whose
		/// slot 0 has a time, floored at 0. If no such row exists, the player is not moved.
		/// </summary>
		public void FocusMp3ToEditLine()
		{
			int i;
			for(i=editLine; i>-1; i--)
			{
				if(textFile.timeCodeGrid[i].timeSet[0])
				{
					int newMp3Time = textFile.timeCodeGrid[i].times[0][0]-10;
					if(newMp3Time < 0)
					{
						newMp3Time = 0;
					}
					mp3Player.SetMp3Time(newMp3Time);
					return;
				}
			}
		}

		public void Reset()
		{
			// editPosition is left as it is.
			editLine = 0;
			lastActiveLine = 0;
			Invalidate();
		}

		/// <summary>
		/// Arrow keys are marked as input keys so they reach KeyDown instead of moving focus
		/// between controls.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch(keyData)
			{
				case Keys.Up:
					return true;
				case Keys.Down:
					return true;
				case Keys.Left:
					return true;
				case Keys.Right:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}

		private void EVRIVOLyricsDisplayer_Enter(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		private void EVRIVOLyricsDisplayer_Resize(object sender, System.EventArgs e)
		{
			// The vertical centring depends on Height, so a resize needs a repaint.
			Invalidate();
		}
		
		private void SplitLine()
		{
			if(textFile.lines == null  ||  textFile.lines.Length < editLine)
			{
				return;
			}
			 
			// Update the textfile before proceeding.
			textEditor.UpdateTextFileFromTimeCodeGrid();

			// Find the character position in the master textbox to insert the split char.
			int insPos = 0;
			// The textbox holds each row's time-coded text followed by a two-character line break.
			// Inside the row, each character counts 1 and each time at its slot counts 10 more.
			// For example, cursor slot 3 with one time at slot 0 gives 1+10+1+1 = 13 characters
			// into the row.
			int i;
			for(i=0; i<editLine; i++)
			{
				insPos += textFile.timeCodeGrid[i].GetTimeCodedLine().Length + 2;
			}
			for(i=0; i<editPosition; i++)
			{
				insPos += 1;
				if(textFile.timeCodeGrid[editLine].timeSet[i])
				{
					insPos += textFile.timeCodeGrid[editLine].times[i].Length*10;
				}
			}

			// Get a handle to the textbox in the EVRIVOTextEditor.
			TextBox textBox = textEditor.GetTextBox();

			// Insert the split char.
			textBox.Text = textBox.Text.Insert(insPos, "\r\n");

			// Remove any spaces introduced by the split.
			textBox.Text = StringUtils.TrimLines(textBox.Text);

			// Split the textbox text up into lines, but dont set the time codes yet.
			textFile.InitializeTimeCodes();

			// Recalculate the positions to copy the timecode...
			insPos = 0;
			// The offset is recomputed from the rebuilt grids because the earlier text has
			// changed.
			for(i=0; i<editLine; i++)
			{
				insPos += textFile.timeCodeGrid[i].GetTimeCodedLine().Length + 2;
			}
			for(i=0; i<editPosition; i++)
			{
				insPos += 1;
				if(textFile.timeCodeGrid[editLine].timeSet[i])
				{
					insPos += textFile.timeCodeGrid[editLine].times[i].Length*10;
				}
			}

			// Scroll past the split char.
			insPos +=2;

			// Select the next phrase.
			textBox.SelectionStart = insPos;
			// Selects the new next row's time-coded text and replaces it with TrimTimeCodedLine's
			// result.
			textBox.SelectionLength = textFile.timeCodeGrid[editLine+1].GetTimeCodedLine().Length;

			// Remove the timecodes.
			textBox.SelectedText = StringUtils.TrimTimeCodedLine(textBox.SelectedText);

			// Split the textbox text up into lines, but dont set the time codes yet.
			textFile.InitializeTimeCodes();

			// Finish off the focus so editing can continue from a sane position.
			editPosition = textFile.timeCodeGrid[editLine].GetLineOnly().Length;
			// The cursor goes to the end of the first half, so a time copied from the next row's
			// slot 0 is stamped after its last character.
			textFile.timeCodeGrid[editLine].currentPos = editPosition;

			// If there was a timecode for the following phrase, copy it to the end of the
			// phrase before the split.
			if(textFile.timeCodeGrid[editLine+1].timeSet[0])
			{
				textFile.timeCodeGrid[editLine].SetTimeCode(textFile.timeCodeGrid[editLine+1].times[0][0]);
			}

			Invalidate();
		}
		
		public void CombineLines(int index)
		{
			// Both row index and row index+1 must exist.
			if(textFile.lines == null  ||  index < 0  ||   textFile.lines.Length < index+2)
			{
				return;
			}
			 
			// Update the textfile before proceeding.
			textEditor.UpdateTextFileFromTimeCodeGrid();

			// Find the character position in the master textbox of the line break to remove.
			int insPos = 0;
			int i;
			// The offset to the end of row index uses the same layout as SplitLine: each earlier
			// row's time-coded text plus two characters for its line break.
			for(i=0; i<index; i++)
			{
				insPos += textFile.timeCodeGrid[i].GetTimeCodedLine().Length + 2;
			}
			insPos += textFile.timeCodeGrid[index].GetTimeCodedLine().Length;

			// Get a handle to the textbox in the EVRIVOTextEditor.
			TextBox textBox = textEditor.GetTextBox();

			// Select the the new line char.
			textBox.SelectionStart = insPos;
			textBox.SelectionLength = 2;

			// Delete the newline char.
			textBox.SelectedText = " ";

			// The cursor row is checked against the line count as it stands after the textbox
			// edit.
			if(editLine > textFile.lines.Length-1)
			{
				editLine--;
			}
			Invalidate();
		}
		
		private void EVRIVOLyricsDisplayer_Activated(object sender, System.EventArgs e)
		{
			Invalidate();
		}
	}
}
