/*
 * Holds one timed text entry: a start time and a duration in ms, a text position and the text,
 * each -1 or empty until a setter or SetFromString fills it.
 */
using System;
using System.Windows.Forms;

namespace CalraVex
{
    public class EVRIVOTimeCode
    {
        public int time = -1;
        public int textPos = -1;
        public int duration = -1;
        public string text = "";

        public EVRIVOTimeCode()
        {
        }

        /// <summary>
        /// Reads minutes, seconds and hundredths from character slots 1-2, 4-5 and 7-8, skipping
        /// index 0: "[01:23.45]" gives 60000 + 23000 + 450 = 83450 ms.
        /// </summary>
        public int SetFromString(string inString)
        {
            time = 0;
            time += Convert.ToInt32(inString.Substring(1, 2)) * 60 * 1000;
            time += Convert.ToInt32(inString.Substring(4, 2)) * 1000;
            time += Convert.ToInt32(inString.Substring(7, 2)) * 10;

            return time;
        }

        public void SetDuration(int inDuration)
        {
            duration = inDuration;
        }

        public void SetText(string inText)
        {
            text = inText;
        }
        public void SetTextPos(int pos)
        {
            textPos = pos;
        }

        public void SetTime(int inTime)
        {
            time = inTime;
        }
    }
}
