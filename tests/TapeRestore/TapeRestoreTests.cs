/*
 * Each test gets its own temporary data root from a fresh ServiceProcess and lays a tape image
 * there with TapeImageWriter. It then runs TapeRestore.exe with a destination folder and an
 * optional drive number, and checks the printed output and the files restored. Drive number n
 * reads drive TAPEn, and TAPE0 is used when no number is given.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Tests.TapeRestore
{
	public class TapeRestoreTests
	{
		/// <summary>
		/// Fills the array with the repeating pattern 0 to 250, so a misplaced block changes the
		/// bytes.
		/// </summary>
		private static byte[] Bytes(int count)
		{
			byte[] data = new byte[count];
			for (int i = 0; i < count; i++)
				data[i] = (byte)(i % 251);
			return data;
		}

		private static string Restore(ServiceProcess run, string args)
		{
			return run.Run("TapeRestore.exe", args, run.DataRoot);
		}

		[Fact]
		public void RestoresEveryFileOfTheTapeIntoAnEmptyFolder()
		{
			using (ServiceProcess run = new ServiceProcess())
			{
				// The files come from different folders but all land directly in the destination.
				// The 150000-byte file spans several tape blocks.
				TapeImageWriter.Write(run.DataRoot, "TAPE1", false,
					@"C:\Data\report.txt", Encoding.UTF8.GetBytes("quarterly"),
					@"C:\Data\images\big.bin", Bytes(150000),
					"empty.txt", new byte[0]);
				string dest = Directory.CreateDirectory(Path.Combine(run.DataRoot, "restore")).FullName;

				string output = Restore(run, dest + " 1");
				Assert.Contains("Restored : " + Path.Combine(dest, "report.txt"), output);
				Assert.Contains("Restored : " + Path.Combine(dest, "big.bin"), output);
				Assert.Contains("Restored : " + Path.Combine(dest, "empty.txt"), output);
				Assert.Contains("Finished extracting files from tape.", output);
				Assert.Equal("quarterly", File.ReadAllText(Path.Combine(dest, "report.txt")));
				Assert.Equal(Bytes(150000), File.ReadAllBytes(Path.Combine(dest, "big.bin")));
				Assert.Equal(3, Directory.GetFiles(dest).Length);
			}
		}

		[Fact]
		public void FilesOfOneNameAreKeptApartAndAFileCutShortIsNotRestored()
		{
			using (ServiceProcess run = new ServiceProcess())
			{
				// The image is shortened below by 5 + 150000 − 2 × 65536 = 18933 bytes, which
				// removes the end of big.bin.
				TapeImageWriter.Write(run.DataRoot, "TAPE0", false,
					@"C:\a\report.txt", Encoding.UTF8.GetBytes("A"), @"C:\b\report.txt", Encoding.UTF8.GetBytes("B"), "big.bin", Bytes(150000));
				// The tape ends inside big.bin: its last block is missing.
				using (FileStream image = File.OpenWrite(Path.Combine(run.DataRoot, "Tapes", "TAPE0", "tape.img")))
					image.SetLength(image.Length - (5 + 150000 - 2 * 65536));
				string dest = Directory.CreateDirectory(Path.Combine(run.DataRoot, "restore")).FullName;

				// With no drive number the tool reads TAPE0. The second report.txt is restored as
				// "report (2).txt" so it does not overwrite the first.
				string output = Restore(run, dest);
				Assert.Contains("Restored : " + Path.Combine(dest, "report (2).txt"), output);
				Assert.Equal("A", File.ReadAllText(Path.Combine(dest, "report.txt")));
				Assert.Equal("B", File.ReadAllText(Path.Combine(dest, "report (2).txt")));
				// The cut file ends in NoMoreDataException and is neither written nor listed, so
				// only the two reports remain.
				Assert.Contains("IO error! WelmeVio.Tape.NoMoreDataException", output);
				Assert.DoesNotContain("big.bin", output);
				Assert.Equal(2, Directory.GetFiles(dest).Length);
			}
		}

		/// <summary>
		/// Each call hits one refusal in turn. First come no arguments, a drive number that is not
		/// a number, and a missing destination. Then come a drive with no folder, a drive folder
		/// with no image, and finally a destination that is not empty.
		/// </summary>
		[Fact]
		public void EachRefusalPrintsItsMessage()
		{
			using (ServiceProcess run = new ServiceProcess())
			{
				string dest = Directory.CreateDirectory(Path.Combine(run.DataRoot, "restore")).FullName;
				Assert.Contains("Usage :", Restore(run, ""));
				Assert.Contains("Error: Invalid tape drive number!", Restore(run, dest + " one"));
				Assert.Contains("Error: The destination directory does not exist.", Restore(run, dest + "/missing"));

				string output = Restore(run, dest + " 0");
				Assert.Contains("Tape drive connection failed.", output);
				Assert.Contains("NoTapeDriveException", output);

				Directory.CreateDirectory(Path.Combine(run.DataRoot, "Tapes", "TAPE0"));
				output = Restore(run, dest + " 0");
				Assert.Contains("Tape drive connection failed.", output);
				Assert.Contains("NoTapeInDriveException", output);

				File.WriteAllText(Path.Combine(dest, "old.txt"), "x");
				Assert.Contains("Error: The destination directory is not empty.", Restore(run, dest + " 0"));
			}
		}

		[Fact]
		public void TheReadLoopWantsAFilemarkBeforeEachFileAndEndsAtEndOfData()
		{
			using (ServiceProcess run = new ServiceProcess())
			{
				string dest = Directory.CreateDirectory(Path.Combine(run.DataRoot, "restore")).FullName;
				// A tape with no files prints the finishing message and restores nothing, so the
				// destination stays empty for the next run.
				TapeImageWriter.Write(run.DataRoot, "TAPE0", false);
				string output = Restore(run, dest);
				Assert.Contains("Finished extracting files from tape.", output);
				Assert.DoesNotContain("Restored", output);

				// A filemark after the last file is read as the start of one more file.
				TapeImageWriter.Write(run.DataRoot, "TAPE0", true, "a.txt", Encoding.UTF8.GetBytes("a"));
				// The extra filemark starts a read of another file, which ends in
				// NoMoreDataException before the finishing message.
				output = Restore(run, dest);
				Assert.Contains("Restored : " + Path.Combine(dest, "a.txt"), output);
				Assert.Contains("IO error! WelmeVio.Tape.NoMoreDataException", output);
				Assert.DoesNotContain("Finished extracting files from tape.", output);
			}
		}
	}
}
