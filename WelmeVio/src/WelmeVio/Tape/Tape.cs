using System;
using System.IO;

namespace WelmeVio.Tape
{
	/// <summary>
	/// A tape drive, named by its device path such as \\.\TAPE0, read record by record.
	/// </summary>
	public class Tape
	{
		private string devicePath;
		private VirtualTapeDrive drive;

		public Tape(string devicePath)
		{
			this.devicePath = devicePath;
		}

		public void Open()
		{
			try
			{
				drive = new VirtualTapeDrive(devicePath);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new NoTapeDriveException(ex.Message);
			}
			catch (FileNotFoundException ex)
			{
				throw new NoTapeInDriveException(ex.Message);
			}
		}

		public bool IsOpen { get { return drive != null; } }

		/// <summary>
		/// Closing a tape that is closed, or never opened, does nothing.
		/// </summary>
		public void Close()
		{
			if (drive != null)
				drive.Dispose();
			drive = null;
		}

		public uint TapeBlockSize { get { return VirtualTapeDrive.BlockSize; } }

		public void Rewind()
		{
			drive.Rewind();
		}

		/// <summary>
		/// The next record; a filemark is passed and thrown as FilemarkReachedException.
		/// </summary>
		public byte[] ReadBlock()
		{
			byte[] block;
			if (!drive.Read(out block))
				throw new NoMoreDataException("No more data on the tape in " + devicePath);
			if (block == null)
				throw new FilemarkReachedException("Filemark reached on the tape in " + devicePath);
			return block;
		}

		/// <summary>
		/// Reads the next record into the buffer, at most count bytes; returns the bytes read.
		/// </summary>
		public uint Read(byte[] buffer, uint count)
		{
			byte[] block = ReadBlock();
			uint length = Math.Min(count, (uint)block.Length);
			Array.Copy(block, buffer, length);
			return length;
		}
	}
}
