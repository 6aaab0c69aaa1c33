using System.IO;
using System.Text;

namespace WelmeVio.Tape
{
	/// <summary>
	/// The descriptor of a file on tape. Its block is "DBLK", then the file's size (Int64) and its
	/// path (a length-prefixed UTF-8 string); the file's data follows in the next records.
	/// </summary>
	public class DBlockTapeFile
	{
		private string fullPath;
		private long size;

		/// <summary>
		/// The path recorded on tape, with this system's separators.
		/// </summary>
		public string FullPath { get { return fullPath; } }

		public long Size { get { return size; } }

		internal void Read(byte[] block)
		{
			if (block.Length < 4 || Encoding.ASCII.GetString(block, 0, 4) != "DBLK")
				throw new TapeException("The block is not a file descriptor");
			using (BinaryReader reader = new BinaryReader(new MemoryStream(block, 4, block.Length - 4), Encoding.UTF8))
			{
				size = reader.ReadInt64();
				fullPath = reader.ReadString().Replace('\\', Path.DirectorySeparatorChar);
			}
		}
	}
}
