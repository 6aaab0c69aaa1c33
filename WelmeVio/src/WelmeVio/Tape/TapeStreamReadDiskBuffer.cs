using System.IO;

namespace WelmeVio.Tape
{
	/// <summary>
	/// Reads the file at the tape's position (its descriptor, then its data) into a buffer file on
	/// disk, and reads it back from there.
	/// </summary>
	public class TapeStreamReadDiskBuffer : FileStream
	{
		private bool deleteBufferOnClose;

		public TapeStreamReadDiskBuffer(Tape tape, DBlockTapeFile file, string diskBufferPath, bool deleteBufferOnClose)
			: base(CopyToDisk(tape, file, diskBufferPath), FileMode.Open, FileAccess.Read)
		{
			this.deleteBufferOnClose = deleteBufferOnClose;
		}

		private static string CopyToDisk(Tape tape, DBlockTapeFile file, string diskBufferPath)
		{
			file.Read(tape.ReadBlock());
			using (FileStream buffer = File.Create(diskBufferPath))
			{
				for (long left = file.Size; left > 0; )
				{
					byte[] block = tape.ReadBlock();
					buffer.Write(block, 0, block.Length);
					left -= block.Length;
				}
			}
			return diskBufferPath;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (deleteBufferOnClose)
				File.Delete(Name);
		}
	}
}
