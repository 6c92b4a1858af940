/*
 * Loads a comma-separated table of romaji, hiragana and katakana syllables, adds doubled-consonant
 * entries built from the small tsu, and converts romaji text by greedy longest match. LoadTable
 * must return true before FindSyllable or BreakupRomajiString is called, since both read the
 * syllables array it fills. BreakupRomajiString tries prefixes from four characters down to one
 * through FindSyllable, and copies characters that no entry matches.
 */
using System;

namespace KanaConversion
{
	public class KanaTable
	{
		private Syllable[] syllables;
		private int maxRomajiLength;

		public KanaTable() { }

		/// <summary>
		/// Returns false only when the file is missing; an empty or malformed file still returns
		/// true with whatever lines could be parsed.
		/// </summary>
		public bool LoadTable(string fileName) 
		{
			// if the file does not exist, return failure right away
			if (!System.IO.File.Exists(fileName))
			{
				return false;
			}

			// read the table
			System.IO.StreamReader stream = new System.IO.StreamReader(fileName, System.Text.Encoding.Default);
			string tableString = stream.ReadToEnd();
			stream.Close();

			// remove CRs from CRLF pairs
			tableString = tableString.Replace("\r\n", "\n");

			// split up into separate lines
			string[] lineArray = tableString.Split('\n');

			// parse the lines
			System.Collections.ArrayList tempList = new System.Collections.ArrayList();
			string[] valueArray;
			Syllable newSyllable;

			foreach (string lineString in lineArray)
			{
				valueArray = lineString.Split(',');
				// Only lines with exactly three comma-separated fields become syllables, so blank
				// lines, a trailing newline and lines with extra commas are skipped without error.
				if (valueArray.Length == 3)
				{
					newSyllable = new Syllable(valueArray[0], valueArray[1], valueArray[2]);       
					tempList.Add(newSyllable);
				}
			}

			// generate the double consonants based on the ltu/tsu
			this.GenerateDoubleConsonants(tempList);
            
			// transfer to an array
			int i;
			// The doubled entries are already in the list at this point, so they are copied too
			// and count toward maxRomajiLength.
			this.syllables = new Syllable[tempList.Count];
			for (i = 0; i < tempList.Count; i++)
			{
				this.syllables[i] = (Syllable)tempList[i];
				if (this.syllables[i].romaji.Length > this.maxRomajiLength) 
				{
					this.maxRomajiLength = this.syllables[i].romaji.Length;
				}
			}		
      
			return true;
		}
        
		/// <summary>
		/// Uses the first entry whose romaji is exactly "ltu" as the small tsu; if there is none,
		/// nothing is added.
		/// </summary>
		private void GenerateDoubleConsonants(System.Collections.ArrayList syllableList) 
		{
			Syllable ltuSyllable = null;
			Syllable syllable;
			
			// find the Ltu/Tsu
			foreach (object obj in syllableList) 
			{
				syllable = (Syllable)obj;
				if (syllable.romaji == "ltu") 
				{
					ltuSyllable = syllable;
					break;
				}
			}

			if (ltuSyllable == null)
			{
				return;
			}

			// go through the syllable list (again) and generate the double consonents
			System.Collections.ArrayList newSyllableList = new System.Collections.ArrayList();
			// New entries are collected separately and appended after the loop, because adding to
			// an ArrayList while enumerating it throws, and this also keeps doubled entries from
			// being doubled again.
			foreach (object obj in syllableList) 
			{
				syllable = (Syllable)obj;
				// For example, "ka" becomes "kka" with the ltu kana put before its hiragana and
				// katakana; single-letter romaji entries are excluded by the length check.
				if ((syllable.romaji.Length > 1) && (this.IsConsonant(syllable.romaji[0]) == true)) 
				{
					// don't do n
					if (syllable.romaji[0] != 'n') 
					{
						Syllable doubleSyllable = new Syllable(syllable.romaji[0] + syllable.romaji, ltuSyllable.hiragana + syllable.hiragana, ltuSyllable.katakana + syllable.katakana);
						newSyllableList.Add(doubleSyllable);
					}
				}
			}
            
			// add these new syllables to the main list
			foreach (object obj in newSyllableList) 
			{
				syllableList.Add(obj);
			}
		}

		/// <summary>
		/// Any character that is not a lowercase vowel counts, including 'y', digits and uppercase
		/// letters.
		/// </summary>
		private bool IsConsonant(char c) 
		{
			switch (c) 
			{
				case 'a':
				case 'i':
				case 'u':
				case 'e':
				case 'o':
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Mode 0 returns each matched romaji followed by "_", mode 1 returns hiragana, and any
		/// other mode drops matched syllables, keeping only unmatched characters.
		/// </summary>
		public string BreakupRomajiString(string inString, int inMode) 
		{
			string workString = inString;
			string sourceString = "";
			string spacerString = "_";
			string outString = "";	
			int lengthSkipped = 0;

			while (workString.Length > 0) 
			{
				Syllable matchedSyllable = null;

				// try the longest candidates first
				for (int i = 4; i > 0; i--) 
				{
					// When nothing matches, the loop ends with i at 1, so lengthSkipped is 1 and
					// exactly one unmatched character is copied below.
					lengthSkipped = i;
					if (workString.Length >= i) 
					{
						sourceString = workString.Substring(0, i);
						matchedSyllable = this.FindSyllable(sourceString);
						if (matchedSyllable != null) 
						{
							break;
						}
					}
				}

				if (matchedSyllable != null) 
				{
					if (inMode == 0) 
					{
						outString = outString + matchedSyllable.romaji + spacerString;
					} 
					else if (inMode == 1) 
					{
						outString = outString + matchedSyllable.hiragana;
					}
					// For example, in mode 1 "kkax" first fails as a whole, then "kka" matches and
					// three characters are consumed; "x" then fails at every length and is copied
					// unchanged.
					workString = workString.Substring(matchedSyllable.romaji.Length, workString.Length - matchedSyllable.romaji.Length);
				} 
				else 
				{
					outString = outString + workString.Substring(0, lengthSkipped);
					workString = workString.Substring(lengthSkipped, workString.Length - lengthSkipped);
				}
			}

			return outString;
		}
    
		/// <summary>
		/// Linear, case-sensitive search that returns the first entry whose romaji is exactly
		/// equal, or null.
		/// </summary>
		public Syllable FindSyllable(string inString) 
		{
			foreach (Syllable syllable in this.syllables) 
			{
				if (inString == syllable.romaji) 
				{
					return syllable;
				}
			}
      
			return null;
		}		
	}
}
