using System;
using System.IO;
using System.Text;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// The MTF (Microsoft Tape Format 1.00a) "TAPE" descriptor block that opens a labelled tape:
	/// the common block header, the tape fields and the strings they point to (ANSI), padded to the
	/// block size.
	/// </summary>
	internal class MTFHeader
	{
		public string MediaName;
		public string MediaDescription;
		public string MediaPassword;
		public string SoftwareName;

		private const int HeaderSize = 52;
		private const int TapeFieldsEnd = 94;
		private const byte AnsiStrings = 1;

		public byte[] ToByteArray(int blockSize)
		{
			byte[] block = new byte[blockSize];
			MemoryStream stream = new MemoryStream(block);
			BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);

			writer.Write(Encoding.ASCII.GetBytes("TAPE"));
			writer.Write((uint)0);                  // block attributes
			writer.Write((ushort)0);                // offset to first event: none
			writer.Write((byte)14);                 // OS id
			writer.Write((byte)0);                  // OS version
			writer.Write((ulong)0);                 // displayable size
			writer.Write((ulong)0);                 // format logical address
			writer.Write((ushort)0);                // reserved for media-based catalog
			stream.Position = 36;
			writer.Write((uint)0);                  // control block id
			stream.Position = 44;
			writer.Write((uint)0);                  // OS specific data: none
			writer.Write(AnsiStrings);
			writer.Write((byte)0);
			writer.Write(Checksum(block));          // header checksum

			writer.Write((uint)Environment.TickCount); // media family id
			writer.Write((uint)0);                  // tape attributes
			writer.Write((ushort)1);                // media sequence number
			writer.Write((ushort)0);                // password encryption algorithm
			writer.Write((ushort)0);                // soft filemark block size
			writer.Write((ushort)0);                // media-based catalog type
			int strings = TapeFieldsEnd;
			foreach (string text in new string[] { MediaName, MediaDescription, MediaPassword, SoftwareName })
			{
				byte[] bytes = Encoding.ASCII.GetBytes(text ?? "");
				writer.Write((ushort)bytes.Length);
				writer.Write((ushort)(bytes.Length == 0 ? 0 : strings));
				Array.Copy(bytes, 0, block, strings, bytes.Length);
				strings += bytes.Length;
			}
			writer.Write((ushort)blockSize);        // format logical block size
			writer.Write((ushort)0);                // software vendor id
			writer.Write(Date(DateTimeEx.Now));     // media date
			writer.Write((byte)1);                  // MTF major version
			return block;
		}

		/// <summary>
		/// The exclusive or of the header's first 25 words.
		/// </summary>
		private static ushort Checksum(byte[] block)
		{
			ushort sum = 0;
			for (int i = 0; i < HeaderSize - 2; i += 2)
				sum ^= BitConverter.ToUInt16(block, i);
			return sum;
		}

		/// <summary>
		/// MTF_DATE_TIME: year (14 bits), month (4), day (5), hour (5), minute (6), second (6), high bits first.
		/// </summary>
		private static byte[] Date(DateTime time)
		{
			ulong packed = ((ulong)time.Year << 26) | ((ulong)time.Month << 22) | ((ulong)time.Day << 17)
				| ((ulong)time.Hour << 12) | ((ulong)time.Minute << 6) | (ulong)time.Second;
			byte[] date = new byte[5];
			for (int i = 0; i < 5; i++)
				date[i] = (byte)(packed >> (8 * (4 - i)));
			return date;
		}
	}
}
