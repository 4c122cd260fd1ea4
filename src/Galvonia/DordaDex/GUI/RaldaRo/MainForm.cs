/*
 * Main window with one button. The button asks for a .mem save path, passes that path to
 * ExportFromScreenshotForm.ShowModalDialog, and shows it in the label only when that call returns
 * true.
 */
namespace Galvonia.DordaDex.GUI.RaldaRo
{
	using System;
	using System.Windows.Forms;

	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private Button btnExportFromScreenshot;
		private Label lblMemFile;

		public MainForm()
		{
			InitializeComponent();
		}

		private void btnExportFromScreenshot_Click(object sender, EventArgs e)
		{
			using (var dlg = new SaveFileDialog())
			{
				dlg.Filter = "Max Emulation Menucards (*.mem)|*.mem";
				// The && means the export dialog opens only after a save path is confirmed; if
				// either step is cancelled or fails, the label keeps its old text.
				if (dlg.ShowDialog(this) == DialogResult.OK && ExportFromScreenshotForm.ShowModalDialog(this, dlg.FileName))
					lblMemFile.Text = dlg.FileName;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// InitializeComponent never assigns components, so it stays null here.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Component initialization.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnExportFromScreenshot = new System.Windows.Forms.Button();
			this.lblMemFile = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnExportFromScreenshot
			// 
			this.btnExportFromScreenshot.Location = new System.Drawing.Point(12, 12);
			this.btnExportFromScreenshot.Name = "btnExportFromScreenshot";
			this.btnExportFromScreenshot.Size = new System.Drawing.Size(160, 23);
			this.btnExportFromScreenshot.TabIndex = 0;
			this.btnExportFromScreenshot.Text = "Export From Screenshot...";
			this.btnExportFromScreenshot.UseVisualStyleBackColor = true;
			this.btnExportFromScreenshot.Click += new System.EventHandler(this.btnExportFromScreenshot_Click);
			// 
			// lblMemFile
			// 
			this.lblMemFile.AutoSize = true;
			this.lblMemFile.Location = new System.Drawing.Point(12, 45);
			this.lblMemFile.Name = "lblMemFile";
			this.lblMemFile.Size = new System.Drawing.Size(0, 13);
			this.lblMemFile.TabIndex = 1;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(500, 70);
			this.Controls.Add(this.lblMemFile);
			this.Controls.Add(this.btnExportFromScreenshot);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RaldaRo";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
