/*
 * Runs VSSCopy's Main in process on a small src tree, a.txt and sub/b.txt, in a fresh data root
 * per test. It captures console output to check what was reported and keeps the exit code in
 * exitCode. The tests cover incremental copies, deletion and dry runs, links and moves,
 * archive-bit and selection filters, and shadow copies and writers described by files under the
 * root. They also cover listings, usage errors, failure handling and the GetOpt parser. dst does
 * not exist until a test runs, and In builds paths under the root, where an empty name gives the
 * folder itself.
 */
using System;
using System.IO;
using System.Linq;
using Tests.WelmeVio;
using global::WelmeVio.GetOpt;
using Xunit;

namespace Tests.VSSCopy
{
	public class VSSCopyTests : IDisposable
	{
		private readonly DataRoot root = new DataRoot();
		private readonly string src, dst;

		public VSSCopyTests()
		{
			src = Directory.CreateDirectory(Path.Combine(root.Path, "src")).FullName;
			Directory.CreateDirectory(Path.Combine(src, "sub"));
			File.WriteAllText(Path.Combine(src, "a.txt"), "one");
			File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "two");
			dst = Path.Combine(root.Path, "dst");
		}

		public void Dispose()
		{
			root.Dispose();
		}

		/// <summary>
		/// Set by Run from Main's return value and checked by tests right after each call.
		/// </summary>
		private int exitCode;

