/*
 * Holds one table entry: a romaji spelling with its hiragana and katakana forms, all set by the
 * constructor.
 */
namespace KanaConversion
{
	public class Syllable
	{
		public string romaji;
		public string hiragana;
		public string katakana;
    
		public Syllable(string inRomaji, string inHiragana, string inKatakana) 
		{
			this.romaji = inRomaji;
			this.hiragana = inHiragana;
			this.katakana = inKatakana;
		}
	}
}
