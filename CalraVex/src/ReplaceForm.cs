/*
 * Lets the user swap every occurrence of one string in a text box for another. SetStrings has to
 * run before the dialog is shown: it fills the find box and hands over the text box to edit.
 * Replace rewrites that box's whole text and closes with OK. Cancel, or Escape through
 * CancelButton, closes with Cancel and leaves the text as it was. Enter presses Replace through
 * AcceptButton.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalraVex
{
	/// <summary>
	/// Replaces every instance of the selected text in the editor's text box.
	/// </summary>
	public class ReplaceForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The editor's box that Replace rewrites; it holds null until SetStrings passes it in.
		/// </summary>
		private TextBox textBox;
		private System.Windows.Forms.Label findLabel;
		private System.Windows.Forms.TextBox findBox;
		private System.Windows.Forms.Label replaceLabel;
		private System.Windows.Forms.TextBox replaceBox;
		private System.Windows.Forms.Button ReplaceButton;
		private System.Windows.Forms.Button Cancel_Button;
		private System.ComponentModel.Container components = null;

		public ReplaceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.findLabel = new System.Windows.Forms.Label();
			this.findBox = new System.Windows.Forms.TextBox();
			this.replaceLabel = new System.Windows.Forms.Label();
			this.replaceBox = new System.Windows.Forms.TextBox();
			this.ReplaceButton = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// findLabel
			// 
			this.findLabel.Location = new System.Drawing.Point(8, 12);
			this.findLabel.Name = "findLabel";
			this.findLabel.Size = new System.Drawing.Size(72, 16);
			this.findLabel.TabIndex = 0;
			this.findLabel.Text = "Replace";
			// 
			// findBox
			// 
			this.findBox.Location = new System.Drawing.Point(80, 8);
			this.findBox.Name = "findBox";
			this.findBox.Size = new System.Drawing.Size(200, 20);
			this.findBox.TabIndex = 1;
			// 
			// replaceLabel
			// 
			this.replaceLabel.Location = new System.Drawing.Point(8, 40);
			this.replaceLabel.Name = "replaceLabel";
			this.replaceLabel.Size = new System.Drawing.Size(72, 16);
			this.replaceLabel.TabIndex = 2;
			this.replaceLabel.Text = "With";
			// 
			// replaceBox
			// 
			this.replaceBox.Location = new System.Drawing.Point(80, 36);
			this.replaceBox.Name = "replaceBox";
			this.replaceBox.Size = new System.Drawing.Size(200, 20);
			this.replaceBox.TabIndex = 3;
			// 
			// ReplaceButton
			// 
			this.ReplaceButton.Location = new System.Drawing.Point(124, 68);
			this.ReplaceButton.Name = "ReplaceButton";
			this.ReplaceButton.Size = new System.Drawing.Size(75, 23);
			this.ReplaceButton.TabIndex = 4;
			this.ReplaceButton.Text = "Replace";
			this.ReplaceButton.Click += new System.EventHandler(this.ReplaceButton_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Location = new System.Drawing.Point(205, 68);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(75, 23);
			this.Cancel_Button.TabIndex = 5;
			this.Cancel_Button.Text = "Cancel";
			// 
			// ReplaceForm
			// 
			this.AcceptButton = this.ReplaceButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.Cancel_Button;
			this.ClientSize = new System.Drawing.Size(288, 99);
			this.Controls.Add(this.Cancel_Button);
			this.Controls.Add(this.ReplaceButton);
			this.Controls.Add(this.replaceBox);
			this.Controls.Add(this.replaceLabel);
			this.Controls.Add(this.findBox);
			this.Controls.Add(this.findLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReplaceForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Replace all";
			this.ResumeLayout(false);
		}
		#endregion

		public void SetStrings(string findString, TextBox inTextBox)
		{
			findBox.Text = findString;
			textBox = inTextBox;
		}

		private void ReplaceButton_Click(object sender, System.EventArgs e)
		{
			// Every instance in the text is replaced, as the editor's delete and case tools do.
			textBox.Text = textBox.Text.Replace(findBox.Text, replaceBox.Text);
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
