/*
 * Static helpers for lyric text that carries bracketed time codes shaped like "[mm:ss:cc]":
 * converting codes to and from milliseconds, finding, removing or replacing them, trimming lines,
 * folding word case and swapping a few romanized particles. Code detection goes through
 * FindTimeCodeString, which uses CharIsInt. The multi-line helpers turn "\r\n" into "\n", split on
 * '\n', handle each line and then append "\r\n" after every piece. RomanizeString and
 * TrimTimeCodedLine give the line to EVRIVOTimeCodeString and EVRIVOTimeCodeGrid, work on the bare
 * text with its per-position time lists, and write each code back out through MSToString.
 */
using System;

namespace CalraVex
{
    public class StringUtils
    {
        public StringUtils ()
        {
        }
        /// <summary>
        /// Reads fixed offsets without checking the separators: minutes at 1–2, seconds at 4–5 and
        /// hundredths at 7–8. For "[01:20:58]" that gives 1*60000 + 20*1000 + 58*10 = 80580. A
        /// shorter string makes Substring throw, and non-digit text makes Convert.ToInt32 throw.
        /// </summary>
        public static int StringToMS (string inString)
        {
            int outInt = 0;

            outInt += Convert.ToInt32 (inString.Substring (1, 2)) * 60 * 1000;
            outInt += Convert.ToInt32 (inString.Substring (4, 2)) * 1000;
            outInt += Convert.ToInt32 (inString.Substring (7, 2)) * 10;

            return outInt;
        }

        public static string MSToString (int ms)
        {
            // This is the inverse of StringToMS: 80580 gives minutes 80580/1000/60 = 1, seconds 80
            // % 60 = 20 and hundredths 8058 % 100 = 58, so "[01:20:58]". Milliseconds below a
            // hundredth are dropped, and 100 or more minutes print three digits.
            return "[" + AddLeadZero ((ms / 1000) / 60) + ":" + AddLeadZero ((ms / 1000) % 60) + ":" + AddLeadZero ((ms / 10) % 100) + "]";
        }

        /// <summary>
        /// Only a string shorter than two characters gets padded, so "" becomes "0" and "7" becomes
        /// "07".
        /// </summary>
        public static string AddLeadZero (string num)
        {
            if (num.Length < 2)
                return "0" + num;
            return num;
        }

        public static string AddLeadZero (int num)
        {
            if (num < 10)
                return "0" + num;
            return num.ToString ();
        }

        /// <summary>
        /// Returns true when the one-character string parses as a base-10 integer. Any exception
        /// from the parse counts as false.
        /// </summary>
        public static bool CharIsInt (char c)
        {

            bool IsInt = false;
            try {
                Convert.ToInt32 (c.ToString (), 10);
                IsInt = true;
            } catch {
                IsInt = false;
            }
            return IsInt;
        }

        /// <summary>
        /// Consumes the input from the front one character at a time, copying each character unless
        /// it opens a valid code, so "[00:01:00]la" gives "la".
        /// </summary>
        public static string RemoveTimeCodesFromString (string line)
        {
            string text = "";
            string check = line;

            for (; check.Length > 0; check = check.Remove (0, 1)) {
                if (check [0] == '[') {
                    string tc = FindTimeCodeString (check);
                    if (tc != null) {
                        // Only nine characters are removed here because the loop's own Remove(0,
                        // 1) drops the tenth, which is the closing bracket.
                        check = check.Remove (0, 9);
                    } else {
                        text += check [0];
                    }
                } else {
                    text += check [0];
                }
            }
            return text;
        }

        /// <summary>
        /// Works the same way as RemoveTimeCodesFromString, except that each full code adds the
        /// replacement once. For example, "a[00:01:00]b" with " " gives "a b".
        /// </summary>
        public static string ReplaceTimeCodesInString (string line, string replacement)
        {
            string text = "";
            string check = line;

            for (; check.Length > 0; check = check.Remove (0, 1)) {
                if (check [0] == '[') {
                    string tc = FindTimeCodeString (check);
                    if (tc != null) {
                        check = check.Remove (0, 9);
                        text += replacement;
                    } else {
                        text += check [0];
                    }
                } else {
                    text += check [0];
                }
            }
            return text;
        }

