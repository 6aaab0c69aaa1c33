// Stand-in for Microsoft SQL Server, for tries and tests: listens on 127.0.0.1 at the port given
// and speaks TDS (Tds.cs) to SqlClient. Its databases are the files <name>.mdf of its folder (the
// state, e.g. RESTORING, in <name>.state when not ONLINE), and its SQL logins the lines
// "<user> <password>" of logins.txt there; an integrated login is the user running it. It answers
// SELECT 1, the databases of sys.databases, BACKUP DATABASE and RESTORE DATABASE|LOG, database and
// file given as parameters, with the progress messages SQL Server sends. A backup file is the line
// "SQLSERVER BACKUP <database>" followed by the database's contents.
//   SqlServer.exe <port> <folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

class Program
{
	const string BackupHeader = "SQLSERVER BACKUP ";
	static string folder;

	static void Main(string[] args)
	{
		folder = Directory.CreateDirectory(args[1]).FullName;
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			Tds tds = new Tds(stream);
			byte type;
			byte[] message;
			while ((message = tds.Read(out type)) != null)
			{
				try
				{
					if (type == Tds.PreLogin)
						tds.PreLoginResponse();
					else if (type == Tds.Login7 && !Login(tds, message))
					{
						tds.Send();
						return;
					}
					else if (type == Tds.SqlBatch)
						Execute(tds, Tds.ParseBatch(message), new Dictionary<string, object>(), 0xFD);
					else if (type == Tds.Rpc)
					{
						Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
						Execute(tds, Tds.ParseRpc(message, parameters), parameters, 0xFE);
					}
					else if (type == Tds.Attention)
						tds.Done(0xFD, 0x20, 0);
				}
				catch (Exception e)
				{
					tds.Message(50000, 16, e.Message);
					tds.Done(0xFD, 0x02, 0);
				}
				tds.Send();
			}
		}
	}

	static bool Login(Tds tds, byte[] message)
	{
		string user, password;
		bool integrated;
		Tds.ParseLogin(message, out user, out password, out integrated);
		string loginsFile = Path.Combine(folder, "logins.txt");
		bool known = integrated || (File.Exists(loginsFile) && File.ReadAllLines(loginsFile).Contains(user + " " + password));
		if (!known)
		{
			tds.Message(18456, 14, "Login failed for user '" + user + "'.");
			tds.Done(0xFD, 0x02, 0);
			return false;
		}
		tds.EnvChange(1, "master", "master");
		tds.EnvChange(4, "4096", "4096");
		tds.CollationChange();
		tds.LoginAck();
		tds.Done(0xFD, 0, 0);
		return true;
	}

	static void Execute(Tds tds, string sql, Dictionary<string, object> parameters, byte done)
	{
		sql = sql.Trim();
		Match backup = Regex.Match(sql, @"^BACKUP DATABASE @(\w+) TO DISK = @(\w+)", RegexOptions.IgnoreCase);
		Match restore = Regex.Match(sql, @"^RESTORE (DATABASE|LOG) @(\w+) FROM DISK = @(\w+)(.*)$", RegexOptions.IgnoreCase);
		if (sql == "SELECT 1")
			tds.Rows(new[] { "" }, new[] { new[] { "1" } });
		else if (Regex.IsMatch(sql, @"^SELECT name, state_desc FROM sys\.databases$", RegexOptions.IgnoreCase))
			tds.Rows(new[] { "name", "state_desc" }, Directory.GetFiles(folder, "*.mdf").OrderBy(f => f)
				.Select(f => new[] { Path.GetFileNameWithoutExtension(f), State(Path.GetFileNameWithoutExtension(f)) }));
		else if (backup.Success)
			Backup(tds, (string)parameters[backup.Groups[1].Value], (string)parameters[backup.Groups[2].Value]);
		else if (restore.Success)
			Restore(tds, restore.Groups[1].Value.ToUpperInvariant(), (string)parameters[restore.Groups[2].Value],
				(string)parameters[restore.Groups[3].Value], restore.Groups[4].Value.ToUpperInvariant());
		else
			throw new Exception("Incorrect syntax near '" + sql.Split(' ')[0] + "'.");
		tds.Done(done, 0, 0);
	}

	static string State(string database)
	{
		string file = Path.Combine(folder, database + ".state");
		return File.Exists(file) ? File.ReadAllText(file).Trim() : "ONLINE";
	}

	static void Backup(Tds tds, string database, string file)
	{
		string data = Path.Combine(folder, database + ".mdf");
		if (!File.Exists(data))
			throw new Exception("Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
		byte[] contents = File.ReadAllBytes(data);
		using (FileStream output = File.Create(file))
		{
			byte[] header = Encoding.UTF8.GetBytes(BackupHeader + database + "\n");
			output.Write(header, 0, header.Length);
			output.Write(contents, 0, contents.Length);
		}
		Progress(tds, "BACKUP DATABASE", database, contents.Length);
	}

	static void Restore(Tds tds, string kind, string database, string file, string options)
	{
		if (!File.Exists(file))
			throw new Exception("Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
		byte[] contents = File.ReadAllBytes(file);
		int newline = Array.IndexOf(contents, (byte)'\n');
		if (newline < 0 || !Encoding.UTF8.GetString(contents, 0, newline).StartsWith(BackupHeader))
		{
			tds.Message(3241, 16, "The media family on device '" + file + "' is incorrectly formed. SQL Server cannot process this media family.");
			throw new Exception("RESTORE " + kind + " is terminating abnormally.");
		}
		File.WriteAllBytes(Path.Combine(folder, database + ".mdf"), contents.Skip(newline + 1).ToArray());
		string state = Path.Combine(folder, database + ".state");
		if (options.Contains("NORECOVERY"))
			File.WriteAllText(state, "RESTORING");
		else
			File.Delete(state);
		Progress(tds, "RESTORE " + kind, database, contents.Length - newline - 1);
	}

	static void Progress(Tds tds, string statement, string database, int bytes)
	{
		int pages = bytes / 8192 + 1;
		for (int percent = 10; percent <= 100; percent += 10)
			tds.Message(3211, 0, percent + " percent processed.");
		tds.Message(4035, 0, "Processed " + pages + " pages for database '" + database + "', file '" + database + "' on file 1.");
		tds.Message(3014, 0, statement + " successfully processed " + pages + " pages in 0.010 seconds (" + (bytes / 10485.76).ToString("0.000") + " MB/sec).");
	}
}
