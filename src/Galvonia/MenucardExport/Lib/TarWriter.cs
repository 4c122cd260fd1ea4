namespace Galvonia.MenucardExport.Lib
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Writes regular files into an uncompressed ustar archive held in memory.
	/// </summary>
	public class TarWriter
	{
		private const int BlockSize = 512;
		private readonly MemoryStream archive = new MemoryStream();

		public void AddFile(string name, byte[] data)
		{
			var header = new byte[BlockSize];
			WriteText(header, 0, 100, name);
			WriteOctal(header, 100, 8, 420); // mode 0644
			WriteOctal(header, 108, 8, 0); // uid
			WriteOctal(header, 116, 8, 0); // gid
			WriteOctal(header, 124, 12, data.Length);
			WriteOctal(header, 136, 12, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			header[156] = (byte)'0';
			WriteText(header, 257, 6, "ustar");
			WriteText(header, 263, 2, "00");
			// The checksum is summed while its own field holds spaces, then stored as six digits, a NUL and a space.
			for (int i = 148; i < 156; i++)
				header[i] = (byte)' ';
			long checksum = 0;
			foreach (byte b in header)
				checksum += b;
			WriteOctal(header, 148, 7, checksum);
			archive.Write(header, 0, header.Length);
			archive.Write(data, 0, data.Length);
			int padding = (BlockSize - data.Length % BlockSize) % BlockSize;
			archive.Write(new byte[padding], 0, padding);
		}

		/// <summary>
		/// Ends the archive with two zero blocks and returns all of its bytes.
		/// </summary>
		public byte[] AddEnd()
		{
			archive.Write(new byte[2 * BlockSize], 0, 2 * BlockSize);
			return archive.ToArray();
		}

		private static void WriteText(byte[] header, int offset, int length, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			Array.Copy(bytes, 0, header, offset, Math.Min(bytes.Length, length));
		}

		// Zero-padded octal digits filling the field but for its closing NUL.
		private static void WriteOctal(byte[] header, int offset, int length, long value)
		{
			WriteText(header, offset, length, Convert.ToString(value, 8).PadLeft(length - 1, '0') + "\0");
		}
	}
}
