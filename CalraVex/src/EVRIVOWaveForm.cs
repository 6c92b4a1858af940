/*
 * Shows a live strip of 16-bit samples from an FMOD sound at the player's current playback time.
 * SetSound swaps the sound and starts a 10 ms timer. Each tick takes the time in ms from the owner
 * form's player, and GetSample reads 100 samples at that point into a reused buffer. The paint
 * handler then draws one vertical line per sample. peakdata points at that same buffer and stays
 * null until a sample has been read, so until then nothing is drawn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace CalraVex {
	public class EVRIVOWaveForm : System.Windows.Forms.Form{

        private System.ComponentModel.IContainer components;

		private CalraVexForm	toolsForm;
		private Font			font;
        private StringFormat	stringFormat;
        public FMOD.Sound		sound;
		private short[]			peakdata;
		private short[]			weakdata;
		private int				audiolength;
		private short			globalpeak;
		private short			globalweak;
		/// <summary>
		/// Reused on every read, with one sample per drawn column; peakdata refers to this same
		/// array.
		/// </summary>
		private short[]			rawBuffer = new short[100];
		private uint			wscale = 1;
		private uint			samplerate;
		private System.Windows.Forms.Timer timer1;



		public EVRIVOWaveForm(CalraVexForm inToolsForm){
			this.InitializeComponent();

			this.toolsForm = inToolsForm;

			// All drawing happens in the Paint handler into a back buffer, so repainting every 10
			// ms does not flicker.
			this.SetStyle(ControlStyles.UserPaint,  true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		}

		
		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows フォーム デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// コードエディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // EVRIVOWaveForm
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.MidnightBlue;
            this.ClientSize = new System.Drawing.Size(464, 217);
            this.Name = "EVRIVOWaveForm";
            this.Text = "EVRIVOWaveForm";
            this.Load += new System.EventHandler(this.EVRIVOWaveForm_Load);
            this.DoubleClick += new System.EventHandler(this.EVRIVOWaveForm_DoubleClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EVRIVOWaveForm_Paint);

        }


		#endregion

		private void EVRIVOWaveForm_Load(object sender, System.EventArgs e) {
			this.font = new Font("Courier",16);
            this.stringFormat = new StringFormat();
            stringFormat.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
		}


		public void SetSound(FMOD.Sound inSound){
			// The timer is only started here, so nothing is sampled before the first call.
			timer1.Stop();
			this.sound	=	inSound;
			timer1.Start();
		}

		public void GetSample(int pos){
			if (this.sound != null) {
				this.peakdata	= null;
				this.weakdata	= null;

				uint bufferlength = 0, bufferlengthms = 0;

                // The PCM and ms lengths map pos to a sample offset: 441000 samples over 10000 ms
                // puts pos 2500 at 110250. The long cast keeps pos times length from overflowing
                // uint.
                this.sound.getLength(ref bufferlength, FMOD.TIMEUNIT.PCM);
                this.sound.getLength(ref bufferlengthms, FMOD.TIMEUNIT.MS);
				
				int rawBytes = rawBuffer.Length * sizeof(short);
				// FMOD fills unmanaged memory, which is copied into rawBuffer and then freed.
				IntPtr rawPtr = Marshal.AllocHGlobal(rawBytes);

                // The samples are read from the position pos (ms) on. bufferlength is overwritten
                // with the bytes actually read.
                this.sound.seekData((uint)((long)pos * bufferlength / bufferlengthms));
                this.sound.readData(rawPtr, (uint)rawBytes, ref bufferlength);

				Marshal.Copy(rawPtr, rawBuffer,0,rawBuffer.Length);
				this.audiolength	= (int)bufferlengthms;
				this.peakdata	= rawBuffer;

				Marshal.FreeHGlobal(rawPtr);
			}
		}

		public RectangleF GetStringRect(string s, Font stringFont, RectangleF layoutRect, StringFormat stringFormat,Graphics g){
			bool isnull = false;

			// An empty string is measured as one space so the box keeps the font's line height,
			// and its width is then forced to 0.
			if (s.Length == 0){
				 s = " ";
				 isnull = true;
			}

            System.Drawing.CharacterRange[] characterRanges = { new System.Drawing.CharacterRange(0, s.Length) };

			stringFormat.SetMeasurableCharacterRanges(characterRanges);
			System.Drawing.Region[] c = new System.Drawing.Region[1];
			c = g.MeasureCharacterRanges(s, stringFont, layoutRect, stringFormat);

			RectangleF resultRect = c[0].GetBounds(g);

			if (isnull) {
				resultRect.Width =0;
			}

			return  resultRect;
		}

        private void EVRIVOWaveForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            Pen wavePen	=	new Pen(Color.FromArgb(120, 200, 160));
			Pen whitePen	=	new Pen(Color.White);

			int pos			= this.toolsForm.mp3Player.GetMp3Time();

			if (peakdata == null){
				wavePen.Dispose();
				whitePen.Dispose();
				return;
			}

			Graphics g = e.Graphics;
			long ratio = globalpeak / (this.Height-30);
            int pos_int = this.toolsForm.mp3Player.GetMp3Time();
			for (int i = 0; i < rawBuffer.Length ; i ++){
				// pos_int starts at the playback time and grows by one per column, so only columns
				// below the length are drawn: at 9950 of 10000 ms, the first 50.
				if (pos_int < this.audiolength ){
					g.DrawLine(wavePen,i,0,i,rawBuffer[i]);
				}
				pos_int++;
			}
			wavePen.Dispose();
			whitePen.Dispose();

        }

		public void DrawWave(){
            this.Invalidate();
		}

		private void EVRIVOWaveForm_DoubleClick(object sender, System.EventArgs e) {
            this.Invalidate();
		}

		private void timer1_Tick(object sender, System.EventArgs e) {
			
			this.GetSample(this.toolsForm.mp3Player.GetMp3Time());
            this.Invalidate();
		}
    }
}