        /// <summary>
        /// Replaces codes line by line, then strips at most one replacement from each end of every
        /// line so that codes at line edges leave no padding.
        /// </summary>
        public static string ReplaceTimeCodesInStringTrimmed (string inString, string replacement)
        {
            string outString = "";

            string[] lines = inString.Replace ("\r\n", "\n").Split ('\n');

            foreach (string line in lines) {
                string ln = ReplaceTimeCodesInString (line, replacement);

                if (ln.StartsWith (replacement))
                    ln = ln.Remove (0, replacement.Length);
                if (ln.EndsWith (replacement))
                    ln = ln.Substring (0, ln.Length - replacement.Length);

                // Every piece gets "\r\n", the last one included, so the output always ends with a
                // line break, and an empty input gives "\r\n".
                outString = outString + ln + "\r\n";
            }

            return outString;
        }

        public static string FindTimeCodeString (string inText)
        {
            //[01:20:58] 
            if (inText.Length < 10) {
                return null;
            }

            // Checks only the shape "?dd:dd:dd]" and not the bracket at index 0. Both callers test
            // for '[' before calling it.
            if (CharIsInt (inText [1]) &&
           CharIsInt (inText [2]) &&
           inText [3] == ':' &&
           CharIsInt (inText [4]) &&
           CharIsInt (inText [5]) &&
           inText [6] == ':' &&
           CharIsInt (inText [7]) &&
           CharIsInt (inText [8]) &&
           inText [9] == ']') {
                return inText.Substring (0, 10);
            }

            return null;
        }

