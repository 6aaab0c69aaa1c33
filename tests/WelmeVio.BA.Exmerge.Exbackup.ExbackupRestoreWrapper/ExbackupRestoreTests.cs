/*
 * Tests the restore wrapper as a separate program run alongside a service process, then tests its
 * parser, progress and line reader directly. The first test restores a folder whose subfolders
 * show up in the log as mailboxes. It checks the activity lines the service logs, first with one
 * failing item and then with every item restoring. The unit tests feed ExbackupParser fixed lines
 * and read SerializingLineBasedStreamReader through ExbackupWrapper.ReadLine.
 */
using System.IO;
using System.Linq;
using System.Text;
using global::WelmeVio.BA.BackupJobs;
using global::WelmeVio.BA.Exmerge.Exbackup;
using global::WelmeVio.IO;
using Xunit;

namespace Tests.ExbackupRestore
{
	public class ExbackupRestoreTests
	{
		private const string Wrapper = "WelmeVio.BA.Exmerge.Exbackup.ExbackupRestoreWrapper.exe";

		[Fact]
		public void RestoresAFolderAndTheServiceFollowsEachMailboxUntilTheActivityEnds()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				string folder = Directory.CreateDirectory(Path.Combine(service.DataRoot, "restore", "MBX1")).FullName;
				Directory.CreateDirectory(Path.Combine(folder, "Jürgen"));
				Directory.CreateDirectory(Path.Combine(folder, "Bob"));
				File.WriteAllText(Path.Combine(folder, "Jürgen", "1.msg"), "hello");
				File.WriteAllText(Path.Combine(folder, "Bob", "1.msg"), "hi");
				// An empty message file; the second run, which only gives it content, turns the
				// activity from Failed into Succeeded, so this is the item that fails.
				File.WriteAllText(Path.Combine(folder, "Bob", "2.msg"), "");
				service.Start();

				service.Run(Wrapper, folder, service.DataRoot);
				Assert.Equal(0, service.ExitCode);
				string log = service.Log("BackupAssist.log");
				Assert.Contains("Activity: restore of MBX1: started", log);
				// Per mailbox, the summary gives processed and successful counts: Bob's 1
				// successful of 2 reflects the empty 2.msg, and the non-ASCII name must come
				// through intact.
				Assert.Contains("Activity: restore of MBX1: Quarterly on MAILSERVER01 (2.1); Bob: 2 of 2 processed, 1 successful, finished; Jürgen: 1 of 1 processed, 1 successful, finished", log);
				// EndsWith on the trimmed log requires the end of the activity to be the last
				// thing logged.
				Assert.EndsWith("Activity: restore of MBX1: ended Failed", log.Trim());
				Assert.Contains("exbackup finished with exit code 1", File.ReadAllText(Path.Combine(folder, "exbackupRestore.log")));

				// Once every item restores, the tool ends with 0 and so does the activity.
				File.WriteAllText(Path.Combine(folder, "Bob", "2.msg"), "again");
				service.Run(Wrapper, folder, service.DataRoot);
				Assert.EndsWith("Activity: restore of MBX1: ended Succeeded", service.Log("BackupAssist.log").Trim());
				Assert.Contains("exbackup finished with exit code 0", File.ReadAllText(Path.Combine(folder, "exbackupRestore.log")));
			}
		}

		[Fact]
		public void WithoutAFolderItEndsAtOnceWithoutTheService()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				Directory.CreateDirectory(service.DataRoot);
				// An empty folder argument still gives exit code 0, and no Logs folder appears
				// because the service was never started.
				service.Run(Wrapper, "", service.DataRoot);
				Assert.Equal(0, service.ExitCode);
				Assert.False(Directory.Exists(Path.Combine(service.DataRoot, "Logs")));
			}
		}

		[Fact]
		public void TheParserCountsItemsPerMailboxAndForceFinishClosesTheOpenOnes()
		{
			ExbackupParser parser = new ExbackupParser();
			// Mailbox A announces 3 items: item 1 is restored and item 2 failed, giving 2 of 3
			// processed with 1 successful, while the "lost" line counts as neither. B reports
			// done, so only B is finished.
			foreach (string line in new[] { "exbackup: restoring MBX1", "Mailbox \"A\": 3 items", "Mailbox \"A\": item 1 restored",
				"Mailbox \"B\": 1 items", "Mailbox \"A\": item 2 failed", "Mailbox \"B\": item 1 restored", "Mailbox \"B\": done", "Mailbox \"A\": item 3 lost" })
				parser.Parse(line);
			// The progress text is built as the third argument, " on ", the second, then the key
			// in brackets: "L on S (2.1)".
			ExbackupProgress progress = new ExbackupProgress(new ExecutionKey("2.1"), "S", "L");
			progress.Update(parser);
			Assert.Equal("L on S (2.1); A: 2 of 3 processed, 1 successful; B: 1 of 1 processed, 1 successful, finished", progress.ToString());

			// ForceFinish marks every parser mailbox finished, but progress still shows A
			// unfinished, so it holds what it had at its last Update.
			parser.ForceFinish();
			Assert.True(parser.Mailboxes.All(mailbox => mailbox.Finished));
			Assert.False(progress.MailboxesInProgress.First().Finished);
		}

		[Fact]
		public void TheReaderKeepsLinesWholeAndHandsOnAPartialLastLine()
		{
			// Two sources feed one reader, and completion is signalled up front so the reader ends
			// once both are drained.
			SerializingLineBasedStreamReader reader = new SerializingLineBasedStreamReader(Encoding.UTF8,
				new TextReader[] { new StringReader("one\r\ntwo\nthr"), new StringReader("x1\nx2") });
			reader.SignalCompletion();
			string line = null;
			var lines = new System.Collections.Generic.List<string>();
			// Both sources end without a newline: one partial line must come back through the
			// loop, and the other must be left in line when ReadLine returns false.
			while (ExbackupWrapper.ReadLine(reader, ref line))
			{
				lines.Add(line);
				line = null;
			}
			// Lines of the two sources may interleave, so each source's order is checked
			// separately below.
			Assert.True(line == "thr" || line == "x2");
			lines.Add(line);
			Assert.Equal(new[] { "one", "two", "thr" }, lines.Where(l => !l.StartsWith("x")));
			Assert.Equal(new[] { "x1", "x2" }, lines.Where(l => l.StartsWith("x")));
			// -1 shows that nothing is left unread once every line has been handed on.
			Assert.Equal(-1, reader.Read());
		}
	}
}
