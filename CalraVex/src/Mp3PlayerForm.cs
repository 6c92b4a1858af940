/*
 * Plays one audio file through FMOD with play/pause, stop, seeking, volume and slowed-down
 * playback. The Load handler creates the FMOD system, the two pitch shifters and the normalizer,
 * so it must run before OpenMp3. OpenMp3 replaces the sound, passes it to the tools form's
 * waveform view and sizes the position bar in milliseconds. Play starts a channel through PlayMp3
 * or toggles its pause, and while it runs, timer1 polls the channel to update the title, the bar,
 * a volume ramp and the isPlaying flag. Dragging the bar mutes and pauses, and the mouse-up seeks;
 * the speed bar lowers frequency while the shifters restore pitch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CalraVex
{
    public class Mp3PlayerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// A null channel means nothing is playing: Stop and OpenMp3 clear it, PlayMp3 sets it, and
        /// callers check it before calling on the channel.
        /// </summary>
        private FMOD.System system;
        private FMOD.Sound sound;
        private FMOD.Channel channel;

        public string displayFileName = "";
        public string currentFileName = "";

        /// <summary>
        /// Set by the position bar's Scroll handler and cleared on mouse-up, so a mouse-up seeks
        /// only after a real scroll.
        /// </summary>
        private bool isScrolling;
        /// <summary>
        /// isPaused is a cache that IsPaused refreshes; isPlaying is refreshed by each timer tick
        /// and cleared by Stop.
        /// </summary>
        private bool isPlaying, isPaused;
        /// <summary>
        /// Target channel volume, 0 to 1, taken from the volume bar; the timer ramps the channel
        /// back up to it.
        /// </summary>
        private float gVolume;
        /// <summary>
        /// Frequency that plays the sound at normal speed; OpenMp3 overwrites it with the loaded
        /// file's default, and SetSpeed scales it.
        /// </summary>
        private float defaultFrequency = 44100;

        private EVRIVOWaveForm waveForm;
        private CalraVexForm toolsForm;

        /// <summary>
        /// Position in milliseconds saved by GetMp3Time and GetPreviousMp3Time.
        /// </summary>
        private uint previousMp3Time;

        /// <summary>
        /// Two pitch shifters let the slowest speed raise pitch twice in series; all three DSPs are
        /// added to and removed from the system's DSP chain, not the channel's.
        /// </summary>
        FMOD.DSP dspPitchShift, dspPitchShift2, dspNormalize;

        private System.Windows.Forms.Button PlayButton;
        private System.Windows.Forms.Button StopButton;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.HScrollBar speedScrollbar;
        private System.Windows.Forms.Label speedLabel;
        private System.Windows.Forms.TrackBar positionTrackBar;
        private System.Windows.Forms.HScrollBar volumeScrollBar;
        private System.Windows.Forms.Label volumeLabel;
        private System.Windows.Forms.CheckBox NoFixPitchCheckbox;
        private System.Windows.Forms.CheckBox NormalizeCheckbox;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The FMOD system is created in the Load handler, not here.
        /// </summary>
        public Mp3PlayerForm(CalraVexForm inToolsForm)
        {
            InitializeComponent();
            toolsForm = inToolsForm;
        }

        /// <summary>
        /// Stops the channel and releases the sound before releasing the system that created them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (channel != null)
                {
                    channel.stop();
                }                          

                if (sound != null)
                {
                    sound.release();
                }                           

                system.release();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (Mp3PlayerForm));
            this.PlayButton = new System.Windows.Forms.Button();
            this.StopButton = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.speedScrollbar = new System.Windows.Forms.HScrollBar();
            this.speedLabel = new System.Windows.Forms.Label();
            this.positionTrackBar = new System.Windows.Forms.TrackBar();
            this.volumeScrollBar = new System.Windows.Forms.HScrollBar();
            this.volumeLabel = new System.Windows.Forms.Label();
            this.NoFixPitchCheckbox = new System.Windows.Forms.CheckBox();
            this.NormalizeCheckbox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.positionTrackBar)).BeginInit();
            this.SuspendLayout();
            this.PlayButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.PlayButton.Location = new System.Drawing.Point(0, 88);
            this.PlayButton.Name = "PlayButton";
            this.PlayButton.Size = new System.Drawing.Size(75, 23);
            this.PlayButton.TabIndex = 0;
            this.PlayButton.Text = "Play";
            this.PlayButton.Click += new System.EventHandler(this.PlayButton_Click);
            this.StopButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.StopButton.Location = new System.Drawing.Point(80, 88);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new System.Drawing.Size(75, 23);
            this.StopButton.TabIndex = 1;
            this.StopButton.Text = "Stop";
            this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.speedScrollbar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.speedScrollbar.LargeChange = 1;
            this.speedScrollbar.Location = new System.Drawing.Point(0, 48);
            this.speedScrollbar.Maximum = 4;
            this.speedScrollbar.Minimum = 1;
            this.speedScrollbar.Name = "speedScrollbar";
            this.speedScrollbar.Size = new System.Drawing.Size(96, 16);
            this.speedScrollbar.TabIndex = 4;
            this.speedScrollbar.Value = 4;
            this.speedScrollbar.ValueChanged += new System.EventHandler(this.speedScrollbar_ValueChanged);
            this.speedScrollbar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.speedScrollbar_Scroll);
            this.speedLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.speedLabel.AutoSize = true;
            this.speedLabel.Location = new System.Drawing.Point(96, 48);
            this.speedLabel.Name = "speedLabel";
            this.speedLabel.Size = new System.Drawing.Size(55, 13);
            this.speedLabel.TabIndex = 5;
            this.speedLabel.Text = "Speed / 1";
            this.positionTrackBar.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.positionTrackBar.Location = new System.Drawing.Point(0, 0);
            this.positionTrackBar.Name = "positionTrackBar";
            this.positionTrackBar.Size = new System.Drawing.Size(306, 45);
            this.positionTrackBar.TabIndex = 7;
            this.positionTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.positionTrackBar.Scroll += new System.EventHandler(this.positionTrackBar_Scroll);
            this.positionTrackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.positionTrackBar_MouseUp);
            this.volumeScrollBar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.volumeScrollBar.LargeChange = 1;
            this.volumeScrollBar.Location = new System.Drawing.Point(0, 64);
            this.volumeScrollBar.Maximum = 10;
            this.volumeScrollBar.Name = "volumeScrollBar";
            this.volumeScrollBar.Size = new System.Drawing.Size(96, 16);
            this.volumeScrollBar.TabIndex = 9;
            this.volumeScrollBar.Value = 5;
            this.volumeScrollBar.ValueChanged += new System.EventHandler(this.volumeScrollBar_ValueChanged);
            this.volumeScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.volumeScrollBar_Scroll);
            this.volumeLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.volumeLabel.AutoSize = true;
            this.volumeLabel.Location = new System.Drawing.Point(96, 64);
            this.volumeLabel.Name = "volumeLabel";
            this.volumeLabel.Size = new System.Drawing.Size(65, 13);
            this.volumeLabel.TabIndex = 10;
            this.volumeLabel.Text = "Volume 50%";
            this.NoFixPitchCheckbox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.NoFixPitchCheckbox.AutoSize = true;
            this.NoFixPitchCheckbox.Location = new System.Drawing.Point(188, 48);
            this.NoFixPitchCheckbox.Name = "NoFixPitchCheckbox";
            this.NoFixPitchCheckbox.Size = new System.Drawing.Size(90, 17);
            this.NoFixPitchCheckbox.TabIndex = 11;
            this.NoFixPitchCheckbox.Text = "Don\'t fix pitch";
            this.NoFixPitchCheckbox.UseVisualStyleBackColor = true;
            this.NoFixPitchCheckbox.CheckedChanged += new System.EventHandler(this.NoFixPitchCheckbox_CheckedChanged);
            this.NormalizeCheckbox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.NormalizeCheckbox.AutoSize = true;
            this.NormalizeCheckbox.Checked = true;
            this.NormalizeCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NormalizeCheckbox.Location = new System.Drawing.Point(188, 64);
            this.NormalizeCheckbox.Name = "NormalizeCheckbox";
            this.NormalizeCheckbox.Size = new System.Drawing.Size(72, 17);
            this.NormalizeCheckbox.TabIndex = 12;
            this.NormalizeCheckbox.Text = "Normalize";
            this.NormalizeCheckbox.UseVisualStyleBackColor = true;
            this.NormalizeCheckbox.CheckedChanged += new System.EventHandler(this.NormalizeCheckbox_CheckedChanged);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(306, 110);
            this.ControlBox = false;
            this.Controls.Add(this.NormalizeCheckbox);
            this.Controls.Add(this.NoFixPitchCheckbox);
            this.Controls.Add(this.speedLabel);
            this.Controls.Add(this.volumeLabel);
            this.Controls.Add(this.speedScrollbar);
            this.Controls.Add(this.volumeScrollBar);
            this.Controls.Add(this.positionTrackBar);
            this.Controls.Add(this.StopButton);
            this.Controls.Add(this.PlayButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Mp3PlayerForm";
            this.Text = "Mp3 Player";
            this.Load += new System.EventHandler(this.Mp3PlayerForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.positionTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private void PlayButton_Click(object sender, System.EventArgs e)
        {
            Play();
        }

        /// <summary>
        /// Toggles pause on an existing channel and sets the button caption to the next action;
        /// with no channel, it starts playback. Each branch calls IsPaused to refresh the cached
        /// isPaused that the position bar's mouse-up reads.
        /// </summary>
        public void Play()
        {
            if (channel != null)
            {
                if (IsPaused())
                {
                    ERRCHECK(channel.setPaused(false));
                    PlayButton.Text = "Pause";
                    IsPaused();
                }
                else
                {
                    channel.setPaused(true);
                    PlayButton.Text = "Play";
                    IsPaused();
                }
            }
            else
            {
                PlayMp3();
                IsPaused();
            }
        }

        /// <summary>
        /// Resets the cache to false before asking FMOD, so with no channel it reports not paused.
        /// </summary>
        public bool IsPaused()
        {
            isPaused = false;

            if (channel != null)
            {
                ERRCHECK(channel.getPaused(ref isPaused));
            }

            return isPaused;
        }

        /// <summary>
        /// Does nothing until OpenMp3 has loaded a sound.
        /// </summary>
        void PlayMp3()
        {
            if (sound == null)
            {
                return;
            }

            // paused is false, so sound starts at once. SetVolume and SetSpeed must come after,
            // because they only reach the channel once one exists.
            FMOD.RESULT r = system.playSound(FMOD.CHANNELINDEX.FREE, sound, false, ref channel);
            SetVolume();
            SetSpeed();
            // The timer starts before the result is checked; a failed playSound ends the process
            // inside ERRCHECK.
            timer1.Start();
            ERRCHECK(r);
            PlayButton.Text = "Pause";
        }

        private void StopButton_Click(object sender, System.EventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// Clearing the channel makes the next Play start a new channel through PlayMp3 instead of
        /// toggling pause.
        /// </summary>
        public void Stop()
        {
            if (channel != null)
            {
                channel.stop();
                timer1.Stop();
                // The stopped timer no longer refreshes isPlaying, so it is cleared here.
                isPlaying = false;
                channel = null;
            }

            PlayButton.Text = "Play";
        }

        private void Mp3PlayerForm_Load(object sender, System.EventArgs e)
        {
            uint version = 0;
            // The steps run in order: create, check the version, init, then build the DSPs from
            // the system.
            FMOD.RESULT result = FMOD.Factory.System_Create(ref system);
            ERRCHECK(result);

            result = system.getVersion(ref version);
            ERRCHECK(result);

            // 0x40303 is the lowest FMOD version accepted; an older one is reported in hex and the
            // application is asked to exit.
            if (version < 0x40303)
            {
                System.Windows.Forms.MessageBox.Show("Error!  You are using an old version of FMOD " + version.ToString("X") + ".  This program requires " + (0x40303).ToString("X") + ".");
                Application.Exit(); 
            }

            // Initialises with room for a single channel, matching the one sound this form plays.
            result = system.init(1, FMOD.INITFLAG.NORMAL, IntPtr.Zero);

            ERRCHECK(result);

            result = system.createDSPByType(FMOD.DSP_TYPE.PITCHSHIFT, ref dspPitchShift);
            ERRCHECK(result);
            // FFT size 4096 is set on both shifters; their PITCH is set later by SetSpeed.
            dspPitchShift.setParameter((int)FMOD.DSP_PITCHSHIFT.FFTSIZE, 4096);

            result = system.createDSPByType(FMOD.DSP_TYPE.PITCHSHIFT, ref dspPitchShift2);
            ERRCHECK(result);
            dspPitchShift2.setParameter((int)FMOD.DSP_PITCHSHIFT.FFTSIZE, 4096);

            result = system.createDSPByType(FMOD.DSP_TYPE.NORMALIZE, ref dspNormalize);
            ERRCHECK(result);
            // Applies the checkbox's starting state, which is checked, so the normalizer is in the
            // chain from the start.
            Normalize(this.NormalizeCheckbox.Checked);
        }

        /// <summary>
        /// Any result other than OK shows FMOD's error text and ends the whole process with exit
        /// code -1, so code after a call to it can assume success.
        /// </summary>
        void ERRCHECK(FMOD.RESULT result)
        {
            if (result != FMOD.RESULT.OK)
            {
                System.Windows.Forms.MessageBox.Show("FMOD error! " + result + " - " + FMOD.Error.String(result));
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Runs at a 1 ms interval, and system.update is called on each tick to keep FMOD
        /// processing.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            system.update();

            isPlaying = false;

            if (channel != null)
            {
                uint ms = 0;
                uint lenms = 0;

                channel.getPosition(ref ms, FMOD.TIMEUNIT.MS);
                sound.getLength(ref lenms, FMOD.TIMEUNIT.MS);

                // A position past the length restarts at 0.
                if (ms > lenms)
                {
                    SetMp3Time(0);
                }                       

                // Shows minutes:seconds:hundredths without padding: 83450 ms gives 83450/1000/60 =
                // 1, 83450/1000%60 = 23 and 83450/10%100 = 45, so "1:23:45", while 61050 gives
                // "1:1:5".
                this.Text = displayFileName + " " + ms / 1000 / 60 + ":" + ms / 1000 % 60 + ":" + ms / 10 % 100 + "/" + lenms / 1000 / 60 + ":" + lenms / 1000 % 60 + ":" + lenms / 10 % 100;

                // Because Maximum is the length in ms, the bar's Value maps one to one to
                // position; the range check keeps Value inside the bar's limits.
                if (ms > 0 && ms < this.positionTrackBar.Maximum)
                {
                    this.positionTrackBar.Value = (int)ms;
                }

                // Raises volume by 0.1 per tick while it is below gVolume, so after the scroll
                // handler mutes the channel the sound fades back in over a few ticks; lowering is
                // left to SetVolume.
                float volume = 1;
                channel.getVolume(ref volume);
                if (volume < gVolume)
                {
                    channel.setVolume(volume + 0.1f);
                }

                // Refreshes isPlaying; it stays false when there is no channel.
                channel.isPlaying(ref isPlaying);
            }
        }

        private void speedScrollbar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            SetSpeed();
        }

        /// <summary>
        /// Speed is Value / Maximum with Value 1 to 4, so frequency = the file's own frequency *
        /// Value / 4. For example, 3 gives 33075 for a 44100 Hz file and the label
        /// "Speed / 1.333333". Lower frequency lowers pitch,
        /// and unless "Don't fix pitch" is checked the shifters raise it back by Maximum / Value:
        /// 1.33 for 3, 2 for 2, and 2 x 2 = 4 for 1. Only acts on a live channel.
        /// </summary>
        private void SetSpeed()
        {
            if (channel != null)
            {
                int scrollBarMax = this.speedScrollbar.Maximum;
                int scrollBarValue = this.speedScrollbar.Value;

                speedLabel.Text = ("Speed / " + (scrollBarMax / (float)scrollBarValue));
                channel.setFrequency((defaultFrequency * scrollBarValue) / scrollBarMax);

                // Reads which shifters are in the chain so each is added or removed only when its
                // state must change.
                bool ps1active = false;
                dspPitchShift.getActive(ref ps1active);

                bool ps2active = false;
                dspPitchShift2.getActive(ref ps2active);

                // With pitch fixing off, both shifters leave the chain and only the frequency
                // change applies.
                if (this.NoFixPitchCheckbox.Checked)
                {
                    if (ps2active)
                    {
                        dspPitchShift2.remove();
                    }

                    if (ps1active)
                    {
                        dspPitchShift.remove();
                        return;
                    }
                }
                else
                {
                    // Full speed needs no correction, so both shifters leave the chain.
                    if (scrollBarValue == 4)
                    {
                        if (ps2active)
                        {
                            dspPitchShift2.remove();
                        }

                        if (ps1active)
                        {
                            dspPitchShift.remove();
                            return;
                        }
                    }
                    else if (scrollBarValue == 3)
                    {
                        // The pitch is set before any add, so it also updates a shifter already in
                        // the chain.
                        dspPitchShift.setParameter((int)FMOD.DSP_PITCHSHIFT.PITCH, 1.33f);

                        if (ps2active)
                        {
                            dspPitchShift2.remove();
                        }

                        if (!ps1active)
                        {
                            system.addDSP(dspPitchShift);
                            return;
                        }
                    }
                    else if (scrollBarValue == 2)
                    {
                        dspPitchShift.setParameter((int)FMOD.DSP_PITCHSHIFT.PITCH, 2);

                        if (ps2active)
                        {
                            dspPitchShift2.remove();
                        }

                        if (!ps1active)
                        {
                            system.addDSP(dspPitchShift);
                            return;
                        }
                    }
                    else if (scrollBarValue == 1)
                    {
                        dspPitchShift.setParameter((int)FMOD.DSP_PITCHSHIFT.PITCH, 2);
                        dspPitchShift2.setParameter((int)FMOD.DSP_PITCHSHIFT.PITCH, 2);

                        // Each shifter is added only if missing, so repeated calls do not add one
                        // twice.
                        if (!ps1active)
                        {
                            system.addDSP(dspPitchShift);
                        }

                        if (!ps2active)
                        {
                            system.addDSP(dspPitchShift2);
                        }
                    }
                }
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Closes the current system, then creates and initialises a new one with one channel.
        /// </summary>
        private void ReInitSystem()
        {
            system.close();

            FMOD.RESULT result = FMOD.Factory.System_Create(ref system);
            ERRCHECK(result);

            result = system.init(1, FMOD.INITFLAG.NORMAL, IntPtr.Zero);

            ERRCHECK(result);
        }

        /// <summary>
        /// Replaces the loaded file: stops playback, releases the old sound, creates the new one
        /// and resets the position bar. It returns true, since failures end the process in
        /// ERRCHECK.
        /// </summary>
        public bool OpenMp3(string fileName)
        {
            // Stopped first so a tick does not read the channel or sound while they are replaced.
            timer1.Stop();

            system.update();

            FMOD.RESULT result;

            // Read before Stop clears isPlaying, so a file opened while another plays starts
            // playing at once.
            bool playAuto = isPlaying;

            Stop();

            if (channel != null)
            {
                channel = null;
            }

            if (sound != null)
            {
                result = sound.release();
                ERRCHECK(result);
                sound = null;
            }

            // Opened as a looping 2D software stream with accurate timing: the file is streamed,
            // not loaded whole, and its length in ms is exact.
            result = system.createSound(fileName, FMOD.MODE.LOOP_NORMAL | FMOD.MODE._2D | FMOD.MODE.SOFTWARE | FMOD.MODE.CREATESTREAM | FMOD.MODE.ACCURATETIME, ref sound);
            ERRCHECK(result);
            // The file's own sample rate is the frequency that plays it at full speed.
            float defaultVolume = 0, defaultPan = 0;
            int defaultPriority = 0;
            result = sound.getDefaults(ref defaultFrequency, ref defaultVolume, ref defaultPan, ref defaultPriority);
            ERRCHECK(result);
            // The waveform view is fetched from the tools form on each open and given the new
            // sound.
            waveForm = toolsForm.waveForm;
            waveForm.SetSound(sound);

            uint lenms = 0;
            result = sound.getLength(ref lenms, FMOD.TIMEUNIT.MS);
            ERRCHECK(result);

            positionTrackBar.Minimum = 0;
            // The length in ms becomes the bar's Maximum; arrow keys move 5 s and page keys 10 s.
            positionTrackBar.Maximum = (int)lenms;
            positionTrackBar.SmallChange = 5000;
            positionTrackBar.LargeChange = 10000;
            positionTrackBar.Value = 0;

            ERRCHECK(result);
            
            currentFileName = fileName;
            displayFileName = Path.GetFileName(currentFileName);
            SetMp3Time(0);

            if (playAuto)
            {
                PlayMp3();
            }
            Refresh();

            return true;
        }

        /// <summary>
        /// Mutes and pauses the channel while the bar moves, and stops the timer so ticks do not
        /// overwrite the Value being dragged; volume comes back through the timer's ramp.
        /// </summary>
        private void positionTrackBar_Scroll(object sender, System.EventArgs e)
        {
            if (channel != null)
            {
                channel.setVolume(0);
                channel.setPaused(true);
                timer1.Stop();
                isScrolling = true;
                // Arrow and page keys scroll with no mouse-up to follow, so their seek is applied
                // at once.
                if (Control.MouseButtons == MouseButtons.None)
                {
                    positionTrackBar_MouseUp(sender, null);
                }
            }
        }

        /// <summary>
        /// Seeks to the bar's Value and resumes only if the cached isPaused says playback was
        /// running. That cache was last refreshed before the scroll paused the channel. e is
        /// unused, so the Scroll handler can pass null.
        /// </summary>
        private void positionTrackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (channel != null && isScrolling)
            {
                SetMp3Time(this.positionTrackBar.Value);

                if (!isPaused)
                {
                    channel.setPaused(false);
                }

                isScrolling = false;
                timer1.Start();
            }
        }

        /// <summary>
        /// Returns the position in ms, or 0 with no channel, and saves it for GetPreviousMp3Time.
        /// </summary>
        public int GetMp3Time()
        {
            if (channel != null)
            {
                uint ms = 0;
                channel.getPosition(ref ms, FMOD.TIMEUNIT.MS);
                previousMp3Time = ms;

                return (int)ms;
            }
            return 0;
        }

        /// <summary>
        /// Returns the saved position and stores the current one in its place, so each call reports
        /// where the previous call left it: a save of 1000 followed by a call at 1500 returns 1000
        /// and stores 1500.
        /// </summary>
        public int GetPreviousMp3Time()
        {
            if (channel != null)
            {
                int oldTime = (int)previousMp3Time;
                channel.getPosition(ref previousMp3Time, FMOD.TIMEUNIT.MS);
                return oldTime;
            }
            return 0;
        }

        /// <summary>
        /// Clamps pos to 0..length-1 ms before seeking: for a 180000 ms file, 200000 becomes 179999
        /// and -5 becomes 0. Returns 1 if a channel was there to seek, else 0.
        /// </summary>
        public int SetMp3Time(int pos)
        {
            if (channel != null)
            {
                system.update();

                FMOD.RESULT result;
                uint lenms = 0;

                result = sound.getLength(ref lenms, FMOD.TIMEUNIT.MS);
                ERRCHECK(result);

                if (pos > lenms - 1)
                {
                    pos = (int)lenms - 1;
                }

                if (pos < 0)
                {
                    pos = 0;
                }

                channel.setPosition((uint)pos, FMOD.TIMEUNIT.MS);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the value from the last timer tick or Stop, not a live query.
        /// </summary>
        public bool IsPlaying()
        {
            return isPlaying;
        }

        /// <summary>
        /// Maps the bar's 0 to 10 to volume 0 to 1: 5 gives 0.5 and "Volume 50%". gVolume is stored
        /// even with no channel, so PlayMp3 applies it later.
        /// </summary>
        public void SetVolume()
        {
            gVolume = this.volumeScrollBar.Value / 10f;
            volumeLabel.Text = ("Volume " + (this.volumeScrollBar.Value * 10) + "%");

            if (channel != null)
            {
                channel.setVolume(gVolume);
            }
        }

        private void volumeScrollBar_ValueChanged(object sender, System.EventArgs e)
        {
            SetVolume();
        }

        private void volumeScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            SetVolume();
        }

        /// <summary>
        /// Steps by SmallChange only while staying within the bar's range; setting Value fires
        /// ValueChanged, which calls SetVolume.
        /// </summary>
        public void VolumeUp()
        {
            if (this.volumeScrollBar.Value + this.volumeScrollBar.SmallChange <= this.volumeScrollBar.Maximum)
            {
                this.volumeScrollBar.Value += this.volumeScrollBar.SmallChange;
            }
        }

        public void VolumeDown()
        {
            if (this.volumeScrollBar.Value - this.volumeScrollBar.SmallChange >= this.volumeScrollBar.Minimum)
            {
                this.volumeScrollBar.Value -= this.volumeScrollBar.SmallChange;
            }
        }

        /// <summary>
        /// A higher value is faster, with 4 as full speed; setting Value fires ValueChanged, which
        /// calls SetSpeed.
        /// </summary>
        public void Faster()
        {
            if (this.speedScrollbar.Value + this.speedScrollbar.SmallChange <= this.speedScrollbar.Maximum)
            {
                this.speedScrollbar.Value += this.speedScrollbar.SmallChange;
            }
        }

        public void Slower()
        {
            if (this.speedScrollbar.Value - this.speedScrollbar.SmallChange >= this.speedScrollbar.Minimum)
            {
                this.speedScrollbar.Value -= this.speedScrollbar.SmallChange;
            }
        }

        private void speedScrollbar_ValueChanged(object sender, System.EventArgs e)
        {
            SetSpeed();
        }

        private void NoFixPitchCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            SetSpeed();
        }

        private void NormalizeCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            Normalize(this.NormalizeCheckbox.Checked);
        }

        /// <summary>
        /// Adds the normalizer to the system's DSP chain or takes it out, so it acts on everything
        /// the system plays.
        /// </summary>
        void Normalize(bool enabled)
        {
            if (enabled)
            {
                system.addDSP(dspNormalize);
            }
            else
            {
                dspNormalize.remove();
            }
        }
    }
}