        /// <summary>
        /// Returns true for an empty string or one with no lowercase character. Digits and symbols
        /// are ignored.
        /// </summary>
        private static bool WordIsUppercase (string inString)
        {
            for (int i = 0; i < inString.Length; i++) {
                if (Char.IsLower (inString, i)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects runs of letters and lowercases each run that has any lowercase letter, while
        /// all-caps runs are kept. "Hello WORLD, Abc" gives "hello WORLD, abc". The last run is
        /// flushed after the loop because no non-letter follows it.
        /// </summary>
        public static string MakeWordsLowercase (string inString)
        {
            string outString = "";
            string buffer = "";

            for (int i = 0; i < inString.Length; i++) {
                if (Char.IsLetter (inString, i)) {
                    buffer += inString [i];
                } else {
                    if (buffer.Length > 0) {
                        if (!WordIsUppercase (buffer)) {
                            buffer = buffer.ToLower ();
                        }
                        outString += buffer;
                        buffer = "";
                    }
                    outString += inString [i];
                }
            }

            if (buffer.Length > 0) {
                if (!WordIsUppercase (buffer)) {
                    buffer = buffer.ToLower ();
                }
                outString += buffer;
            }

            return outString;
        }

        /// <summary>
        /// Runs the replacements in order over the whole string, case-sensitively, wherever they
        /// occur and not just at syllable starts. "tuki" becomes "tsuki", "syo" becomes "sho", and
        /// "dzu" passes the "du" rule untouched and then becomes "zu" at the "dz" rule.
        /// </summary>
        public static string KunreiToHepburn (string inString)
        {
            //Replace some Hepburn error cases.
            inString = inString.Replace ("si", "shi");
            inString = inString.Replace ("ti", "chi");
            inString = inString.Replace ("tu", "tsu");
            inString = inString.Replace ("zi", "ji");
            inString = inString.Replace ("sy", "sh");//Actually, Hepburne says, in an advanced section, "sha shu sha se so..."
            inString = inString.Replace ("ty", "ch");//Not sure on this one.
            inString = inString.Replace ("zy", "j");
            inString = inString.Replace ("du", "zu");
            inString = inString.Replace ("dz", "z");
            inString = inString.Replace ("jy", "j");//Not sure on this one.

            return inString;
        }

        //e, wa, o, he, ha, wo all have to be converted in certain places for Japanese (except where these strings are already Japanese, obviously).
        private static bool PartStartsWith (string checkString, string start)
        {
            // At least one character must follow the prefix and it must not be a letter. So "e"
            // alone is false and "e x" is true, and because '_' is not a letter, "wa_x" also
            // matches "wa".
            if (checkString.Length <= start.Length) {
                return false;
            }

            //This is for e, wa, he, ha, o, wo
            return (checkString.StartsWith (start) && !Char.IsLetter (checkString [start.Length]));
        }

        //This fixes the start of a string to convert to kana (e, wa, o).
        private static string RomanizeStart (string inString, bool toKana)
        {
            // For kana the checks are separate ifs, so a later match overrides an earlier one. "e_
            // x" first matches "e", then "e_", and gives "he_ x" either way. The other direction
            // uses an else-if chain, so the first match wins.
            string replaceString = inString;
            int charsReplaced = 0;

            if (toKana) {
                if (PartStartsWith (inString, "e")) {
                    charsReplaced = 1;
                    replaceString = "he";
                }
                if (PartStartsWith (inString, "wa")) {
                    charsReplaced = 2;
                    replaceString = "ha";
                }
                if (PartStartsWith (inString, "o")) {
                    charsReplaced = 1;
                    replaceString = "wo";
                }

                if (PartStartsWith (inString, "e_")) {
                    charsReplaced = 2;
                    replaceString = "he_";
                }
                if (PartStartsWith (inString, "wa_")) {
                    charsReplaced = 3;
                    replaceString = "ha_";
                }
                if (PartStartsWith (inString, "o_")) {
                    charsReplaced = 2;
                    replaceString = "wo_";
                }
            } else {
                if (PartStartsWith (inString, "he")) {
                    charsReplaced = 2;
                    replaceString = "e";
                } else if (PartStartsWith (inString, "ha")) {
                    charsReplaced = 2;
                    replaceString = "wa";
                } else if (PartStartsWith (inString, "he_")) {
                    charsReplaced = 3;
                    replaceString = "e_";
                } else if (PartStartsWith (inString, "ha_")) {
                    charsReplaced = 3;
                    replaceString = "wa_";
                }
            }

            // Splices the replacement onto the untouched rest of the string, for example "o x"
            // gives "wo x". With no match, replaceString is still the input, so the input comes
            // back unchanged.
            if (charsReplaced > 0 && inString.Length > charsReplaced) {
                inString = replaceString + inString.Substring (charsReplaced, inString.Length - charsReplaced);
            } else {
                inString = replaceString;
            }

            return inString;
        }

        /// <summary>
        /// Matches the whole string and not a prefix, for example "wa" becomes "ha" toward kana and
        /// "ha" becomes "wa" back. Only "he" and "ha" are reversed, so "wo" stays "wo".
        /// </summary>
        private static string RomanizeSyllable (string inString, bool toKana)
        {
            string replaceString = inString;
            int charsReplaced = 0;

            if (toKana) {
                if (inString == "e") {
                    charsReplaced = 1;
                    replaceString = "he";
                } else if (inString == "wa") {
                    charsReplaced = 2;
                    replaceString = "ha";
                } else if (inString == "o") {
                    charsReplaced = 1;
                    replaceString = "wo";
                } else if (inString == "e_") {
                    charsReplaced = 2;
                    replaceString = "he_";
                } else if (inString == "wa_") {
                    charsReplaced = 3;
                    replaceString = "ha_";
                } else if (inString == "o_") {
                    charsReplaced = 2;
                    replaceString = "wo_";
                }
            } else {
                if (inString == "he") {
                    charsReplaced = 2;
                    replaceString = "e";
                } else if (inString == "ha") {
                    charsReplaced = 2;
                    replaceString = "wa";
                } else if (inString == "he_") {
                    charsReplaced = 3;
                    replaceString = "e_";
                } else if (inString == "ha_") {
                    charsReplaced = 3;
                    replaceString = "wa_";
                }
            }

            // An exact match is always exactly charsReplaced long, so it takes the else branch and
            // returns only the replacement.
            if (charsReplaced > 0 && inString.Length > charsReplaced) {
                inString = replaceString + inString.Substring (charsReplaced, inString.Length - charsReplaced);
            } else {
                inString = replaceString;
            }

            return inString;
        }

        /// <summary>
        /// Groups the text into runs made of one leading character plus the letters or underscores
        /// after it, swaps each whole run through RomanizeSyllable, and writes every time code back
        /// before the character it belongs to.
        /// </summary>
        public static string RomanizeString (string inString, bool toKana)
        {
            string outString = "";
            string buffer = "";
            string lastSyllable = "";

            EVRIVOTimeCodeString timeCodeString = EVRIVOTimeCodeString.GetTimeCodeStringFromLine (inString);
            EVRIVOTimeCodeGrid timeCodeGrid = new EVRIVOTimeCodeGrid ();
            timeCodeGrid.CreateFromLine (inString, timeCodeString);
            int i = 0;

            string line = timeCodeGrid.GetLineOnly ();

            bool nextIsLetter = false;
            bool lastIsLetter = false;
            bool bufferIsLetter = false;

            i = 0;
            // The loop goes one step past the text so that codes after the last character are
            // still written. The grid's timeSet therefore needs line.Length + 1 slots.
            for (; i < line.Length + 1; i++) {
                nextIsLetter = false;
                // A time code closes the current buffer, which is written out as it is, before the
                // codes are emitted.
                if (timeCodeGrid.timeSet [i]) {
                    if (buffer.Length > 0) {
                        outString = outString + buffer;
                        lastSyllable = buffer;
                        buffer = "";
                    }
                    for (int timeindex = 0; timeindex < timeCodeGrid.times [i].Length; timeindex++) {//In case the same letter has two time codes, output again, for both.
                        // MSToString re-emits each code from its millisecond value in the
                        // canonical "[mm:ss:cc]" form.
                        outString = outString + MSToString (timeCodeGrid.times [i] [timeindex]);
                    }
                }
                if (i < line.Length) {
                    buffer = buffer + line [i];

                    if ((Char.IsLetter (buffer [0]) || buffer [0] == '_')) {
                        bufferIsLetter = true;
                    } else {
                        bufferIsLetter = false;
                    }

                    // When lastSyllable is empty, lastIsLetter keeps its earlier value.
                    if (lastSyllable.Length > 0) {
                        if ((Char.IsLetter (lastSyllable [lastSyllable.Length - 1]) || lastSyllable [lastSyllable.Length - 1] == '_')) {
                            lastIsLetter = true;
                        } else {
                            lastIsLetter = false;
                        }
                    }
                    if (i < line.Length - 1) {
                        if ((Char.IsLetter (line [i + 1]) || line [i + 1] == '_')) {
                            nextIsLetter = true;
                        }
                    }
                }
                if (buffer.Length > 0) {
                    // The run ends here, because the next character is not a letter or underscore,
                    // or this is the last character.
                    if (!nextIsLetter) {
                        lastSyllable = buffer;
                        // Letters split by a time code in the middle of a word are left alone. In
                        // "wata" with a code before index 2, "wa" is flushed unconverted at the
                        // code, and "ta" follows a letter-ending run and starts with a letter, so
                        // it is skipped too.
                        if (!lastIsLetter || !bufferIsLetter) {//That is, if we're not forcing an intended screwup.
                            if (!bufferIsLetter) {//If we're an in-translation death char
                                // A run such as " wa" keeps its leading space and converts the
                                // rest, giving " ha".
                                buffer = buffer [0] + RomanizeSyllable (buffer.Substring (1, buffer.Length - 1), toKana);
                            } else {
                                buffer = RomanizeSyllable (buffer, toKana);
                            }

                        }
                        outString = outString + buffer;
                        buffer = "";
                    }
                }
            }
            outString = outString + buffer;
            return outString;
        }

        /// <summary>
        /// Keeps only lines with no leading whitespace. Empty lines are kept because trimming
        /// leaves them unchanged.
        /// </summary>
        public static string RemoveIndentedLines (string inString)
        {
            string outString = "";

            string[] lines = inString.Replace ("\r\n", "\n").Split ('\n');

            foreach (string line in lines) {
                if (line.TrimStart (null) == line) {
                    outString = outString + line + "\r\n";
                }
            }

            return outString;
        }

        /// <summary>
        /// A trailing newline leaves an empty final piece, so "a\n" gives "a\r\n\r\n".
        /// </summary>
        public static string TrimLineEnds (string inString)
        {
            string[] lines = inString.Replace ("\r\n", "\n").Split ('\n');
            string outString = "";

            foreach (string line in lines) {
                outString = outString + line.TrimEnd (null) + "\r\n";
            }
            return outString;
        }

        public static string TrimLines (string inString)
        {
            string[] lines = inString.Replace ("\r\n", "\n").Split ('\n');
            string outString = "";

            foreach (string line in lines) {
                outString = outString + line.Trim () + "\r\n";
            }
            return outString;
        }

        /// <summary>
        /// Trims the text of one time-coded line while keeping its codes. A code that sits in the
        /// leading whitespace moves up to where the text starts, and after the text ends, at most
        /// the first code found in the trailing whitespace is kept. For "  ab " with codes at
        /// positions 0 and 5, the result is code 0, then "ab", then code 5.
        /// </summary>
        public static string TrimTimeCodedLine (string inString)
        {
            string outString = "";

            EVRIVOTimeCodeString timeCodeString = EVRIVOTimeCodeString.GetTimeCodeStringFromLine (inString);
            EVRIVOTimeCodeGrid timeCodeGrid = new EVRIVOTimeCodeGrid ();
            timeCodeGrid.CreateFromLine (inString, timeCodeString);

            string line = timeCodeGrid.GetLineOnly ();
            string trimmedLine = line.Trim ();
            int lNum = 0;
            bool begun = false;
            bool done = false;
            string oldTimeCode = "";

            for (int i = 0; i < line.Length + 1; i++) {
                if (!begun) {
                    // Finds the first position where the trimmed text starts. For a line that is
                    // only whitespace, trimmedLine is empty and the match happens at 0.
                    if ((line.Substring (i, trimmedLine.Length) == trimmedLine)) {
                        begun = true;
                    }
                    // Only the latest code before the text is kept as pending. A code right at the
                    // start position is cleared here, because the begun branch below writes it
                    // directly.
                    if (timeCodeGrid.timeSet [i]) {
                        oldTimeCode = "";
                        for (int timeindex = 0; timeindex < timeCodeGrid.times [i].Length; timeindex++) {
                            oldTimeCode += MSToString (timeCodeGrid.times [i] [timeindex]);
                        }
                        if (begun)
                            oldTimeCode = "";
                    }
                }
                if (begun && !done) {
                    if (timeCodeGrid.timeSet [i]) {
                        for (int timeindex = 0; timeindex < timeCodeGrid.times [i].Length; timeindex++) {
                            outString += MSToString (timeCodeGrid.times [i] [timeindex]);
                        }
                    } else if (oldTimeCode != "") {
                        outString += oldTimeCode;
                        oldTimeCode = "";
                    }
                    // lNum counts the positions since the start. When it reaches the trimmed
                    // length, the codes at that position are already written, and then done is
                    // set.
                    if (lNum < trimmedLine.Length) {
                        outString = outString + line [i];
                    } else {
                        done = true;
                    }
                }
                // Past the end of the text, only the first entry of the first later code is
                // written, and the loop then stops.
                if (done && timeCodeGrid.timeSet [i] && lNum > trimmedLine.Length) {
                    outString += MSToString (timeCodeGrid.times [i] [0]);
                    break;
                }
                if (begun) {
                    lNum++;
                }
            }
            return outString;
        }
    }
}
