/*
 * Lets the user move every time code in the tools form's text file earlier or later by a chosen
 * step, previewing the change live. Activation copies the time-code grid into the text file,
 * zeroes the running total and turns off the lyrics displayer's edit mode. Each button press
 * shifts the text file at once and adds to shiftedTime. On deactivation any unapplied total is
 * shifted back and edit mode restored. Apply zeroes the total first, so nothing is reverted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalraVex
{
	public class EVRIVOTimeShiftForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button EarlierButton;
		private System.Windows.Forms.Button ShiftLaterButton;
		public CalraVexForm toolsForm;
		private System.Windows.Forms.HScrollBar rateScrollBar;
		private System.Windows.Forms.Label shiftRateLabel;
		private System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.Label warningLabel;
		/// <summary>
		/// Step in milliseconds, set by SetShiftRate from the scroll bar position.
		/// </summary>
		private int shiftRate;
		/// <summary>
		/// Net milliseconds shifted since the last activation; Later at 1000 then Earlier at 100
		/// gives 900.
		/// </summary>
		private int shiftedTime = 0;
		private bool lastEditMode;
		private System.Windows.Forms.ToolTip toolTip1;
		private int nActivated = 0;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public EVRIVOTimeShiftForm(CalraVexForm inToolsForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			toolsForm = inToolsForm;
			// Runs after InitializeComponent so the scroll bar's initial value 2 gives a 1000 ms
			// step and fills the label.
			SetShiftRate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVRIVOTimeShiftForm));
			this.EarlierButton = new System.Windows.Forms.Button();
			this.ShiftLaterButton = new System.Windows.Forms.Button();
			this.rateScrollBar = new System.Windows.Forms.HScrollBar();
			this.shiftRateLabel = new System.Windows.Forms.Label();
			this.ApplyButton = new System.Windows.Forms.Button();
			this.warningLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// EarlierButton
			// 
			this.EarlierButton.Location = new System.Drawing.Point(0, 56);
			this.EarlierButton.Name = "EarlierButton";
			this.EarlierButton.TabIndex = 0;
			this.EarlierButton.Text = "<< Earlier";
			this.toolTip1.SetToolTip(this.EarlierButton, "If the text is lagging behind on the music");
			this.EarlierButton.Click += new System.EventHandler(this.EarlierButton_Click);
			// 
			// ShiftLaterButton
			// 
			this.ShiftLaterButton.Location = new System.Drawing.Point(88, 56);
			this.ShiftLaterButton.Name = "ShiftLaterButton";
			this.ShiftLaterButton.TabIndex = 1;
			this.ShiftLaterButton.Text = "Later >>";
			this.toolTip1.SetToolTip(this.ShiftLaterButton, "If the text is too early");
			this.ShiftLaterButton.Click += new System.EventHandler(this.ShiftLaterButton_Click);
			// 
			// rateScrollBar
			// 
			this.rateScrollBar.LargeChange = 1;
			this.rateScrollBar.Location = new System.Drawing.Point(0, 8);
			this.rateScrollBar.Maximum = 3;
			this.rateScrollBar.Name = "rateScrollBar";
			this.rateScrollBar.Size = new System.Drawing.Size(176, 17);
			this.rateScrollBar.TabIndex = 2;
			this.rateScrollBar.Value = 2;
			this.rateScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.rateScrollBar_Scroll);
			// 
			// shiftRateLabel
			// 
			this.shiftRateLabel.Location = new System.Drawing.Point(176, 8);
			this.shiftRateLabel.Name = "shiftRateLabel";
			this.shiftRateLabel.Size = new System.Drawing.Size(176, 16);
			this.shiftRateLabel.TabIndex = 3;
			// 
			// ApplyButton
			// 
			this.ApplyButton.Location = new System.Drawing.Point(272, 56);
			this.ApplyButton.Name = "ApplyButton";
			this.ApplyButton.TabIndex = 4;
			this.ApplyButton.Text = "Apply";
			this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			// 
			// warningLabel
			// 
			this.warningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.warningLabel.ForeColor = System.Drawing.Color.Red;
			this.warningLabel.Location = new System.Drawing.Point(0, 32);
			this.warningLabel.Name = "warningLabel";
			this.warningLabel.Size = new System.Drawing.Size(352, 23);
			this.warningLabel.TabIndex = 5;
			// 
			// EVRIVOTimeShiftForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 86);
			this.ControlBox = false;
			this.Controls.Add(this.warningLabel);
			this.Controls.Add(this.ApplyButton);
			this.Controls.Add(this.shiftRateLabel);
			this.Controls.Add(this.rateScrollBar);
			this.Controls.Add(this.ShiftLaterButton);
			this.Controls.Add(this.EarlierButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EVRIVOTimeShiftForm";
			this.Text = "Time-shifter";
			this.Load += new System.EventHandler(this.EVRIVOTimeShiftForm_Load);
			this.VisibleChanged += new System.EventHandler(this.EVRIVOTimeShiftForm_VisibleChanged);
			this.Activated += new System.EventHandler(this.EVRIVOTimeShiftForm_Activated);
			this.Deactivate += new System.EventHandler(this.EVRIVOTimeShiftForm_Deactivate);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Maps positions 0 to 3 onto 10, 100, 1000 and 10000 ms; Maximum 3 keeps the value in this
		/// range.
		/// </summary>
		private void SetShiftRate() {
			if (rateScrollBar.Value == 0) {
				shiftRate = 10;
				shiftRateLabel.Text = "Tiny: 10 milliseconds";
			}
			else if (rateScrollBar.Value == 1) {
				shiftRate = 100;
				shiftRateLabel.Text = "Small: 1/10 second";
			}
			else if (rateScrollBar.Value == 2) {
				shiftRate = 1000;
				shiftRateLabel.Text = "Normal: 1 second";
			}
			else if (rateScrollBar.Value == 3) {
				shiftRate = 10000;
				shiftRateLabel.Text = "Large: 10 seconds";
			}
		}

		private void rateScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e) {
			SetShiftRate();
		}

		private void EarlierButton_Click(object sender, System.EventArgs e) {
			// When CanSubtract refuses, neither times nor total change and only the warning is
			// set.
			if (toolsForm.textEditor.textFile.CanSubtract(shiftRate)) {
				toolsForm.textEditor.textFile.ShiftTimes(-shiftRate);
				shiftedTime -= shiftRate;
			}
			else {
				warningLabel.Text = "Cannot shift back more";
			}
			SetTitle();
		}

		private void ShiftLaterButton_Click(object sender, System.EventArgs e) {
			// Moving later clears any earlier warning.
			warningLabel.Text = "";
			toolsForm.textEditor.textFile.ShiftTimes(shiftRate);
			shiftedTime += shiftRate;
			SetTitle();
		}

		private void SetTitle() {
			this.Text = "Shifted " + shiftedTime + "ms";
		}

		private void EVRIVOTimeShiftForm_Activated(object sender, System.EventArgs e) {
			warningLabel.Text = "";
			toolsForm.textEditor.UpdateTextFileFromTimeCodeGrid();
			shiftedTime = 0;
			lastEditMode = toolsForm.lyricsDisplayer.editMode;
			toolsForm.lyricsDisplayer.editMode = false;

			SetTitle();
		}

		private void EVRIVOTimeShiftForm_Deactivate(object sender, System.EventArgs e) {
			// Undoes the session's net shift, e.g. a total of -2000 shifts by +2000.
			if (shiftedTime != 0) {
				toolsForm.textEditor.textFile.ShiftTimes(-shiftedTime);
			}
			toolsForm.lyricsDisplayer.editMode = lastEditMode;
		}

		private void EVRIVOTimeShiftForm_Load(object sender, System.EventArgs e) {
		}

		private void ApplyButton_Click(object sender, System.EventArgs e) {
			toolsForm.textEditor.UpdateTextFileFromTimeCodeGrid();
			// With the total at zero, a later Deactivate skips its revert.
			shiftedTime = 0;
			Visible = false;
		}

		private void EVRIVOTimeShiftForm_VisibleChanged(object sender, System.EventArgs e) {
		}
	}
}
