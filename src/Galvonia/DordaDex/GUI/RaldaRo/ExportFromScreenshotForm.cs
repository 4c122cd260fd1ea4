/*
 * Lets the user pick a PNG screenshot and a BLY file, then packs them as a tar archive, gzips it
 * and writes it as a .mem file. ShowModalDialog stores the target path, shows the form modally and
 * returns whether "Use This" wrote to that path. Both export buttons stay disabled until both text
 * boxes are non-empty, and every text change or browse re-checks this. "Convert To..." writes to a
 * path the user chooses and leaves the returned flag unchanged.
 */
namespace Galvonia.DordaDex.GUI.RaldaRo
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using Galvonia.MenucardExport.Lib;

	public class ExportFromScreenshotForm : System.Windows.Forms.Form
	{
		private string presetExportMemFile;
		/// <summary>
		/// Set only by btnUseThis_Click, and read by ShowModalDialog after the dialog closes.
		/// </summary>
		private bool isExported;
		private System.ComponentModel.IContainer components;
		private TextBox edBlyFile;
		private Button btnBrowseBly;
		private Button btnUseThis;
		private TextBox edPngFile;
		private Button btnBrowsePng;
		private Button btnExportAs;

		public static bool ShowModalDialog(IWin32Window owner, string memFile)
		{
			using (var dlg = new ExportFromScreenshotForm())
			{
				dlg.presetExportMemFile = memFile;
				dlg.ShowDialog(owner);
				// Read after ShowDialog returns but before the using block disposes the form.
				return dlg.isExported;
			}
		}

		public ExportFromScreenshotForm()
		{
			InitializeComponent();
			// Both boxes start empty, so neither export can run yet.
			btnUseThis.Enabled = btnExportAs.Enabled = false;
		}

		private static bool ShowOpenFileDialog(string filter, string originalFile, out string newFile)
		{
			using (var ofd = new OpenFileDialog())
			{
				if (!string.IsNullOrEmpty(originalFile))
				{
					// The folder of the current text becomes the start folder. Empty text keeps
					// the dialog's default.
					ofd.InitialDirectory = Path.GetDirectoryName(originalFile);
				}
				ofd.Filter = filter;
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					newFile = ofd.FileName;
					return true;
				}
				else
				{
					// On cancel the caller leaves its text box unchanged.
					newFile = string.Empty;
					return false;
				}
			}
		}

		private void btnBrowseBly_Click(object sender, EventArgs e)
		{
			if (ShowOpenFileDialog("BLY files (*.bly)|*.bly", edBlyFile.Text, out var file))
			{
				edBlyFile.Text = file;
				EnableButtons();
			}
		}

		private void btnBrowsePng_Click(object sender, EventArgs e)
		{
			if (!ShowOpenFileDialog("PNG files (*.png)|*.png|All files (*.*)|*.*", edPngFile.Text, out var file))
				return;
			try
			{
				using (var img = Image.FromFile(file))
				{
					// A mismatched ratio only warns, and the file is still accepted. For example,
					// 500x700 gives exactly 1.4 and passes, while 600x800 gives about 1.333 and
					// warns.
					if (Math.Abs((double)img.Height / img.Width - 7.0 / 5.0) > 0.00001)
						MessageBox.Show(this, "The ratio of the height to the width of the screenshot should be 7:5.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					edPngFile.Text = file;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Unable to load image:\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Clearing the path disables both export buttons through EnableButtons.
				edPngFile.Text = "";
			}
			EnableButtons();
		}

		private void EnableButtons()
		{
			btnUseThis.Enabled = btnExportAs.Enabled = !string.IsNullOrEmpty(edPngFile.Text) && !string.IsNullOrEmpty(edBlyFile.Text);
		}

		private void btnExportAs_Click(object sender, EventArgs e)
		{
			using (var dlg = new SaveFileDialog())
			{
				if (File.Exists(edBlyFile.Text))
					dlg.InitialDirectory = Path.GetDirectoryName(edBlyFile.Text);
				dlg.Filter = "Max Emulation Menucards (*.mem)|*.mem";
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					try
					{
						ExportMemFile(edBlyFile.Text, edPngFile.Text, dlg.FileName);
						MessageBox.Show(this, "Mem file exported successfully.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					catch (Exception ex)
					{
						MessageBox.Show(this, string.Format("Unable to export - {0}.", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		private void ExportMemFile(string blyFile, string pngFile, string fileName)
		{
			var tarWriter = new TarWriter();
			// The image always goes in under this fixed name, while the BLY entry keeps its own
			// file name.
			tarWriter.AddFile("menucard.png", File.ReadAllBytes(pngFile));
			// Text made only of spaces passes EnableButtons, but no BLY entry is written for it.
			if (!string.IsNullOrEmpty(blyFile.Trim()))
			{
				tarWriter.AddFile(Path.GetFileName(blyFile), File.ReadAllBytes(blyFile));
			}
			// The finished archive is compressed in memory and replaces any existing file at that
			// path.
			File.WriteAllBytes(fileName, Utils.GzipBytes(tarWriter.AddEnd()));
		}

		private void btnUseThis_Click(object sender, EventArgs e)
		{
			try
			{
				ExportMemFile(edBlyFile.Text, edPngFile.Text, presetExportMemFile);
				isExported = true;
				// The form closes only on success, so after an error the user can change the paths
				// and retry.
				Close();
			}
			catch (Exception ex)
			{
				isExported = false;
				MessageBox.Show(this, string.Format("Unable to export - {0}.", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void edPngFile_TextChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}

		private void edBlyFile_TextChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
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
			this.edBlyFile = new System.Windows.Forms.TextBox();
			this.btnBrowseBly = new System.Windows.Forms.Button();
			this.btnUseThis = new System.Windows.Forms.Button();
			this.edPngFile = new System.Windows.Forms.TextBox();
			this.btnBrowsePng = new System.Windows.Forms.Button();
			this.btnExportAs = new System.Windows.Forms.Button();
			var label1 = new System.Windows.Forms.Label();
			var label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// edBlyFile
			// 
			this.edBlyFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edBlyFile.Location = new System.Drawing.Point(64, 34);
			this.edBlyFile.Name = "edBlyFile";
			this.edBlyFile.Size = new System.Drawing.Size(532, 20);
			this.edBlyFile.TabIndex = 4;
			this.edBlyFile.TextChanged += new System.EventHandler(this.edBlyFile_TextChanged);
			// 
			// btnBrowseBly
			// 
			this.btnBrowseBly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseBly.Location = new System.Drawing.Point(602, 32);
			this.btnBrowseBly.Name = "btnBrowseBly";
			this.btnBrowseBly.Size = new System.Drawing.Size(85, 23);
			this.btnBrowseBly.TabIndex = 5;
			this.btnBrowseBly.Text = "Browse...";
			this.btnBrowseBly.UseVisualStyleBackColor = true;
			this.btnBrowseBly.Click += new System.EventHandler(this.btnBrowseBly_Click);
			// 
			// btnUseThis
			// 
			this.btnUseThis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUseThis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnUseThis.Location = new System.Drawing.Point(693, 31);
			this.btnUseThis.Name = "btnUseThis";
			this.btnUseThis.Size = new System.Drawing.Size(85, 23);
			this.btnUseThis.TabIndex = 6;
			this.btnUseThis.Text = "Use This";
			this.btnUseThis.UseVisualStyleBackColor = true;
			this.btnUseThis.Click += new System.EventHandler(this.btnUseThis_Click);
			// 
			// edPngFile
			// 
			this.edPngFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edPngFile.Location = new System.Drawing.Point(64, 6);
			this.edPngFile.Name = "edPngFile";
			this.edPngFile.Size = new System.Drawing.Size(532, 20);
			this.edPngFile.TabIndex = 1;
			this.edPngFile.TextChanged += new System.EventHandler(this.edPngFile_TextChanged);
			// 
			// btnBrowsePng
			// 
			this.btnBrowsePng.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowsePng.Location = new System.Drawing.Point(602, 4);
			this.btnBrowsePng.Name = "btnBrowsePng";
			this.btnBrowsePng.Size = new System.Drawing.Size(85, 23);
			this.btnBrowsePng.TabIndex = 2;
			this.btnBrowsePng.Text = "Browse...";
			this.btnBrowsePng.UseVisualStyleBackColor = true;
			this.btnBrowsePng.Click += new System.EventHandler(this.btnBrowsePng_Click);
			// 
			// btnExportAs
			// 
			this.btnExportAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExportAs.Location = new System.Drawing.Point(693, 4);
			this.btnExportAs.Name = "btnExportAs";
			this.btnExportAs.Size = new System.Drawing.Size(85, 23);
			this.btnExportAs.TabIndex = 7;
			this.btnExportAs.Text = "Convert To...";
			this.btnExportAs.UseVisualStyleBackColor = true;
			this.btnExportAs.Click += new System.EventHandler(this.btnExportAs_Click);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 37);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(46, 13);
			label1.TabIndex = 3;
			label1.Text = "BLY file:";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(12, 9);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(39, 13);
			label2.TabIndex = 0;
			label2.Text = "Image:";
			// 
			// ExportFromScreenshotForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(790, 61);
			this.Controls.Add(this.btnExportAs);
			this.Controls.Add(this.btnBrowsePng);
			this.Controls.Add(this.edPngFile);
			this.Controls.Add(this.btnUseThis);
			this.Controls.Add(label2);
			this.Controls.Add(this.btnBrowseBly);
			this.Controls.Add(this.edBlyFile);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "ExportFromScreenshotForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Menu Card Export From Screenshot";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
