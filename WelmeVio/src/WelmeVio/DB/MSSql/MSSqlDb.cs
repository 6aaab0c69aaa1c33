using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using WelmeVio.UserId;

namespace WelmeVio.DB.MSSql
{
	/// <summary>
	/// Microsoft SQL Server, reached with SqlClient: its databases, backups and restores. The
	/// server's messages are raised as SqlMessage, and each backup file's restore as
	/// FileRestoreStarted and FileRestoreCompleted.
	/// </summary>
	public class MSSqlDb : ISqlDb
	{
		public event SqlMessageEventHandler SqlMessage;
		public event EventHandler<MSSqlFileRestoreEventArgs> FileRestoreStarted;
		public event EventHandler<MSSqlFileRestoreCompletedEventArgs> FileRestoreCompleted;

		/// <summary>
		/// True for this machine's name, ".", "(local)", "localhost" or 127.0.0.1, with or without
		/// an instance or port.
		/// </summary>
		public bool IsLocalServer(string server)
		{
			string host = server.Split('\\', ',')[0].Trim();
			return new[] { ".", "(local)", "localhost", "127.0.0.1", Environment.MachineName }.Contains(host, StringComparer.OrdinalIgnoreCase);
		}

		public ISqlAuth GetAuth(LogonUPD logon)
		{
			return new MSSqlAuth(logon);
		}

		public bool TestConnection(string server, ISqlAuth auth, out Exception exception)
		{
			exception = null;
			try
			{
				using (SqlConnection connection = Open(server, auth))
					new SqlCommand("SELECT 1", connection).ExecuteScalar();
				return true;
			}
			catch (Exception e)
			{
				exception = e;
				return false;
			}
		}

		public SqlDatabase[] GetDatabases(string server, ISqlAuth auth)
		{
			List<SqlDatabase> databases = new List<SqlDatabase>();
			using (SqlConnection connection = Open(server, auth))
			using (SqlDataReader reader = new SqlCommand("SELECT name, state_desc FROM sys.databases", connection).ExecuteReader())
				while (reader.Read())
					databases.Add(new SqlDatabase(reader.GetString(0), new SqlDatabaseStatus(reader.GetString(1))));
			return databases.ToArray();
		}

		/// <summary>
		/// A full backup of the database into the file (as the server sees the path).
		/// </summary>
		public void Backup(string server, ISqlAuth auth, string database, string file)
		{
			Execute(server, auth, "BACKUP DATABASE @database TO DISK = @file WITH INIT, STATS = 10", database, file);
		}

		/// <summary>
		/// Restores the files in order, each replacing the database, the last one recovering it. A
		/// file the remapper names is read under that path. Once one fails, the rest are skipped and
		/// its exception is thrown.
		/// </summary>
		public void Restore(string server, ISqlAuth auth, string database, IList<BackupFileSpecification> files, IBackupFilenameRemapper remapper)
		{
			Exception failure = null;
			for (int i = 0; i < files.Count; i++)
			{
				if (failure != null)
				{
					OnFileRestoreCompleted(files[i], false, true);
					continue;
				}
				if (FileRestoreStarted != null)
					FileRestoreStarted(this, new MSSqlFileRestoreEventArgs(files[i]));
				try
				{
					Execute(server, auth, "RESTORE " + (files[i].Kind.Equals("Log", StringComparison.OrdinalIgnoreCase) ? "LOG" : "DATABASE")
						+ " @database FROM DISK = @file WITH REPLACE, " + (i == files.Count - 1 ? "RECOVERY" : "NORECOVERY") + ", STATS = 10",
						database, remapper.RemapBackupFilename(files[i]));
					OnFileRestoreCompleted(files[i], true, false);
				}
				catch (Exception e)
				{
					failure = e;
					OnFileRestoreCompleted(files[i], false, false);
				}
			}
			if (failure != null)
				throw failure;
		}

		/// <summary>
		/// Restores the database from one full backup file (as the server sees the path) and recovers it.
		/// </summary>
		public void Restore(string server, ISqlAuth auth, string database, string file)
		{
			Execute(server, auth, "RESTORE DATABASE @database FROM DISK = @file WITH REPLACE, RECOVERY, STATS = 10", database, file);
		}

		private void OnFileRestoreCompleted(BackupFileSpecification file, bool restored, bool skipped)
		{
			if (FileRestoreCompleted != null)
				FileRestoreCompleted(this, new MSSqlFileRestoreCompletedEventArgs(file, restored, skipped));
		}

		private void Execute(string server, ISqlAuth auth, string sql, string database, string file)
		{
			using (SqlConnection connection = Open(server, auth))
			{
				SqlCommand command = new SqlCommand(sql, connection);
				command.CommandTimeout = 0;
				command.Parameters.AddWithValue("@database", database);
				command.Parameters.AddWithValue("@file", file);
				command.ExecuteNonQuery();
			}
		}

		private SqlConnection Open(string server, ISqlAuth auth)
		{
			LogonUPD logon = ((MSSqlAuth)auth).Logon;
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server;
			builder.IntegratedSecurity = logon.UseCurrentUser;
			if (!logon.UseCurrentUser)
			{
				builder.UserID = logon.User;
				builder.Password = logon.Password;
			}
			SqlConnection connection = new SqlConnection(builder.ConnectionString);
			connection.InfoMessage += delegate(object sender, SqlInfoMessageEventArgs e)
			{
				if (SqlMessage != null)
					foreach (SqlError error in e.Errors)
						SqlMessage(this, new SqlMessageEventArgs(error.Message));
			};
			connection.Open();
			return connection;
		}
	}
}
