// Stand-in for the FMOD Ex sound engine, which can't be had here. It plays no sound: no
// sound device is driven. It does the engine's other work for real, with only the members that
// Mp3PlayerForm and EVRIVOWaveForm call: it decodes .mp3 files through NLayer and the rest as
// WAV through NAudio.Core, gives their length, hands out their samples as 16-bit PCM, keeps each
// channel's position by the clock and keeps the DSP units' parameters and active state.
using System.Runtime.InteropServices;

namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_FILE_NOTFOUND,
		ERR_FORMAT,
	}

	public class Error
	{
		public static string String(RESULT errcode)
		{
			switch(errcode)
			{
				case RESULT.OK:
					return "No errors.";
				case RESULT.ERR_FILE_NOTFOUND:
					return "File not found.";
				case RESULT.ERR_FORMAT:
					return "Unsupported file or audio format.";
				default:
					return "Unknown error.";
			}
		}
	}

	[global::System.Flags]
	public enum MODE : uint
	{
		DEFAULT = 0x00000000,
		LOOP_OFF = 0x00000001,
		LOOP_NORMAL = 0x00000002,
		_2D = 0x00000008,
		SOFTWARE = 0x00000040,
		CREATESTREAM = 0x00000080,
		ACCURATETIME = 0x00004000,
	}

	public enum TIMEUNIT
	{
		MS = 0x00000001,
		PCM = 0x00000002,
	}

	public enum INITFLAG
	{
		NORMAL = 0x00000000,
	}

	public enum CHANNELINDEX
	{
		FREE = -1,
	}

	public enum DSP_TYPE
	{
		PITCHSHIFT,
		NORMALIZE,
	}

	public enum DSP_PITCHSHIFT
	{
		PITCH,
		FFTSIZE,
	}

	public class Factory
	{
		public static RESULT System_Create(ref System system)
		{
			system = new System();
			return RESULT.OK;
		}
	}

	public class System
	{
		public const uint VERSION = 0x00040303;

		public RESULT getVersion(ref uint version)
		{
			version = VERSION;
			return RESULT.OK;
		}

		public RESULT init(int maxchannels, INITFLAG flags, global::System.IntPtr extradriverdata)
		{
			return RESULT.OK;
		}

		public RESULT close()
		{
			return RESULT.OK;
		}

		public RESULT release()
		{
			return RESULT.OK;
		}

		public RESULT update()
		{
			return RESULT.OK;
		}

		public RESULT createSound(string name, MODE mode, ref Sound sound)
		{
			if(!global::System.IO.File.Exists(name))
			{
				return RESULT.ERR_FILE_NOTFOUND;
			}
			try
			{
				sound = new Sound(name, mode);
			}
			catch(global::System.Exception)
			{
				return RESULT.ERR_FORMAT;
			}
			return RESULT.OK;
		}

		public RESULT playSound(CHANNELINDEX channelid, Sound sound, bool paused, ref Channel channel)
		{
			channel = new Channel(sound, paused);
			return RESULT.OK;
		}

		public RESULT createDSPByType(DSP_TYPE type, ref DSP dsp)
		{
			dsp = new DSP();
			return RESULT.OK;
		}

		public RESULT addDSP(DSP dsp)
		{
			dsp.active = true;
			return RESULT.OK;
		}
	}

	public class Sound
	{
		internal MODE mode;
		internal int sampleRate;
		private int channels;
		private long frames;
		private global::System.IDisposable decoder;
		private NLayer.MpegFile mpegFile;
		private NAudio.Wave.ISampleProvider waveSamples;
		private NAudio.Wave.WaveFileReader waveReader;

		internal Sound(string name, MODE inMode)
		{
			mode = inMode;
			if(global::System.IO.Path.GetExtension(name).ToLower() == ".mp3")
			{
				mpegFile = new NLayer.MpegFile(name);
				decoder = mpegFile;
				sampleRate = mpegFile.SampleRate;
				channels = mpegFile.Channels;
				frames = (long)(mpegFile.Duration.TotalSeconds * sampleRate);
			}
			else
			{
				NAudio.Wave.WaveFileReader reader = new NAudio.Wave.WaveFileReader(name);
				decoder = reader;
				waveReader = reader;
				sampleRate = reader.WaveFormat.SampleRate;
				channels = reader.WaveFormat.Channels;
				frames = reader.Length / reader.WaveFormat.BlockAlign;
				waveSamples = NAudio.Wave.WaveExtensionMethods.ToSampleProvider(reader);
			}
			if(sampleRate <= 0 || channels <= 0 || frames <= 0)
			{
				decoder.Dispose();
				throw new global::System.IO.InvalidDataException("No audio frames in " + name);
			}
		}

		internal uint LengthMs
		{
			get { return (uint)(frames * 1000 / sampleRate); }
		}

		public RESULT getLength(ref uint length, TIMEUNIT lengthtype)
		{
			length = lengthtype == TIMEUNIT.PCM ? (uint)frames : LengthMs;
			return RESULT.OK;
		}

		/// <summary>
		/// A sound plays at its own sample rate, at full volume, in the middle, at the middle
		/// priority.
		/// </summary>
		public RESULT getDefaults(ref float frequency, ref float volume, ref float pan, ref int priority)
		{
			frequency = sampleRate;
			volume = 1;
			pan = 0;
			priority = 128;
			return RESULT.OK;
		}

		/// <summary>
		/// Moves the position that readData reads from to a PCM sample.
		/// </summary>
		public RESULT seekData(uint pcm)
		{
			if(mpegFile != null)
			{
				// NLayer lands on the start of a frame, and the first samples it decodes there
				// lack the frames before them: land two long frames (2 x 1152 samples) early
				// and decode on to pcm.
				mpegFile.Time = global::System.TimeSpan.FromSeconds(global::System.Math.Max(0, ((double)pcm - 2304) / sampleRate));
				float[] skipped = new float[pcm * channels - mpegFile.Position / sizeof(float)];
				mpegFile.ReadSamples(skipped, 0, skipped.Length);
			}
			else
			{
				waveReader.Position = pcm * waveReader.WaveFormat.BlockAlign;
			}
			return RESULT.OK;
		}

		/// <summary>
		/// Copies the next decoded samples as interleaved 16-bit PCM and moves the read position
		/// on; at the end of the sound fewer bytes (or none) are read.
		/// </summary>
		public RESULT readData(global::System.IntPtr buffer, uint length, ref uint read)
		{
			float[] samples = new float[length / 2];
			int count = mpegFile != null ? mpegFile.ReadSamples(samples, 0, samples.Length) : waveSamples.Read(samples, 0, samples.Length);
			short[] pcm = new short[count];
			for(int i = 0; i < count; i++)
			{
				pcm[i] = (short)(global::System.Math.Max(-1f, global::System.Math.Min(1f, samples[i])) * short.MaxValue);
			}
			Marshal.Copy(pcm, 0, buffer, count);
			read = (uint)(count * 2);
			return RESULT.OK;
		}

		public RESULT release()
		{
			decoder.Dispose();
			return RESULT.OK;
		}
	}

	/// <summary>
	/// The position runs with the clock from playSound on, at the channel's frequency divided by
	/// the sound's own sample rate, and stands still while paused.
	/// </summary>
	public class Channel
	{
		private Sound sound;
		private bool paused;
		private bool playing = true;
		private float frequency;
		private float volume = 1;
		private double startPosition;
		private global::System.Diagnostics.Stopwatch clock = global::System.Diagnostics.Stopwatch.StartNew();

		internal Channel(Sound inSound, bool inPaused)
		{
			sound = inSound;
			paused = inPaused;
			frequency = sound.sampleRate;
		}

		private double Position()
		{
			double position = startPosition;
			if(!paused && playing)
			{
				position += clock.Elapsed.TotalMilliseconds * frequency / sound.sampleRate;
			}
			if((sound.mode & MODE.LOOP_NORMAL) != 0)
			{
				return position % sound.LengthMs;
			}
			return global::System.Math.Min(position, sound.LengthMs);
		}

		private void Restart(double position)
		{
			startPosition = position;
			clock.Restart();
		}

		public RESULT stop()
		{
			Restart(Position());
			playing = false;
			return RESULT.OK;
		}

		public RESULT setPaused(bool inPaused)
		{
			Restart(Position());
			paused = inPaused;
			return RESULT.OK;
		}

		public RESULT getPaused(ref bool outPaused)
		{
			outPaused = paused;
			return RESULT.OK;
		}

		public RESULT setFrequency(float inFrequency)
		{
			Restart(Position());
			frequency = inFrequency;
			return RESULT.OK;
		}

		public RESULT getPosition(ref uint position, TIMEUNIT postype)
		{
			double ms = Position();
			position = postype == TIMEUNIT.PCM ? (uint)(ms * sound.sampleRate / 1000) : (uint)ms;
			return RESULT.OK;
		}

		public RESULT setPosition(uint position, TIMEUNIT postype)
		{
			Restart(postype == TIMEUNIT.PCM ? position * 1000.0 / sound.sampleRate : position);
			return RESULT.OK;
		}

		public RESULT setVolume(float inVolume)
		{
			volume = inVolume;
			return RESULT.OK;
		}

		public RESULT getVolume(ref float outVolume)
		{
			outVolume = volume;
			return RESULT.OK;
		}

		public RESULT isPlaying(ref bool isplaying)
		{
			isplaying = playing;
			return RESULT.OK;
		}
	}

	public class DSP
	{
		internal bool active;
		private float[] parameters = new float[2];

		public RESULT setParameter(int index, float value)
		{
			parameters[index] = value;
			return RESULT.OK;
		}

		public RESULT getActive(ref bool outActive)
		{
			outActive = active;
			return RESULT.OK;
		}

		public RESULT remove()
		{
			active = false;
			return RESULT.OK;
		}
	}
}
