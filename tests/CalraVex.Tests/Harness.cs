using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every test puts files beside the program (Application.StartupPath), so none runs at the same time as another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraVex.Tests
{
	/// <summary>
	/// Starts the main window as Main does, with the kana table and a Songs folder beside the
	/// program, and removes them again; reaches the forms' private handlers and answers their dialogs.
	/// </summary>
	public class ProgramTest : IDisposable
	{
		public static readonly string StartupPath = Application.StartupPath;
		public static readonly string SongsPath = Path.Combine(StartupPath, "Songs");
		public static readonly string ConfigPath = Path.Combine(StartupPath, "CalraVexConfig.xml");
		public static readonly string DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
		public readonly string WorkPath = Path.Combine(Path.GetTempPath(), "CalraVexTest" + Guid.NewGuid().ToString("N"));
		public CalraVexForm main;

		public ProgramTest()
		{
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVRIVOKanaTable.txt"), Path.Combine(StartupPath, "EVRIVOKanaTable.txt"), true);
			Directory.CreateDirectory(SongsPath);
			Directory.CreateDirectory(WorkPath);
			// Mono's file dialogs start on the desktop folder and refuse to answer while it is missing.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			File.Delete(ConfigPath);
		}

		public CalraVexForm Start()
		{
			main = new CalraVexForm();
			main.Show();
			Pump(50);
			return main;
		}

		public virtual void Dispose()
		{
			if(main != null && !main.IsDisposed)
			{
				main.Close();
				main.Dispose();
			}
			foreach(Form form in new List<Form>(OpenForms()))
			{
				form.Dispose();
			}
			File.Delete(Path.Combine(StartupPath, "EVRIVOKanaTable.txt"));
			File.Delete(ConfigPath);
			Directory.Delete(SongsPath, true);
			Directory.Delete(WorkPath, true);
		}

		static IEnumerable<Form> OpenForms()
		{
			foreach(Form form in Application.OpenForms)
			{
				yield return form;
			}
		}

		/// <summary>
		/// A project folder under Songs with an mp3 and a lyrics file, and an XML when versions are given.
		/// </summary>
		public string AddProject(string category, string name, string lyrics, params string[] versions)
		{
			string folder = Path.Combine(SongsPath, category, name);
			Directory.CreateDirectory(folder);
			string xml = "<?xml version=\"1.0\"?><song name=\"" + name + "\" category=\"" + category + "\" series=\"S\" artist=\"Artist " + name + "\" album=\"A\" comment=\"C\">";
			foreach(string version in versions)
			{
				File.Copy(Path.Combine(DataPath, "song.mp3"), Path.Combine(folder, name + version + ".mp3"));
				File.WriteAllText(Path.Combine(folder, name + version + ".txt"), lyrics + version);
				xml += "<version name=\"" + version + "\" comment=\"\" txt=\"" + name + version + ".txt\" mp3=\"" + name + version + ".mp3\" />";
			}
			if(versions.Length == 0)
			{
				File.Copy(Path.Combine(DataPath, "song.mp3"), Path.Combine(folder, name + ".mp3"));
				File.WriteAllText(Path.Combine(folder, name + ".txt"), lyrics);
			}
			else
			{
				File.WriteAllText(Path.Combine(folder, category + " - " + name + ".xml"), xml + "</song>");
			}
			return folder;
		}

		/// <summary>
		/// A short mono 16-bit WAV of a sine tone.
		/// </summary>
		public string WriteWav(string fileName, int seconds, int rate = 44100)
		{
			string path = Path.Combine(WorkPath, fileName);
			using(NAudio.Wave.WaveFileWriter writer = new NAudio.Wave.WaveFileWriter(path, new NAudio.Wave.WaveFormat(rate, 16, 1)))
			{
				for(int i = 0; i < rate * seconds; i++)
				{
					writer.WriteSample((float)Math.Sin(i * 2 * Math.PI * 440 / rate) * 0.8f);
				}
			}
			return path;
		}

		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			do
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			while(DateTime.Now < end);
		}

		public static T Get<T>(object target, string field)
		{
			Type type = target.GetType();
			while(type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) == null)
			{
				type = type.BaseType;
			}
			return (T)type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Raises a control's click handler, as the button or menu item would.
		/// </summary>
		public static void Click(object target, string handler)
		{
			Call(target, handler, null, EventArgs.Empty);
		}

		public static void Key(EVRIVOLyricsDisplayer displayer, Keys keys)
		{
			Call(displayer, "EVRIVOLyricsDisplayer_KeyDown", displayer, new KeyEventArgs(keys));
		}

		public static void Press(EVRIVOLyricsDisplayer displayer, char c)
		{
			Call(displayer, "EVRIVOLyricsDisplayer_KeyPress", displayer, new KeyPressEventArgs(c));
		}

		/// <summary>
		/// Answers the dialogs that open next, one answer each in turn: each returns true once it
		/// has answered the topmost form. A timer ticks inside the dialogs' modal loops.
		/// </summary>
		public static void Answer(params Func<Form, bool>[] answers)
		{
			int next = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form top = Application.OpenForms[Application.OpenForms.Count - 1];
				if(answers[next](top) && ++next == answers.Length)
				{
					timer.Stop();
				}
			};
			timer.Start();
		}

		public static Func<Form, bool> MessageBoxAnswer(DialogResult result)
		{
			return delegate(Form form)
			{
				if(form.GetType().Name != "MessageBoxForm")
				{
					return false;
				}
				form.DialogResult = result;
				return true;
			};
		}

		/// <summary>
		/// Types the path into the file dialog's name box and presses its Open or Save button; a null
		/// path presses Cancel.
		/// </summary>
		public static Func<Form, bool> FileDialogAnswer(string path)
		{
			return delegate(Form form)
			{
				FieldInfo owner = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
				if(!form.Visible || owner == null || !(owner.GetValue(form) is FileDialog))
				{
					return false;
				}
				FileDialog dialog = (FileDialog)owner.GetValue(form);
				if(path == null)
				{
					Get<Button>(dialog, "cancelButton").PerformClick();
					return true;
				}
				Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
				Get<Button>(dialog, "openSaveButton").PerformClick();
				return true;
			};
		}

		public static Func<Form, bool> FolderDialogAnswer(FolderBrowserDialog dialog, string path)
		{
			return delegate(Form form)
			{
				FieldInfo owner = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
				if(!form.Visible || owner == null || owner.GetValue(form) != dialog)
				{
					return false;
				}
				dialog.SelectedPath = path;
				form.DialogResult = DialogResult.OK;
				return true;
			};
		}
	}
}
