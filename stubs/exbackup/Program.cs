// Stand-in for exbackup.exe, the tool that restores an exbackup folder into a mail server, which is
// not here. Given the folder's name (run in its parent), it walks the mailboxes (its subfolders) and
// their items (the files in them), reads each item as the restore would, and writes one progress
// line per item in the tool's format, in the OEM code page. An item that cannot be read, or is
// empty, fails. Exit code: 0 all restored, 1 some items failed, 2 no such folder.
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

class Program
{
	static int Main(string[] args)
	{
		string oemcp = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Nls\CodePage", "OEMCP", "437");
		StreamWriter output = new StreamWriter(Console.OpenStandardOutput(), Encoding.GetEncoding(int.Parse(oemcp)));
		output.AutoFlush = true;
		if (args.Length == 0 || !Directory.Exists(args[0]))
		{
			output.WriteLine("exbackup: no backup folder " + (args.Length == 0 ? "given" : args[0]));
			return 2;
		}
		output.WriteLine("exbackup: restoring " + args[0]);
		int failed = 0;
		string[] mailboxes = Directory.GetDirectories(args[0]);
		Array.Sort(mailboxes, StringComparer.Ordinal);
		foreach (string mailbox in mailboxes)
		{
			string name = Path.GetFileName(mailbox);
			string[] items = Directory.GetFiles(mailbox, "*", SearchOption.AllDirectories);
			Array.Sort(items, StringComparer.Ordinal);
			output.WriteLine("Mailbox \"{0}\": {1} items", name, items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				bool restored;
				try
				{
					restored = File.ReadAllBytes(items[i]).Length > 0;
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					restored = false;
				}
				if (!restored)
					failed++;
				output.WriteLine("Mailbox \"{0}\": item {1} {2}", name, i + 1, restored ? "restored" : "failed");
			}
			output.WriteLine("Mailbox \"{0}\": done", name);
		}
		return failed == 0 ? 0 : 1;
	}
}
