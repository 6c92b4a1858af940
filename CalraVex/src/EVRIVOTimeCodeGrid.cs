using System;

namespace CalraVex {

	/// <summary>
	/// The time codes of one line, laid on the line's text without its codes: slot j holds the
	/// codes that stand before character j, and slot Length those after the last character.
	/// </summary>
	public class EVRIVOTimeCodeGrid {
		public bool[] timeSet;
		public int[][] times;
		public bool hasChanged = false;
		public int currentPos = 0;

		string line = "";

		public EVRIVOTimeCodeGrid() {
		}

		public void CreateFromLine(string inLine, EVRIVOTimeCodeString codes) {
			line = inLine;
			// Each code takes 10 characters of the line, so code k stands at slot textPos - 10k.
			// Codes are removed from last to first so earlier textPos values stay valid.
			for(int k=codes.timeCodes.Length-1; k>-1; k--) {
				line = line.Remove(codes.timeCodes[k].textPos, 10);
			}
			timeSet = new bool[line.Length+1];
			times = new int[line.Length+1][];
			ClearAllTimeCodes();
			for(int k=0; k<codes.timeCodes.Length; k++) {
				AddTime(codes.timeCodes[k].textPos - 10*k, codes.timeCodes[k].time);
			}
			hasChanged = false;
			currentPos = 0;
		}

		public string GetLineOnly() {
			return line;
		}

		public string GetTimeCodedLine() {
			string str = "";
			for(int j=0; j<line.Length+1; j++) {
				for(int x=0; x<times[j].Length; x++) {
					str += StringUtils.MSToString(times[j][x]);
				}
				if(j < line.Length) {
					str += line[j];
				}
			}
			return str;
		}

		public EVRIVOTimeCodeString GetTimeCodeString() {
			return EVRIVOTimeCodeString.GetTimeCodeStringFromLine(GetTimeCodedLine());
		}

		public void SetChanged(bool changed) {
			hasChanged = changed;
		}

		public void SetTimeCode(int ms) {
			times[currentPos] = new int[] { ms };
			timeSet[currentPos] = true;
			hasChanged = true;
		}

		public void ClearCurrentTimeCode() {
			times[currentPos] = new int[0];
			timeSet[currentPos] = false;
			hasChanged = true;
		}

		public void ClearAllTimeCodes() {
			for(int j=0; j<line.Length+1; j++) {
				times[j] = new int[0];
				timeSet[j] = false;
			}
			hasChanged = true;
		}

		/// <summary>
		/// -1 when the cursor already stands in the end slot.
		/// </summary>
		public int SnapToNextPos() {
			if(currentPos >= line.Length) {
				return -1;
			}
			return NextPos(currentPos);
		}

		public int SnapToPreviousTime() {
			for(int j=currentPos-1; j>0; j--) {
				if(timeSet[j]) {
					return j;
				}
			}
			return 0;
		}

		/// <summary>
		/// Works from the end backwards, so each code lands in a slot already emptied; codes
		/// that reach the end slot gather there in time order.
		/// </summary>
		public void PushTimeCodes() {
			for(int j=line.Length-1; j>=currentPos; j--) {
				if(timeSet[j]) {
					int[] moved = times[j];
					times[j] = new int[0];
					timeSet[j] = false;
					for(int x=0; x<moved.Length; x++) {
						AddTime(NextPos(j), moved[x]);
					}
				}
			}
			Array.Sort(times[line.Length]);
			hasChanged = true;
		}

		/// <summary>
		/// The next slot after pos where a syllable or word starts: a character after a space or
		/// an underscore, itself neither. Else the end slot.
		/// </summary>
		int NextPos(int pos) {
			for(int j=pos+1; j<line.Length; j++) {
				if(!IsSeparator(line[j]) && IsSeparator(line[j-1])) {
					return j;
				}
			}
			return line.Length;
		}

		static bool IsSeparator(char c) {
			return c == ' ' || c == '_';
		}

		void AddTime(int slot, int ms) {
			int[] slotTimes = new int[times[slot].Length+1];
			times[slot].CopyTo(slotTimes, 0);
			slotTimes[slotTimes.Length-1] = ms;
			times[slot] = slotTimes;
			timeSet[slot] = true;
		}
	}
}
