/*
 * Holds one song project: its descriptive fields, the folder it lives in, and an array of song
 * versions that each point back to it. A project is filled either from a saved XML description
 * (CreateFromXml) or from loose .mp3/.txt files (CreateFromFiles). GenerateXml writes the same
 * song/version structure that CreateFromXml reads. FindExtraMedia, the date queries and
 * GetModifiedFiles all read projectFolder, so a create method must set it first. CreateFileName
 * builds the Category_Name(Version).ext names that RenameProject reports.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using System.Windows.Forms;

namespace CalraVex {
	/// <summary>
	/// EVRIVO Project
	/// </summary>
	public class EVRIVOProject {
		/// <summary>
		/// These fields match, by name, the attributes of the song element that CreateFromXml reads
		/// and GenerateXml writes.
		/// </summary>
		public string		name = "untitled";
		public	string		category = "";
		public	string		series = "";
		public	string		artist = "";
		public	string		album = "";
		public	string		comment = "";

		/// <summary>
		/// xmlFileName is set by CreateFromXml and GenerateXml; parentFolder is the directory one
		/// level above projectFolder.
		/// </summary>
		public	string		xmlFileName = "";
		public	string		projectFolder = "";
		public	string		parentFolder = "";
		/// <summary>
		/// FindExtraMedia stores full paths here, while song file names are joined to projectFolder
		/// where they are used.
		/// </summary>
		public	string		jpgFileName = "";
		public	string		aviFileName = "";
		public	string		sncFileName = "";
		public	string		lastChangedFile = "";

		/// <summary>
		/// Stays null until a create method or AddSong fills it; CreateFromXml leaves it as it was
		/// when the XML holds no version elements.
		/// </summary>
		public	EVRIVOSong[]			songs;
		public	XmlDocument			xmlDoc;
		public	bool				changed;
		public	bool				skipChangelist;
		public	TreeNode			node;

		public EVRIVOProject() { }

		public bool CreateFromXml(string file) {
			xmlDoc = new XmlDocument();
			// Reads with the same Encoding.Default that GenerateXml writes with.
			StreamReader reader = new StreamReader(file, System.Text.Encoding.Default);
			try {
				xmlDoc.Load(reader);
			}
			catch(Exception ex) {
				// A load error is only logged; the fields keep their earlier values, though xmlDoc
				// has already been replaced.
				Console.WriteLine("CreateFromXml error while reading: " + file + "\r\n  " + ex.Message);
				reader.Close();
				return false;
			}
			reader.Close();
			xmlFileName = file;
			// For C:\Songs\Rock\Tune\tune.xml, projectFolder is C:\Songs\Rock\Tune and
			// parentFolder is C:\Songs\Rock.
			projectFolder = Path.GetDirectoryName(file);
			parentFolder = Path.GetDirectoryName(projectFolder);
			ArrayList list = new ArrayList();

			// Only top-level nodes are examined, so the song element must be the document root, as
			// GenerateXml writes it.
			foreach(XmlNode node in xmlDoc.ChildNodes) {
				if(node.Name == "song") {
					// Unknown attributes are ignored, and a missing attribute keeps the field's
					// current value.
					foreach(XmlAttribute a in node.Attributes) {
						if(a.Name == "name")
							name = a.Value;
						else if(a.Name == "category")
							category = a.Value;
						else if(a.Name == "series")
							series = a.Value;
						else if(a.Name == "artist")
							artist = a.Value;
						else if(a.Name == "album")
							album = a.Value;
						else if(a.Name == "comment")
							comment = a.Value;
					}
					// Each child element of "song" becomes one version. A child with another tag
					// still produces a song after the warning; comments and text are skipped.
					foreach(XmlNode versionNode in node.ChildNodes) {
						if(versionNode.NodeType == XmlNodeType.Element)
							list.Add(CreateSongFromVersionNode(versionNode));
					}
				}
			}
			if(list.Count > 0) {
				songs = new EVRIVOSong[list.Count];
				for(int i = 0; i < list.Count; i++)
					songs[i] = (EVRIVOSong)list[i];
			}
			return true;
		}

		private EVRIVOSong CreateSongFromVersionNode(XmlNode node) {
			// A wrong tag only raises a blocking message box; the node is still read as a version.
			if(node.Name != "version")
				MessageBox.Show("Song node tag is not a version node!", "Error reading xml", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			
			EVRIVOSong s = new EVRIVOSong();
			s.project = this;
			foreach(XmlAttribute a in node.Attributes) {
				if(a.Name == "name")
					s.versionName = a.Value;
				else if(a.Name == "comment")
					s.comment = a.Value;
				else if(a.Name == "txt")
					s.txtFileName = a.Value;
				else if(a.Name == "mp3")
					s.mp3FileName = a.Value;
			}
			return s;
		}

		/// <summary>
		/// The last .mp3 and the last .txt in the list are used and other extensions are ignored;
		/// with neither present it returns false and changes nothing.
		/// </summary>
		public bool CreateFromFiles(string[] files) {
			string mp3 = "";
			string txt = "";

			foreach(string file in files) {
				string ext = Path.GetExtension(file).ToLower();
				if(ext == ".mp3"){ mp3 = file; }
				else if(ext == ".txt"){ txt = file; }
			}
			if(mp3 == "" && txt == "") {
				return false;
			}
				
			// For C:\Songs\Rock\Tune\a.mp3, name becomes Tune and category becomes Rock.
			projectFolder = Path.GetDirectoryName(mp3 != "" ? mp3 : txt);
			parentFolder = Path.GetDirectoryName(projectFolder);
			category = Path.GetFileName(parentFolder);
			name = Path.GetFileName(projectFolder);

			EVRIVOSong song = new EVRIVOSong();
			// Only bare file names are kept; a missing .mp3 or .txt gives an empty name. This
			// single song gets no version name.
			song.mp3FileName = Path.GetFileName(mp3);
			song.txtFileName = Path.GetFileName(txt);
			songs = new EVRIVOSong[1];
			songs[0] = song;
			song.project = this;

			return true;
		}

		public void FindExtraMedia() {
			aviFileName = "";
			jpgFileName = "";
			sncFileName = "";
			// Clearing first makes a rescan drop media that is gone; with no folder set, all three
			// stay empty.
			if(projectFolder == "") return;

			string[] files = Directory.GetFiles(projectFolder);
			foreach(string file in files) {
				string ext = Path.GetExtension(file).ToLower();
				// When several files share an extension, the one listed last by GetFiles wins.
				if(ext == ".avi"){ aviFileName = file; }
				else if(ext == ".jpg"){ jpgFileName = file; }
				else if(ext == ".snc"){ sncFileName = file; }
			}
		}

		/// <summary>
		/// Expects songs to be set; each entry becomes one version element inside the song element.
		/// </summary>
		public void GenerateXml(string fileName) {
			xmlFileName = fileName;
			XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Default);
			writer.WriteStartDocument();
			writer.WriteStartElement("song");
			writer.WriteAttributeString("name", this.name);
			writer.WriteAttributeString("category", this.category);
			writer.WriteAttributeString("series", this.series);
			writer.WriteAttributeString("artist", this.artist);
			writer.WriteAttributeString("album", this.album);
			writer.WriteAttributeString("comment", this.comment);

			foreach(EVRIVOSong song in songs) {
				writer.WriteStartElement("version");
				writer.WriteAttributeString("name", song.versionName);
				writer.WriteAttributeString("comment", song.comment);
				writer.WriteAttributeString("txt", song.txtFileName);
				writer.WriteAttributeString("mp3", song.mp3FileName);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.Close();
		}

		public TreeNode CreateTreeNode() {
			node = new TreeNode();
			node.Text = name;
			node.Tag = projectFolder;
			return node;
		}

		/// <summary>
		/// Each call copies into an array one slot longer, keeping the order of adds, and sets the
		/// song's back-reference in both branches.
		/// </summary>
		public void AddSong(EVRIVOSong s) {
			if(songs == null) {
				songs = new EVRIVOSong[1];
				songs[0] = s;
			} else {
				EVRIVOSong[] tempSongs = new EVRIVOSong[songs.Length+1];
				for(int i = 0; i < songs.Length; i++) {
					tempSongs[i] = songs[i];
				}
				tempSongs[songs.Length] = s;
				songs = tempSongs;
			}
			s.project = this;
		}

		public DateTime GetModificationDate() {
			return Directory.GetLastWriteTime(projectFolder);
		}

		public DateTime GetCreatedDate() {
			return Directory.GetCreationTime(projectFolder);
		}

		public string[] GetModifiedFiles() {
			ArrayList list = new ArrayList();
			// A file counts when its last write falls on the same calendar day as the folder's;
			// comparing short date strings ignores the time, so a file written at 09:00 matches a
			// folder written at 14:00 that day.
			DateTime projectDate = GetModificationDate();
			foreach(string file in Directory.GetFiles(projectFolder)) {
				DateTime fileDate = File.GetLastWriteTime(file);
				if(fileDate.ToShortDateString() == projectDate.ToShortDateString()) {
					list.Add(file);
				}
			}
			// Returns null, not an empty array, when nothing matches.
			if(list.Count == 0){ return null; }
			string[] files = new string[list.Count];
			for(int i=0; i<list.Count; i++) {
				files[i] = list[i].ToString();
			}
			return files;
		}

		/// <summary>
		/// Reports to the console the renames that the new category and name imply, through
		/// CreateFileName; no file or field is changed.
		/// </summary>
		public void RenameProject(string newCategory, string newName) {
			foreach(EVRIVOSong s in songs) {
				if(File.Exists(projectFolder + "\\" + s.txtFileName))
					Console.WriteLine("rename " + projectFolder + "\\" + s.txtFileName + " to: " + this.CreateFileName(projectFolder+"\\", newCategory, newName, s.versionName, ".txt"));
				if(File.Exists(projectFolder + "\\" + s.mp3FileName))
					Console.WriteLine("rename " + projectFolder + "\\" + s.mp3FileName + " to: " + this.CreateFileName(projectFolder+"\\", newCategory, newName, s.versionName, ".mp3"));
			}
			if(sncFileName != "" && File.Exists(sncFileName)) {
				Console.WriteLine("rename " + sncFileName + " to: " + this.CreateFileName(projectFolder+"\\", newCategory, newName, "", ".snc"));
			}
			EVRIVOProject copy = new EVRIVOProject();
			copy.name = newName;
			copy.category = newCategory;
			copy.series = this.series;
			copy.artist = this.artist;
			copy.album = this.album;
			copy.comment = this.comment;
			Console.WriteLine(copy.category);
			Console.WriteLine(copy.name);
			foreach(EVRIVOSong s in songs) {
				EVRIVOSong renamedSong = new EVRIVOSong();
				renamedSong.txtFileName = this.CreateFileName("", newCategory, newName, s.versionName, ".txt");
				renamedSong.mp3FileName = this.CreateFileName("", newCategory, newName, s.versionName, ".mp3");
				Console.WriteLine("Song rename txt: " + renamedSong.txtFileName);
				Console.WriteLine("Song rename mp3: " + renamedSong.mp3FileName);
			}
		}

		/// <summary>
		/// ("dir\\", "Rock", "Tune", "live", ".mp3") gives dir\Rock_Tune(live).mp3; an empty
		/// version gives dir\Rock_Tune.mp3.
		/// </summary>
		public string CreateFileName(string inFolder, string inCategory, string inName, string inVersion, string ext) {
			if(inVersion != "")
				return inFolder + inCategory + "_" + inName + "(" + inVersion + ")" + ext;
			else
				return inFolder + inCategory + "_" + inName + ext;
		}
	}
}
