/*
 * Builds a virtual tape image for the restore tests. Write empties Tapes/<drive>/tape.img under
 * the data root and sets the data-root environment variable, which it clears in a finally block
 * even if Lay throws. Lay writes the device-name and firmware blocks, then a filemark, descriptor
 * and data blocks for each file.
 */
using System.IO;
using System.Text;
using WelmeVio.Tape;

namespace Tests.TapeRestore
{
	/// <summary>
	/// Test data: lays files onto the virtual tape of a drive in the layout TapeRestore reads:
	/// device-name block, firmware block, then per file a filemark, its descriptor and its data.
	/// </summary>
	public static class TapeImageWriter
	{
		/// <summary>
		/// pathsAndContents alternates a path string and its byte array, so an odd count runs past
		/// the end. trailingFilemark adds one more filemark after the last file.
		/// </summary>
		public static void Write(string dataRoot, string drive, bool trailingFilemark, params object[] pathsAndContents)
		{
			string folder = Path.Combine(dataRoot, "Tapes", drive);
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, "tape.img"), new byte[0]);
			System.Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", dataRoot);
			try
			{
				Lay(drive, trailingFilemark, pathsAndContents);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", null);
			}
		}

		private static void Lay(string drive, bool trailingFilemark, object[] pathsAndContents)
		{
			using (VirtualTapeDrive tape = new VirtualTapeDrive(@"\\.\" + drive))
			{
				tape.Write(Encoding.ASCII.GetBytes(@"\\.\" + drive));
				tape.Write(Encoding.ASCII.GetBytes("VTAPE 1.0"));
				for (int i = 0; i < pathsAndContents.Length; i += 2)
				{
					byte[] data = (byte[])pathsAndContents[i + 1];
					MemoryStream descriptor = new MemoryStream();
					BinaryWriter writer = new BinaryWriter(descriptor, Encoding.UTF8);
					// Each descriptor holds the "DBLK" tag, the data length as a long, and the
					// path as a length-prefixed UTF-8 string.
					writer.Write(Encoding.ASCII.GetBytes("DBLK"));
					writer.Write((long)data.Length);
					writer.Write((string)pathsAndContents[i]);
					tape.WriteFilemark();
					tape.Write(descriptor.ToArray());
					// Data is cut into BlockSize blocks with a shorter last block; an empty file
					// writes no data blocks at all.
					for (int offset = 0; offset < data.Length; offset += VirtualTapeDrive.BlockSize)
					{
						byte[] block = new byte[System.Math.Min(VirtualTapeDrive.BlockSize, data.Length - offset)];
						System.Array.Copy(data, offset, block, 0, block.Length);
						tape.Write(block);
					}
				}
				if (trailingFilemark)
					tape.WriteFilemark();
			}
		}
	}
}