		// Runs VSSCopy's Main as the program does, and returns what it printed.
		private string Run(params string[] args)
		{
			// Console.Out is process-wide, so it is restored in finally even when Main throws.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				exitCode = global::WelmeVio.VSSCopy.Program.Main(args);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		private string In(string folder, string file)
		{
			return Path.Combine(root.Path, folder, file);
		}

		[Fact]
		public void CopiesATreeThenNothingUnchangedAndEverythingWhenForced()
		{
			// -v prints a Copy line for each file copied.
			string first = Run("-v", src, dst);
			Assert.Equal(0, exitCode);
			Assert.Contains("Copy " + In("src", "a.txt") + " to " + In("dst", "a.txt"), first);
			Assert.Equal("two", File.ReadAllText(In("dst", "sub/b.txt")));

			// With nothing changed, a second run copies and prints nothing.
			Assert.Equal("", Run("-v", src, dst));
			File.WriteAllText(In("src", "a.txt"), "changed");
			Assert.Equal("Copy " + In("src", "a.txt") + " to " + In("dst", "a.txt"), Run("-v", src, dst).Trim());
			// -f copies both files anyway, giving two Copy lines.
			Assert.Equal(2, Run("-f", "-v", src, dst).Split('\n').Count(line => line.StartsWith("Copy ")));
			// Without -v, even a forced copy prints nothing.
			Assert.Equal("", Run(src, dst));
		}

		[Fact]
		public void DeleteRemovesWhatTheSourceLacksAndDryRunChangesNothing()
		{
			Run(src, dst);
			// extra.txt and old/deeper exist only in dst, so -d removes them while -n only reports
			// what it would do.
			File.WriteAllText(In("dst", "extra.txt"), "x");
			Directory.CreateDirectory(In("dst", "old/deeper"));

			Assert.Contains("(dry run) Delete " + In("dst", "extra.txt"), Run("-d", "-n", "-v", src, dst));
			Assert.True(File.Exists(In("dst", "extra.txt")));
			// A dry run into a missing destination does not create it.
			Assert.Equal("", Run("-n", src, Path.Combine(root.Path, "never")));
			Assert.False(Directory.Exists(Path.Combine(root.Path, "never")));

			Run("-d", src, dst);
			Assert.False(File.Exists(In("dst", "extra.txt")));
			// The whole old tree is removed, including its empty deeper folder.
			Assert.False(Directory.Exists(In("dst", "old")));
			Assert.True(File.Exists(In("dst", "sub/b.txt")));
		}

		[Fact]
		public void LinksFromLinkDestHardLinksMovesAndQueuesMovesAtReboot()
		{
			Run(src, dst);
			// Unchanged files in snap are hard links to dst's copies, so appending through snap
			// also changes dst/a.txt.
			Assert.Contains("Link " + In("dst", "a.txt"), Run("-v", "--link-dest", dst, src, In("snap", "")));
			File.AppendAllText(In("snap", "a.txt"), "+");
			Assert.Equal("one+", File.ReadAllText(In("dst", "a.txt")));

			// -l links destination files to the source ones, so a write through linked shows up in
			// src.
			Run("-l", src, In("linked", ""));
			File.AppendAllText(In("linked", "sub/b.txt"), "+");
			Assert.Equal("two+", File.ReadAllText(In("src", "sub/b.txt")));

			// --move-at-reboot queues source and destination, separated by a tab, in
			// Windows/PendingMoves.txt and leaves the source in place.
			Run("--move-at-reboot", src, In("later", ""));
			Assert.Contains(In("src", "a.txt") + "\t" + In("later", "a.txt"), File.ReadAllText(Path.Combine(root.Path, "Windows", "PendingMoves.txt")));
			Assert.True(File.Exists(In("src", "a.txt")));

			// --move copies the file and removes it from src.
			Run("--move", src, In("moved", ""));
			Assert.False(File.Exists(In("src", "a.txt")));
			Assert.Equal("one", File.ReadAllText(In("moved", "a.txt")));
		}

		[Fact]
		public void ArchiveBitSelectionsAndShadowCopyPickWhatIsCopied()
		{
			// After the -c run, the following -a run has nothing to copy; once a.txt changes, only
			// it is copied.
			Run("-a", "-c", src, In("full", ""));
			Run("-a", src, In("incremental", ""));
			Assert.Empty(Directory.GetFiles(In("incremental", ""), "*", SearchOption.AllDirectories));
			File.WriteAllText(In("src", "a.txt"), "new");
			// A write time a minute ahead makes a.txt newer than the copy made earlier.
			File.SetLastWriteTimeUtc(In("src", "a.txt"), DateTime.UtcNow.AddMinutes(1));
			Run("-a", src, In("incremental", ""));
			Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(In("incremental", "")).Select(Path.GetFileName));

			// A relative selection line names a path below the source, so only sub is copied.
			File.WriteAllText(In("", "selections.bks"), "sub\n");
			Run("-b", In("", "selections.bks"), src, In("selected", ""));
			Assert.True(File.Exists(In("selected", "sub/b.txt")));
			Assert.False(File.Exists(In("selected", "a.txt")));
			Directory.CreateDirectory(Path.Combine(root.Path, "Windows"));
			// Drives.txt maps E: to the root, so E:\src resolves to src, and the rooted selection
			// picks a.txt alone.
			File.WriteAllText(Path.Combine(root.Path, "Windows", "Drives.txt"), "E: " + root.Path);
			File.WriteAllText(In("", "selections.bks"), "E:\\src\\a.txt\n");
			Run("-b", In("", "selections.bks"), "E:\\src", In("rooted", ""));
			Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(In("rooted", ""), "*", SearchOption.AllDirectories).Select(Path.GetFileName));

