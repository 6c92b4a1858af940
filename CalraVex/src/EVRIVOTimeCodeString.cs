/*
 * Splits a line containing bracketed time stamps into EVRIVOTimeCode objects, each holding the
 * text that follows it. GetTimeCodeStringFromLine parses the line, then passes the codes to
 * SetFromList, which fills the array, the durations and the joined text.
 */
using System.Collections;
namespace CalraVex
{
	public class EVRIVOTimeCodeString
	{
		public EVRIVOTimeCode[]timeCodes;
		public string text = "";

		public EVRIVOTimeCodeString()
		{

		}
		/// <summary>
		/// Each code's duration is the next code's time minus its own; the last code's duration is
		/// not set here.
		/// </summary>
		public int SetFromList(ArrayList list)
		{
			timeCodes = new EVRIVOTimeCode[list.Count];
			text = "";
			for(int c=0;c<list.Count;c++)
			{
				timeCodes[c] = (EVRIVOTimeCode)list[c];
				if(c>0)
				{
					timeCodes[c-1].SetDuration(timeCodes[c].time-timeCodes[c-1].time);
				}
				text += timeCodes[c].text;
			}
			return list.Count;
		}
		public static EVRIVOTimeCodeString GetTimeCodeStringFromLine(string line)
		{
			ArrayList list = new ArrayList();
			string oldText = "";
			string work = line;
			int textPos = 0;
			EVRIVOTimeCode prevCode = null;
			
			while(work.Length>0)
			{
				if(work[0]=='[')
				{
					string found = StringUtils.FindTimeCodeString(work);
					if(found!=null)
					{
						EVRIVOTimeCode code = new EVRIVOTimeCode();
						code.SetFromString(found);
						code.SetTextPos(textPos);
						list.Add(code);

						// Text before the first stamp is dropped, because no code exists yet to
						// own it.
						if(prevCode!=null)
							prevCode.SetText(oldText);
						oldText = "";
						// Together with the shared removal below, this skips ten characters, and
						// textPos advances by ten.
						work = work.Remove(0,9);
						textPos += 9;
						prevCode = code;
					}
					else
					{
						// A bracket that starts no code is text.
						oldText+= work[0].ToString();
					}
				}
				else
				{
					oldText+= work[0].ToString();
				}
				work = work.Remove(0,1);
				textPos++;
			}
			// The text after the last stamp belongs to it.
			if(prevCode!=null)
				prevCode.SetText(oldText);

			EVRIVOTimeCodeString timeStr = new EVRIVOTimeCodeString();
			timeStr.SetFromList(list);

			return timeStr;
		}
	}
}
