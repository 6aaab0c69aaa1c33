// Stand-in for the Win32 tape API (CreateFile on \\.\TapeN, PrepareTape, SetTapePosition,
// WriteTapemark, GetTapeParameters, GetTapePosition): the calls work on the virtual tape drive of
// stubs/Tape, named by the same device.
using WelmeVio.Tape;

namespace WelmeVio.RSM.API
{
	internal class TapeAPI
	{
		public enum TapeMarkType
		{
			LongFilemark
		}

		public class DriveParameters
		{
			public uint DefaultBlockSize;
		}

		public class TapeParameters
		{
			public ulong Capacity;
			public uint BlockSize;
			public ulong Remaining;
		}

		public class TapePositionInfo
		{
			public ulong offset;
		}

		private VirtualTapeDrive drive;

		public TapeAPI(string deviceName)
		{
			drive = new VirtualTapeDrive(deviceName);
		}

		public DriveParameters DriveInfo { get { return new DriveParameters { DefaultBlockSize = VirtualTapeDrive.BlockSize }; } }

		public TapeParameters TapeInfo
		{
			get { return new TapeParameters { Capacity = (ulong)VirtualTapeDrive.Capacity, BlockSize = VirtualTapeDrive.BlockSize, Remaining = (ulong)drive.Remaining }; }
		}

		public TapePositionInfo TapePosition { get { return new TapePositionInfo { offset = (ulong)drive.Position }; } }

		/// <summary>
		/// Winds the tape to its end and back.
		/// </summary>
		public bool Retension()
		{
			drive.ForwardToEnd();
			drive.Rewind();
			return true;
		}

		public bool Rewind()
		{
			drive.Rewind();
			return true;
		}

		public bool ForwardToEnd()
		{
			drive.ForwardToEnd();
			return true;
		}

		public void GetAbsolutePosition(out ulong blocks)
		{
			blocks = (ulong)drive.Position;
		}

		public void WriteFile(byte[] buffer, uint count, out uint written)
		{
			byte[] record = new byte[count];
			System.Array.Copy(buffer, record, count);
			drive.Write(record);
			written = count;
		}

		public void WriteFilemark(TapeMarkType type)
		{
			drive.WriteFilemark();
		}

		public void Close()
		{
			drive.Dispose();
		}
	}
}
