using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalraVex
{
	/// <summary>
	/// Dialog of Project > External..., which the menu keeps hidden and disabled; it holds only
	/// the main window it is opened from.
	/// </summary>
	public class EVRIVOExternalLyricsForm : System.Windows.Forms.Form
	{
		public CalraVexForm toolsForm;
		private System.ComponentModel.Container components = null;

		public EVRIVOExternalLyricsForm(CalraVexForm inForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			toolsForm = inForm;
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
			// 
			// EVRIVOExternalLyricsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 100);
			this.Name = "EVRIVOExternalLyricsForm";
			this.Text = "External lyrics";
		}
		#endregion
	}
}