			Directory.CreateDirectory(Path.Combine(root.Path, "VSS"));
			// Writers.xml lists one writer; with -v, -s reports the shadow copy used and
			// --enable-writers names the writer it enabled.
			File.WriteAllText(Path.Combine(root.Path, "VSS", "Writers.xml"), "<Writers><Writer id='a65faa63-5ea8-4ebc-9dbd-a0c4db26912a' name='SqlServerWriter'/></Writers>");
			Assert.Contains("Copying from the shadow copy " + src, Run("-s", "-v", src, In("snapshot", "")));
			Assert.Contains("Writer enabled: SqlServerWriter", Run("--enable-writers", "-v", src, In("writers", "")));
			Assert.True(File.Exists(In("writers", "sub/b.txt")));
		}

		[Fact]
		public void ListsTheWritersAndTheShadowStorageOfC()
		{
			// With no DiffAreas.xml, the listing is empty.
			Assert.Equal("", Run("--list-shadow-storage").Trim());
			Directory.CreateDirectory(Path.Combine(root.Path, "VSS"));
			File.WriteAllText(Path.Combine(root.Path, "VSS", "Writers.xml"),
				"<Writers><Writer id='66841cd4-6ded-4f4b-8f17-fd23f8ddc3de' name='Hyper-V'><Component name='VM1'><File path='C:\\VMs' filespec='*.vhdx'/></Component></Writer></Writers>");
			File.WriteAllText(Path.Combine(root.Path, "VSS", "DiffAreas.xml"),
				"<DiffAreas><DiffArea volume='C:\\' diffAreaVolume='D:\\' used='1536' allocated='1048576' maximum='1073741824'/><DiffArea volume='E:\\' diffAreaVolume='E:\\' used='1' allocated='1' maximum='1'/></DiffAreas>");

			string writers = "Writer: Hyper-V {66841cd4-6ded-4f4b-8f17-fd23f8ddc3de}" + Environment.NewLine + "    Component: VM1" + Environment.NewLine + "        Files: C:\\VMs *.vhdx";
			Assert.Contains(writers, Run("--list-writers"));
			// The writer list is printed even when other options share the run.
			Assert.Contains(writers, Run("--list-writers", "-s", "--list-shadow-storage"));
			// A stray argument after --list-shadow-storage is ignored, and the exit code stays 0.
			string storage = Run("--list-shadow-storage", "ignored");
			Assert.Equal(0, exitCode);
			Assert.Contains("Diff area volume name: D:\\", storage);
			// Sizes are shown in binary units: 1536 bytes as 1.5 KB, 1048576 as 1 MB and
			// 1073741824 as 1 GB; only C: is listed, so the E: entry is left out.
			Assert.Contains("Used diff space: 1.5 KB", storage);
			Assert.Contains("Allocated diff space: 1 MB", storage);
			Assert.Contains("Maxiumum diff space: 1 GB", storage);
			Assert.DoesNotContain("E:\\", storage);
		}

		[Fact]
		public void HelpAndArgumentErrorsPrintUsage()
		{
			// -h prints the usage and exits with 0, even alongside the invalid -x.
			Assert.StartsWith("Usage: VSSCopy [options] source destination", Run("-v", "-h", "-x"));
			Assert.Equal(0, exitCode);
			// An invalid option prints its error before anything else and gives exit code 1.
			Assert.StartsWith("Invalid option: -x", Run("-x", src, dst));
			Assert.Equal(1, exitCode);
			// Options after the paths are still parsed, so a trailing -b lacks its argument; a
			// single path is not enough either.
			Assert.StartsWith("Option -b requires an argument.", Run(src, dst, "-b"));
			Assert.Equal(1, exitCode);
			Assert.StartsWith("Usage: VSSCopy", Run(src));
			Assert.Equal(1, exitCode);
		}

		[Fact]
		public void FailuresAreReportedAndTheRunGoesOn()
		{
			// A missing source is reported, but the exit code stays 0.
			Assert.StartsWith("Error: The source " + In("", "missing"), Run(In("", "missing"), dst));
			Assert.Equal(0, exitCode);

			// A folder that cannot be created (the path grows too long) is reported; its siblings are copied.
			string deep = dst, tooLong = new string('a', 250);
			// deep grows in 201-character steps, a separator plus 200 letters, until it is at
			// least 3900 characters long; the 250-letter folder then pushes one path past the
			// limit while sub/b.txt still fits.
			while (deep.Length < 3900)
				deep = Path.Combine(deep, new string('d', 200));
			Directory.CreateDirectory(In("src", tooLong));
			Assert.StartsWith("Error: Cannot create " + Path.Combine(deep, tooLong), Run(src, deep));
			Assert.Equal("two", File.ReadAllText(Path.Combine(deep, "sub", "b.txt")));
		}

		[Fact]
		public void AnEntryOfTheOtherKindIsReplacedByTheSourcesWithOrWithoutDelete()
		{
			// The first pass gives only -v, the second -d, so each entry is replaced both with and
			// without delete.
			foreach (string delete in new[] { "-v", "-d" })
			{
				// In dst, a.txt is a folder and sub is a file, the reverse of src; both must be
				// replaced without any error being printed.
				Directory.CreateDirectory(In("dst", "a.txt/inner"));
				File.WriteAllText(In("dst", "sub"), "a file where a folder goes");
				Assert.DoesNotContain("Error", Run(delete, src, dst));
				Assert.Equal("one", File.ReadAllText(In("dst", "a.txt")));
				Assert.Equal("two", File.ReadAllText(In("dst", "sub/b.txt")));
				// dst is removed so the next pass starts from the same state.
				Directory.Delete(dst, true);
			}
		}

		[Fact]
		public void OnlyFilesOfTheSameSizeAndTimeAreIdentical()
		{
			Run(src, dst);
			// With the same size and write time as the source, a.txt counts as identical and keeps
			// its different content; b.txt differs in size, so it is copied.
			File.WriteAllText(In("dst", "a.txt"), "ONE");
			File.SetLastWriteTimeUtc(In("dst", "a.txt"), File.GetLastWriteTimeUtc(In("src", "a.txt")));
			File.WriteAllText(In("dst", "sub/b.txt"), "twos");
			File.SetLastWriteTimeUtc(In("dst", "sub/b.txt"), File.GetLastWriteTimeUtc(In("src", "sub/b.txt")));
			Run(src, dst);
			Assert.Equal("ONE", File.ReadAllText(In("dst", "a.txt")));
			Assert.Equal("two", File.ReadAllText(In("dst", "sub/b.txt")));

			// Now only the time differs, and that alone is enough for a.txt to be copied again.
			File.SetLastWriteTimeUtc(In("dst", "a.txt"), DateTime.UtcNow.AddDays(-1));
			Run(src, dst);
			Assert.Equal("one", File.ReadAllText(In("dst", "a.txt")));
		}

		[Fact]
		public void DeletingFollowsNoLinkOutOfTheDestination()
		{
			string outside = Directory.CreateDirectory(In("outside", "")).FullName;
			File.WriteAllText(In("outside", "keep.txt"), "keep");
			Run(src, dst);
			// elsewhere is a symbolic link in dst pointing at a folder outside it; -d removes the
			// link itself and leaves outside/keep.txt untouched.
			new Mono.Unix.UnixSymbolicLinkInfo(In("dst", "elsewhere")).CreateSymbolicLinkTo(outside);

			Run("-d", src, dst);
			Assert.False(Directory.Exists(In("dst", "elsewhere")));
			Assert.Equal("keep", File.ReadAllText(In("outside", "keep.txt")));
		}

		[Fact]
		public void GetOptReadsBundledAttachedAndLongOptionsAndStopsAtDoubleDash()
		{
			// -nvbsel.bks bundles n and v, then b (declared "b:") takes the rest of the word,
			// sel.bks, as its argument. x is an operand and parsing carries on past it.
			// --link-dest= takes its value after = or from the next word. -- ends option parsing,
			// so -f is an operand as well.
			GetOpt getopt = new GetOpt(new[] { "-nvbsel.bks", "x", "--link-dest=/d", "--move", "--link-dest", "/e", "--", "-f" }, "ab:nv", new[] { "--link-dest=", "--move" });
			Assert.Equal(new[] { "-n:", "-v:", "-b:sel.bks", "--link-dest:/d", "--move:", "--link-dest:/e" }, getopt.Select(o => o.Flag + ":" + o.Arg));
			Assert.Equal(new[] { "x", "-f" }, getopt.GetRemainder());

			// --move takes no value, so --move=now is invalid; --link-dest with no next word lacks
			// its argument; ':' is not an option letter even though it appears in the spec.
			Assert.Equal("--move", Assert.Throws<InvalidOptionException>(() => new GetOpt(new[] { "--move=now" }, "", new[] { "--move" }).ToList()).Flag);
			Assert.Equal("--link-dest", Assert.Throws<MissingArgumentException>(() => new GetOpt(new[] { "--link-dest" }, "", new[] { "--link-dest=" }).ToList()).Flag);
			Assert.Equal("-:", Assert.Throws<InvalidOptionException>(() => new GetOpt(new[] { "-:" }, "b:", new string[0]).ToList()).Flag);
		}
	}
}
