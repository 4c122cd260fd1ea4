/*
 * Tests ExportFromScreenshotForm through its static modal entry point and its named child
 * controls, each test in a fresh temporary directory. The round-trip test queues field filling and
 * a button click on Application.Idle, then opens the dialog. It unpacks the written menucard with
 * the system tar and compares the files byte for byte. The other test checks when the two export
 * buttons are enabled.
 */
namespace RaldaRo.Tests
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Forms;
	using Galvonia.DordaDex.GUI.RaldaRo;
	using Xunit;

	public class ExportFromScreenshotFormTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own directory, which
		/// Dispose deletes along with its contents.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public ExportFromScreenshotFormTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		private string WriteFile(string name, int size)
		{
			var data = new byte[size];
			// Seeding with the size keeps the contents the same for a given size and different
			// between sizes.
			new Random(size).NextBytes(data);
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		// Fills the shown dialog's fields, clicks "Use This" and unpacks the written menucard with the system's tar.
		private string UseThis(string pngFile, string blyFile)
		{
			string memFile = Path.Combine(dir, Path.GetRandomFileName() + ".mem");
			// The handler is declared before it is assigned so that it can unsubscribe itself.
			EventHandler fill = null;
			fill = (sender, e) =>
			{
				var form = Application.OpenForms["ExportFromScreenshotForm"];
				// Idle can fire before the dialog is open. The handler waits for the dialog, then
				// removes itself so it fills the fields and clicks only once.
				if (form == null)
					return;
				Application.Idle -= fill;
				form.Controls["edPngFile"].Text = pngFile;
				form.Controls["edBlyFile"].Text = blyFile;
				((Button)form.Controls["btnUseThis"]).PerformClick();
			};
			Application.Idle += fill;
			// The modal dialog runs its own message loop, and that loop raises the Idle handler
			// queued above.
			Assert.True(ExportFromScreenshotForm.ShowModalDialog(null, memFile));
			string outDir = memFile + ".d";
			Directory.CreateDirectory(outDir);
			using (var tar = Process.Start(new ProcessStartInfo("tar", "-xzf \"" + memFile + "\" -C \"" + outDir + "\"") { UseShellExecute = false }))
			{
				tar.WaitForExit();
				Assert.Equal(0, tar.ExitCode);
			}
			return outDir;
		}

		[Fact]
		public void UseThisWritesImageAndLayoutIntoGzippedTar()
		{
			string bly = WriteFile("card.bly", 700);
			// 1024 bytes fill exactly two 512-byte tar blocks, while 1000 bytes need padding.
			foreach (int pngSize in new[] { 1000, 1024 })
			{
				string png = WriteFile("shot.png", pngSize);
				string outDir = UseThis(png, bly);
				Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(Path.Combine(outDir, "menucard.png")));
				Assert.Equal(File.ReadAllBytes(bly), File.ReadAllBytes(Path.Combine(outDir, "card.bly")));
			}
			// A layout field of only spaces leaves the layout out.
			string onlyImage = UseThis(WriteFile("shot.png", 300), "   ");
			Assert.Equal(new[] { "menucard.png" }, Array.ConvertAll(Directory.GetFiles(onlyImage), Path.GetFileName));
		}

		[Fact]
		public void ExportButtonsNeedBothPaths()
		{
			using (var form = new ExportFromScreenshotForm())
			{
				form.Show();
				Control png = form.Controls["edPngFile"], bly = form.Controls["edBlyFile"];
				Control useThis = form.Controls["btnUseThis"], exportAs = form.Controls["btnExportAs"];
				Assert.False(useThis.Enabled || exportAs.Enabled);
				png.Text = "shot.png";
				Assert.False(useThis.Enabled || exportAs.Enabled);
				bly.Text = "card.bly";
				Assert.True(useThis.Enabled && exportAs.Enabled);
				png.Text = "";
				Assert.False(useThis.Enabled || exportAs.Enabled);
			}
		}
	}
}
