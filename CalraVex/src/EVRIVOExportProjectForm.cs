/*
 * Fills a checked list with every project from the Projects window and leaves them all checked.
 * When Export is clicked, it copies the folder of each checked project, one by one, and reports
 * each step on the main window's status line. The target folder is either typed in or picked with
 * the folder dialog. The list is filled only once, when the form is built, so each item index
 * points into projectList.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace CalraVex
{
	/// <summary>
	/// Copies the files of the checked projects into a chosen folder, under
	/// &lt;target&gt;\&lt;category&gt;\&lt;name&gt;.
	/// </summary>
	public class EVRIVOExportProjectForm : System.Windows.Forms.Form
	{
		public CalraVexForm toolsForm;
		private System.Windows.Forms.CheckedListBox projectListBox;
		private System.Windows.Forms.Label targetLabel;
		private System.Windows.Forms.TextBox targetBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Button ExportButton;
		private System.Windows.Forms.Button Cancel_Button;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.ComponentModel.Container components = null;

		public EVRIVOExportProjectForm(CalraVexForm inForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			toolsForm = inForm;
			// The items stand in the order of the project list, so an item's index is its project's.
			foreach(EVRIVOProject project in toolsForm.projectForm.projectList)
			{
				// The second argument checks the item, so every project is exported unless the
				// user unchecks it.
				projectListBox.Items.Add(project.category + " - " + project.name, true);
			}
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
			this.projectListBox = new System.Windows.Forms.CheckedListBox();
			this.targetLabel = new System.Windows.Forms.Label();
			this.targetBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.ExportButton = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// projectListBox
			// 
			this.projectListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.projectListBox.CheckOnClick = true;
			this.projectListBox.Location = new System.Drawing.Point(8, 8);
			this.projectListBox.Name = "projectListBox";
			this.projectListBox.Size = new System.Drawing.Size(376, 244);
			this.projectListBox.TabIndex = 0;
			// 
			// targetLabel
			// 
			this.targetLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.targetLabel.Location = new System.Drawing.Point(8, 268);
			this.targetLabel.Name = "targetLabel";
			this.targetLabel.Size = new System.Drawing.Size(72, 16);
			this.targetLabel.TabIndex = 1;
			this.targetLabel.Text = "Target folder";
			// 
			// targetBox
			// 
			this.targetBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.targetBox.Location = new System.Drawing.Point(80, 264);
			this.targetBox.Name = "targetBox";
			this.targetBox.Size = new System.Drawing.Size(272, 20);
			this.targetBox.TabIndex = 2;
			// 
			// browseButton
			// 
			this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.browseButton.Location = new System.Drawing.Point(356, 263);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(28, 22);
			this.browseButton.TabIndex = 3;
			this.browseButton.Text = "...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// ExportButton
			// 
			this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ExportButton.Location = new System.Drawing.Point(228, 296);
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Size = new System.Drawing.Size(75, 23);
			this.ExportButton.TabIndex = 4;
			this.ExportButton.Text = "Export";
			this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Location = new System.Drawing.Point(309, 296);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(75, 23);
			this.Cancel_Button.TabIndex = 5;
			this.Cancel_Button.Text = "Cancel";
			// 
			// EVRIVOExportProjectForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.Cancel_Button;
			this.ClientSize = new System.Drawing.Size(392, 327);
			this.Controls.Add(this.Cancel_Button);
			this.Controls.Add(this.ExportButton);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.targetBox);
			this.Controls.Add(this.targetLabel);
			this.Controls.Add(this.projectListBox);
			this.Name = "EVRIVOExportProjectForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export projects";
			this.ResumeLayout(false);
		}
		#endregion

		private void browseButton_Click(object sender, System.EventArgs e)
		{
			if(folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				targetBox.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void ExportButton_Click(object sender, System.EventArgs e)
		{
			// With no target typed or chosen, the click does nothing and the dialog stays open.
			if(targetBox.Text == "")
			{
				return;
			}
			foreach(int index in projectListBox.CheckedIndices)
			{
				// Checked indices are item indices, which match projectList positions only while
				// that list is unchanged since the constructor filled the box.
				EVRIVOProject project = (EVRIVOProject)toolsForm.projectForm.projectList[index];
				toolsForm.SetStatusMessage("Exporting project: " + project.category + "/" + project.name);
				// For example, target C:\Out, category Pop and name Song give C:\Out\Pop\Song.
				string targetFolder = targetBox.Text + "\\" + project.category + "\\" + project.name;
				// CreateDirectory also makes any missing parent folders and does nothing if the
				// folder already exists, so exporting again into the same target works.
				Directory.CreateDirectory(targetFolder);
				// Files of the same name are replaced.
				foreach(string file in Directory.GetFiles(project.projectFolder))
				{
					// GetFiles returns only the top-level files of the project folder, so its
					// subfolders are not copied.
					File.Copy(file, targetFolder + "\\" + Path.GetFileName(file), true);
				}
			}
			toolsForm.SetStatusMessage("Done exporting projects");
			// Reached only after every checked project has been copied, and the done message stays
			// on the status line after the dialog closes.
			Close();
		}
	}
}
