namespace Galvonia.MenucardExport.Lib
{
	using System.IO;
	using System.IO.Compression;

	public static class Utils
	{
		public static byte[] GzipBytes(byte[] data)
		{
			using (var output = new MemoryStream())
			{
				// The gzip stream must be closed before its trailer is in the output.
				using (var gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(data, 0, data.Length);
				}
				return output.ToArray();
			}
		}
	}
}
