// Stand-in for a tape drive and the Windows tape API. The drive \\.\TAPE<n> (any case) is the folder
// Tapes\TAPE<n> under the data root, and the tape in it the image file tape.img there: no folder
// means no drive, no image means no tape. The image is a sequence of records, each a kind byte
// (data or filemark), a 32-bit length and the data; end of data is the end of the file, and a
// write erases everything after it, as on a tape. Positions count records (blocks); a tape holds
// Capacity bytes, of which each record takes a block.
using System;
using System.IO;

namespace WelmeVio.Tape
{
	public class VirtualTapeDrive : IDisposable
	{
		public const int BlockSize = 65536;
		public const long Capacity = 400L * 1000 * 1000 * 1000;
		private const byte DataRecord = 0;
		private const byte FilemarkRecord = 1;
		private FileStream image;

		public VirtualTapeDrive(string deviceName)
		{
			string drive = Path.Combine(ProductData.Root, "Tapes", deviceName.Substring(deviceName.LastIndexOf('\\') + 1).ToUpperInvariant());
			if (!Directory.Exists(drive))
				throw new DirectoryNotFoundException("There is no tape drive " + deviceName);
			string file = Path.Combine(drive, "tape.img");
			if (!File.Exists(file))
				throw new FileNotFoundException("There is no tape in " + deviceName, file);
			image = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}

		public void Rewind()
		{
			image.Position = 0;
		}

		public void ForwardToEnd()
		{
			image.Position = image.Length;
		}

		/// <summary>
		/// The number of records before the current position.
		/// </summary>
		public long Position
		{
			get
			{
				long here = image.Position, records = 0;
				byte[] record;
				for (image.Position = 0; image.Position < here && Read(out record); records++)
					;
				image.Position = here;
				return records;
			}
		}

		/// <summary>
		/// What is left after the end of data.
		/// </summary>
		public long Remaining
		{
			get
			{
				long here = image.Position;
				ForwardToEnd();
				long used = Position * BlockSize;
				image.Position = here;
				return Capacity - used;
			}
		}

		/// <summary>
		/// Reads the next record: its data, or null for a filemark. False at end of data.
		/// </summary>
		public bool Read(out byte[] data)
		{
			data = null;
			int kind = image.ReadByte();
			if (kind < 0)
				return false;
			byte[] length = new byte[4];
			image.Read(length, 0, 4);
			byte[] record = new byte[BitConverter.ToInt32(length, 0)];
			image.Read(record, 0, record.Length);
			if (kind == DataRecord)
				data = record;
			return true;
		}

		public void Write(byte[] data)
		{
			WriteRecord(DataRecord, data);
		}

		public void WriteFilemark()
		{
			WriteRecord(FilemarkRecord, new byte[0]);
		}

		private void WriteRecord(byte kind, byte[] data)
		{
			image.WriteByte(kind);
			image.Write(BitConverter.GetBytes(data.Length), 0, 4);
			image.Write(data, 0, data.Length);
			image.SetLength(image.Position);
		}

		public void Dispose()
		{
			image.Dispose();
		}
	}
}
