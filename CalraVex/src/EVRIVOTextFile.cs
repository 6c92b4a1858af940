/*
 * Holds a lyrics text with its time codes. InitializeTimeCodes splits the text into lines and
 * builds, for each line, a parsed code string and an editable grid at the same index. Grid edits
 * reach the lines through UpdateLineFromTimeCodeGrid and the text through UpdateTextFromLines;
 * both must run before SaveTextFile, which writes only text.
 */
using System;
using System.IO;


namespace CalraVex {

	public class EVRIVOTextFile {
		public string fileName = "";
		public string text = "";

		public string[] lines;
		public EVRIVOTimeCodeString[] timeCodeStrings;

		bool linesChanged = false;

		public EVRIVOTimeCodeGrid[] timeCodeGrid;

		public EVRIVOTextFile() {
		}

		public void SplitLines() {
			string txt = text;
			// Folding CRLF to LF keeps carriage returns off the split lines.
			txt = txt.Replace("\r\n", "\n");
			lines = txt.Split('\n');
		}

		public void InitializeTimeCodes() {
			SplitLines();
			timeCodeStrings = new EVRIVOTimeCodeString[lines.Length];
			timeCodeGrid = new EVRIVOTimeCodeGrid[lines.Length];
			for(int i=0; i<lines.Length; i++) {
				timeCodeStrings[i] = EVRIVOTimeCodeString.GetTimeCodeStringFromLine(lines[i]);
				timeCodeGrid[i] = new EVRIVOTimeCodeGrid();
				timeCodeGrid[i].CreateFromLine(lines[i], timeCodeStrings[i]);
			}
		}

		public string GetLyricsOnly(int index) {
			string str = lines[index];
			// Codes are cut from last to first so that each removal leaves the textPos of earlier
			// codes valid; each cut takes ten characters.
			for(int t=timeCodeStrings[index].timeCodes.Length-1; t>-1; t--) {
				str = str.Remove(timeCodeStrings[index].timeCodes[t].textPos, 10);
			}
			return str;
		}

		public bool OpenTextFile(string path) {
			fileName = path;
			StreamReader stream = new StreamReader(path, System.Text.Encoding.Default);
			text = stream.ReadToEnd();
			stream.Close();
			InitializeTimeCodes();
			return true;
		}

		public bool SaveTextFile(string path) {
			fileName = path;
			StreamWriter stream = new StreamWriter(path, false, System.Text.Encoding.Default);
			stream.Write(text);
			stream.Close();
			return true;
		}

		public void UpdateLineProperties(int index) {
		}

		public void UpdateLineFromTimeCodeGrid(int index) {
			// Unchanged grids leave their line alone, and hasChanged is not cleared here.
			if(timeCodeGrid[index].hasChanged) {
				lines[index] = timeCodeGrid[index].GetTimeCodedLine();
				timeCodeStrings[index] = timeCodeGrid[index].GetTimeCodeString();
				linesChanged = true;
			}
		}

		public void UpdateTextFromLines() {
			this.text = "";
			for(int i=0; i<lines.Length; i++) {
				// CRLF stands between the lines, as SplitLines found them, so a text that ends
				// with a newline keeps its last, empty line and gains none.
				this.text += lines[i] + (i < lines.Length-1 ? "\r\n" : "");
			}
		}

		public bool CanSubtract(int t) {
			// A text whose lines were never split holds no codes to shift.
			if(timeCodeGrid == null) {
				return true;
			}
			// Only the first grid holding a set time is examined: at its first set position, every
			// time minus t must stay at or above zero, and the method returns right after.
			foreach(EVRIVOTimeCodeGrid g in timeCodeGrid) {
				string line = g.GetLineOnly();

				for(int j=0; j<line.Length+1; j++) {
					if(g.timeSet[j]) {
						for(int x=0; x<g.times[j].Length; x++) {
							if(g.times[j][x] - t < 0) {
								return false;
							}
						}
						return true;
					}
				}
			}
			return true;
		}

		public void ShiftTimes(int t) {
			if(timeCodeGrid == null) {
				return;
			}
			foreach(EVRIVOTimeCodeGrid g in timeCodeGrid) {
				string line = g.GetLineOnly();

				for(int j=0; j<line.Length+1; j++) {
					if(g.timeSet[j]) {
						for(int x=0; x<g.times[j].Length; x++) {
							// A negative t moves codes earlier; each grid is marked changed, so
							// UpdateLineFromTimeCodeGrid rewrites every line.
							g.times[j][x] += t;
						}
					}
				}
				g.hasChanged = true;
			}
		}
	}
}
