/*
 * Tests the Zip64Unzip command-line flow: a ProgramController joined to a Zip64Unzipper, fed
 * archives that SharpZipLib builds in a temporary folder. Run captures messages, records each
 * yes/no question with an optional fixed answer, and supplies a password. The tests check the
 * controller's outcome flags (Success, UserAborted, AreArgsValid, WeCreatedOutputDir), its
 * OutputPath, the text of the extracted files, and the last message shown. The behaviours covered
 * are creating the output folder, stopping on a non-empty one, encrypted entries, Zip64 headers
 * and usage errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Zip64Unzip;

namespace Tests.Zip64Unzip
{
	public class Zip64UnzipTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own GUID-named folder
		/// and empty lists. Dispose removes that folder and everything in it.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "zip64unzip-" + Guid.NewGuid().ToString("N"));
		private readonly List<string> questions = new List<string>();
		private readonly List<string> messages = new List<string>();

		public Zip64UnzipTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		// Writes an archive; entries named "secret/..." are encrypted with the given password.
		private string MakeZip(string name, string password, bool zip64, params string[] entries)
		{
			string path = Path.Combine(dir, name);
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
			{
				// On forces Zip64 headers even for these tiny entries, so the Zip64 test really
				// reads that format.
				zip.UseZip64 = zip64 ? UseZip64.On : UseZip64.Off;
				foreach (string entry in entries)
				{
					// Set before each PutNextEntry, so one archive can mix plain and encrypted
					// entries. A null password leaves the entry unencrypted.
					zip.Password = entry.StartsWith("secret/") ? password : null;
					zip.PutNextEntry(new ZipEntry(entry));
					// Content derived from the entry name lets each extracted file be checked
					// against its own path.
					byte[] data = System.Text.Encoding.UTF8.GetBytes("data of " + entry);
					zip.Write(data, 0, data.Length);
				}
			}
			return path;
		}

		// Joins the controller and the unzipper as Program does; answers every question with
		// the given answer (null keeps the default) and every password request with password.
		private ProgramController Run(bool? answer, string password, params string[] args)
		{
			// The program name comes first, because the controller receives both the joined
			// command line and the argument array.
			List<string> all = new List<string> { "Zip64Unzip.exe" };
			all.AddRange(args);
			ProgramController controller = new ProgramController(string.Join(" ", all), all.ToArray(), new Zip64Unzipper());
			controller.OutputMessage += (s, e) => messages.Add(e.Message);
			// A null answer leaves e.Answer untouched, so the controller's default decides. The
			// tests expect that default to create a missing folder and to stop on a non-empty one.
			controller.YesNoQuestion += (s, e) => { questions.Add(e.Question); if (answer.HasValue) e.Answer = answer.Value; };
			controller.DecryptionPasswordRequired += (s, e) => e.Password = password;
			controller.Run();
			return controller;
		}

		private string Read(string relative)
		{
			return File.ReadAllText(Path.Combine(dir, relative));
		}

		[Fact]
		public void UnzipsIntoNewFolderAfterAskingAndIntoEmptyFolderWithoutAsking()
		{
			string zip = MakeZip("a.zip", null, false, "a.txt", "sub/b.txt");
			// "new/out" is two levels deep, and both are expected to be created after the single
			// question.
			ProgramController created = Run(null, null, zip, Path.Combine(dir, "new/out"));
			Assert.True(created.Success);
			Assert.True(created.WeCreatedOutputDir);
			Assert.Equal(new[] { "The output directory does not exist. Do you want to create it?" }, questions);
			Assert.Equal("data of sub/b.txt", Read("new/out/sub/b.txt"));

			questions.Clear();
			Directory.CreateDirectory(Path.Combine(dir, "empty"));
			ProgramController existing = Run(null, null, zip, Path.Combine(dir, "empty"));
			Assert.True(existing.Success);
			Assert.False(existing.WeCreatedOutputDir);
			Assert.Empty(questions);
			Assert.Equal("data of a.txt", Read("empty/a.txt"));
		}

		[Fact]
		public void WithoutOutputFolderAsksForOneNamedAfterTheZipInTheCurrentFolder()
		{
			string zip = MakeZip("b.zip", null, false, "a.txt");
			string old = Directory.GetCurrentDirectory();
			// The default output folder is taken from the current directory. That directory is
			// process-wide, so it is restored in finally.
			Directory.SetCurrentDirectory(dir);
			try
			{
				ProgramController controller = Run(null, null, zip);
				Assert.True(controller.Success);
				Assert.Equal(Path.Combine(dir, "b"), controller.OutputPath);
				Assert.Single(questions);
				Assert.Contains(Path.Combine(dir, "b"), questions[0]);
				Assert.Equal("data of a.txt", Read("b/a.txt"));

				// Declining the create question aborts the run, and "Exiting..." is expected as
				// the last message.
				ProgramController declined = Run(false, null, zip);
				Assert.True(declined.UserAborted);
				Assert.Equal("Exiting...", messages[messages.Count - 1]);

				// The extension is dropped whatever its case.
				ProgramController upper = Run(null, null, MakeZip("C.ZIP", null, false, "a.txt"));
				Assert.True(upper.Success);
				Assert.Equal(Path.Combine(dir, "C"), upper.OutputPath);
			}
			finally
			{
				Directory.SetCurrentDirectory(old);
			}
		}

		[Fact]
		public void NonEmptyOutputFolderStopsByDefaultAndContinuesOnYes()
		{
			string zip = MakeZip("c.zip", null, false, "a.txt");
			string output = Path.Combine(dir, "full");
			Directory.CreateDirectory(output);
			File.WriteAllText(Path.Combine(output, "other.txt"), "x");

			ProgramController stopped = Run(null, null, zip, output);
			Assert.True(stopped.UserAborted);
			Assert.False(stopped.Success);
			// Stopping on the question means nothing is written into the non-empty folder.
			Assert.False(File.Exists(Path.Combine(output, "a.txt")));

			ProgramController continued = Run(true, null, zip, output);
			Assert.True(continued.Success);
			Assert.Equal("data of a.txt", Read("full/a.txt"));
		}

		[Fact]
		public void EncryptedArchiveAsksForThePasswordAndFailsOnAWrongOrNoPassword()
		{
			string zip = MakeZip("d.zip", "pw", false, "plain.txt", "secret/s.txt");
			Directory.CreateDirectory(Path.Combine(dir, "ok"));
			ProgramController ok = Run(null, "pw", zip, Path.Combine(dir, "ok"));
			Assert.True(ok.Success);
			Assert.Equal("data of secret/s.txt", Read("ok/secret/s.txt"));
			Assert.Equal("data of plain.txt", Read("ok/plain.txt"));

			// Each run gets its own folder, "badwrong" or "badnull", so the earlier run's files
			// cannot affect the next check.
			foreach (string password in new[] { "wrong", null })
			{
				string output = Path.Combine(dir, "bad" + (password ?? "null"));
				Directory.CreateDirectory(output);
				ProgramController bad = Run(null, password, zip, output);
				Assert.False(bad.Success);
				Assert.False(bad.UserAborted);
				// The arguments are valid; the failure is reported only through a message, not as
				// a user abort.
				Assert.True(bad.AreArgsValid);
				Assert.StartsWith("The unzip operation failed: ", messages[messages.Count - 1]);
			}
			// The plain entry, stored before the encrypted one, is still expected to be absent
			// after the run with no password.
			Assert.False(File.Exists(Path.Combine(dir, "badnull/plain.txt")));
		}

		[Fact]
		public void Zip64ArchiveUnzipsWhole()
		{
			string zip = MakeZip("e.zip", null, true, "x/one.txt", "x/two.txt", "three.txt");
			Directory.CreateDirectory(Path.Combine(dir, "z"));
			ProgramController controller = Run(null, null, zip, Path.Combine(dir, "z"));
			Assert.True(controller.Success);
			Assert.Equal("data of x/one.txt", Read("z/x/one.txt"));
			Assert.Equal("data of x/two.txt", Read("z/x/two.txt"));
			Assert.Equal("data of three.txt", Read("z/three.txt"));
		}

		[Fact]
		public void BadArgumentsShowUsage()
		{
			string zip = MakeZip("f.zip", null, false, "a.txt");
			File.WriteAllText(Path.Combine(dir, "file"), "x");
			// The three cases are no arguments, a zip path that does not exist, and an output path
			// that is an existing file.
			string[][] cases = { new string[0], new[] { Path.Combine(dir, "missing.zip") }, new[] { zip, Path.Combine(dir, "file") } };
			foreach (string[] args in cases)
			{
				ProgramController controller = Run(null, null, args);
				Assert.False(controller.AreArgsValid);
				Assert.False(controller.Success);
				Assert.StartsWith("Usage: ", messages[messages.Count - 1]);
			}
		}
	}
}
