namespace CalraVex {
	/// <summary>
	/// One version of a project's song: its name and comment, and its lyrics and mp3 file names,
	/// bare names relative to the project's folder.
	/// </summary>
	public class EVRIVOSong {
		public EVRIVOProject	project;
		public string		versionName = "";
		public string		comment = "";
		public string		txtFileName = "";
		public string		mp3FileName = "";

		public EVRIVOSong() { }
	}
}
