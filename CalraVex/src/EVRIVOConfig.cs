using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace CalraVex {
	/// <summary>
	/// Keeps the layout of the main window and its child windows in an XML file, one "window"
	/// element each with its position and size.
	/// </summary>
	public class EVRIVOConfig {
		private CalraVexForm toolsForm;
		private string fileName;
		private string[] windowNames = {"toolsForm", "mp3Player", "lyricsDisplayer", "textEditor", "projectForm", "timeShifter", "waveForm", "mediaViewer"};

		public EVRIVOConfig(CalraVexForm inToolsForm, string inFileName) {
			toolsForm = inToolsForm;
			fileName = inFileName;
			if(File.Exists(fileName)) {
				LoadConfiguration();
			}
			else {
				SetDefaultLayout();
			}
		}

		/// <summary>
		/// In the order of windowNames.
		/// </summary>
		private Form[] GetWindows() {
			return new Form[] {toolsForm, toolsForm.mp3Player, toolsForm.lyricsDisplayer, toolsForm.textEditor, toolsForm.projectForm, toolsForm.timeShifter, toolsForm.waveForm, toolsForm.mediaViewer};
		}

		private void LoadConfiguration() {
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(fileName);
			Form[] windows = GetWindows();
			foreach(XmlNode node in xmlDoc.DocumentElement.ChildNodes) {
				int i = Array.IndexOf(windowNames, node.Attributes["name"].Value);
				if(i > -1) {
					windows[i].SetBounds(Convert.ToInt32(node.Attributes["x"].Value), Convert.ToInt32(node.Attributes["y"].Value), Convert.ToInt32(node.Attributes["width"].Value), Convert.ToInt32(node.Attributes["height"].Value));
				}
			}
		}

		/// <summary>
		/// A window that was closed is left out, so it opens in its own place next time.
		/// </summary>
		public void SaveConfiguration() {
			Form[] windows = GetWindows();
			XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Default);
			writer.WriteStartDocument();
			writer.WriteStartElement("layout");
			for(int i = 0; i < windows.Length; i++) {
				if(windows[i] != null && !windows[i].IsDisposed) {
					writer.WriteStartElement("window");
					writer.WriteAttributeString("name", windowNames[i]);
					writer.WriteAttributeString("x", windows[i].Left.ToString());
					writer.WriteAttributeString("y", windows[i].Top.ToString());
					writer.WriteAttributeString("width", windows[i].Width.ToString());
					writer.WriteAttributeString("height", windows[i].Height.ToString());
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			writer.Close();
		}

		/// <summary>
		/// Sizes the main window to hold the child windows side by side: the player and the
		/// lyrics displayer on the left, the text editor and Projects beside them, the time-shifter
		/// and the wave form on the right; the media viewer stands beside the main window.
		/// </summary>
		public void SetDefaultLayout() {
			toolsForm.Location = new Point(0, 0);
			toolsForm.ClientSize = new Size(1408, 904);
			toolsForm.mp3Player.SetBounds(0, 0, 330, 150);
			toolsForm.lyricsDisplayer.SetBounds(0, 150, 330, 700);
			toolsForm.textEditor.SetBounds(330, 0, 690, 540);
			toolsForm.projectForm.SetBounds(330, 540, 690, 310);
			toolsForm.timeShifter.SetBounds(1020, 0, 380, 130);
			toolsForm.waveForm.SetBounds(1020, 130, 380, 250);
			toolsForm.mediaViewer.SetBounds(toolsForm.Right, toolsForm.Top, 320, 320);
		}
	}
}
