/*
 * Drives per-database SQL Server backups and restores for one server, and shows their progress as
 * a tree of activities. It keeps a static, persisted list of backup directories and passes it to
 * the point-in-time and master-database restore helpers. Each backup or restore runs on a
 * BackgroundWorker and updates the tree, both from the worker and from the MSSQL database's
 * message and file-restore events. When the server is remote, local backup directories are given
 * mapped runtime directories, which are kept in a table until Cleanup releases them. A lock flag
 * allows one action at a time, and ActionBegin and ActionComplete tell listeners when each action
 * starts and ends.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using WelmeVio.Windows.Forms;
using WelmeVio.DB;
using IDesign.Helpers;
using IDesign.Threading;
using WelmeVio.BA.BackupSchemes;
using WelmeVio.BA.BackupEngines;
using WelmeVio.BA.BackupEngines.MSSQL;
using WelmeVio.Activities;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.BA.BackupDestinations.Fixed.SQL;
using WelmeVio.Settings;
using WelmeVio.Globalization;
using WelmeVio.BA.BackupSelections;
using WelmeVio.IO;
using WelmeVio.UserId;
using WelmeVio.DB.MSSql;


namespace SQLRestore
{
	public class ServerSelectionContainer : System.ComponentModel.ISynchronizeInvoke, IBackupFilenameRemapper
	{
		/// <summary>
		/// initiate localizable UI strings
		/// </summary>
		
		[LocalizedSetting] private static string lsSQLAuthFormTitle = "SQL Authentication Required";
		[LocalizedSetting] private static string lsSQLAuthDescriptiveHelp = "Select 'Use integrated authentication' or fill in the username and password fields to use standalone SQL server authentication.";
		[LocalizedSetting] private static string lsUseIntegratedAuth = "Use integrated authentication";
		[LocalizedSetting] private static string lsRootText = "Restore selected databases";
		/// <summary>
		/// The {0} placeholder takes the database name. The formatted text is also the key of each
		/// row's backup step, so GenerateActivities, BackupPair and OnBackupForRevertingChanges
		/// must format it the same way.
		/// </summary>
		[LocalizedSetting] private static string lsBackupDatabase01 = "Backup {0}";
		[LocalizedSetting] private static string lsRevertChanges = "Revert changes";
		[LocalizedSetting] private static string lsBackupForRevertingChangesCreated01 = "Backup file: {0}";
		[LocalizedSetting] private static string lsRestoringFileToDatabase02 = "Restoring {0} to {1}";

		static ServerSelectionContainer()
		{
			// Settings are loaded first so savedDirectories holds the persisted list, and entries
			// on mapped drives are then rewritten to their UNC form.
			StaticSettings.Load(typeof(ServerSelectionContainer));
			// ToArray takes a snapshot because the loop removes and adds entries, which
			// enumerating the ArrayList itself would not allow. A rewritten entry moves to the end
			// of the list.
			foreach (string dir in savedDirectories.ToArray())
			{
				// A path that cannot be resolved is left as stored, and the loop goes on.
				try
				{
					string uncPath = PathHandler.GetUNCPathFromMappedDrive(dir);
					if (dir != uncPath)
					{
						savedDirectories.Remove(dir);
						savedDirectories.Add(uncPath);
					}
				}
				catch
				{
				}
			}
		}

		public ServerSelectionContainer(ISqlDb sqlDb)
		{
			this.sqlDb = sqlDb;
         
         // PointInTimeRestore is already built by its field initializer, so it can take the saved
         // directories here. MasterDatabaseRestore cannot, because it is only created when
         // ServerToRestore is set.
         foreach (string sAux in savedDirectories)
         {
            this.PointInTimeRestore.AddSearchDirectory(sAux);
         }

			// Only an MSSqlDb supplies the message and file-restore events that feed the log and
			// close per-file activity steps.
			if (this.SqlDb is MSSqlDb)
			{
            MSSqlDb mssqldb = this.SqlDb as MSSqlDb;
            mssqldb.SqlMessage += new SqlMessageEventHandler(this.db_SqlMessage);
            mssqldb.FileRestoreStarted += new EventHandler<MSSqlFileRestoreEventArgs>(this.db_FileRestoreStarted);
            mssqldb.FileRestoreCompleted += new EventHandler<MSSqlFileRestoreCompletedEventArgs>(this.db_FileRestoreCompleted);
			}
		}

		/// <summary>
		/// Removing a newly created delegate detaches the handlers added in the constructor,
		/// because delegates compare equal by target and method.
		/// </summary>
		~ServerSelectionContainer()
		{
			if (this.SqlDb is MSSqlDb)
			{
            MSSqlDb mssqldb = this.SqlDb as MSSqlDb;
            mssqldb.SqlMessage -= new SqlMessageEventHandler(this.db_SqlMessage);
            mssqldb.FileRestoreStarted -= new EventHandler<MSSqlFileRestoreEventArgs>(this.db_FileRestoreStarted);
            mssqldb.FileRestoreCompleted -= new EventHandler<MSSqlFileRestoreCompletedEventArgs>(this.db_FileRestoreCompleted);
			}
		}


		private string strLogSeparator = "---------------------------------------------------------------------------------------";

		private ISqlDb sqlDb;
		private ISqlAuth auth;

		[StaticSetting]
      public static ArrayList savedDirectories = new ArrayList();

		public SQLServerSelection ServerSelection = new MSSQLServerSelection();
		public DisasterRecovery MasterDatabaseRestore;
		public PointInTimeRestore PointInTimeRestore = new PointInTimeRestore();
		private BackupFileSpecification masterBackup;

		/// <summary>
		/// ClearLog replaces this after each action, and AppendLog and ClearLog both take
		/// useActivityLock around it.
		/// </summary>
		private DBRestoreProgress progress = new DBRestoreProgress();
		private EngineCapabilities capabilities = new MSSQLEngine().EngineCapabilities;
		private SQLDirectoryLocation directoryLocation = new SQLDirectoryLocation();
		/// <summary>
		/// Maps a local directory to the SQLDirectory that exposes it to a remote server. Entries
		/// persist across actions until Cleanup.
		/// </summary>
		private Hashtable maps = new Hashtable();
		private Random rand = new Random();
		
		private ActivityCollection root;
		private ActivityCollection activities;
		private ActivityStatus overallActivityStatus;
		private string serverToRestore;
		private RestoreType restoreType;
		private SQLRestorePair[] restorePairs;
		/// <summary>
		/// Used to prevent new actions from starting while actions are running
		/// </summary>
		private bool locked;

		public ISqlAuth Auth
		{
			get
			{
				return this.auth;
			}
			set
			{
				this.auth = value;
			}
		}

		public ISqlDb SqlDb
		{
			get
			{
				return this.sqlDb;
			}
		}

		public BackupFileSpecification MasterBackup
		{
			get
			{
				return this.masterBackup;
			}
			set
			{
				this.masterBackup = value;
			}
		}

		public ArrayList SavedDirectories
		{
			get
			{
				return savedDirectories;
			}
		}

		/// <summary>
		/// True for every restore type except DatabaseRecovery and MasterDatabaseRecovery; for
		/// example, PointInTimeRestore gives true.
		/// </summary>
		public bool SkipMasterRecovery
		{
			get
			{
				if (this.RestoreType != RestoreType.DatabaseRecovery)
				{
					return this.RestoreType != RestoreType.MasterDatabaseRecovery;
				}
				return false;
			}
		}

		/// <summary>
		/// True unless the type is DatabaseRecovery or PointInTimeRestore, or point-in-time was
		/// also selected. MasterDatabaseRecovery gives true when pointInTimeAlsoSelected is false
		/// and false when it is true.
		/// </summary>
		public bool SkipPITRecovery
		{
			get
			{
				if (this.RestoreType != RestoreType.DatabaseRecovery)
				{
					return this.RestoreType != RestoreType.PointInTimeRestore && !this.pointInTimeAlsoSelected;
				}
				return false;
			}
		}

		public SQLRestorePair[] SQLRestorePairs
		{
			get
			{
				return this.restorePairs;
			}
			internal set
			{
				this.restorePairs = value;
			}
		}

		public string ServerToRestore
		{
			get
			{
				return this.serverToRestore;
			}
			set
			{
				// Setting the server rebuilds MasterDatabaseRestore for it and reloads every saved
				// directory. AddDirectories, RemoveDirectories and GetMasterDatabaseSelections use
				// that object, so this setter must run before them.
				this.serverToRestore = value;
				this.MasterDatabaseRestore = new DisasterRecovery(this.sqlDb, value);
				foreach (string dir in savedDirectories)
				{
					this.MasterDatabaseRestore.AddDirectory(dir);
				}
			}
		}

		public RestoreType RestoreType
		{
			get
			{
				return this.restoreType;
			}
			set
			{
				this.restoreType = value;
			}
		}

		public bool ActionInProgress
		{
			get
			{
				return this.locked;
			}
		}

		/// <summary>
		/// In the case of the selected RestoreType being MasterDatabaseRecovery,
		/// indicates whether the user also selected to perform a Point In Time
		/// Restore afterwards.
		/// </summary>
		private bool pointInTimeAlsoSelected = false;
		public bool PointInTimeAlsoSelected
		{
			get
			{
				return this.pointInTimeAlsoSelected;
			}
			set
			{
				this.pointInTimeAlsoSelected = value;
			}
		}

		public ActivityCollection Activities
		{
			get
			{
				// The tree is built on first read and then cached, so GenerateActivities must be
				// called again after SQLRestorePairs changes.
				if (this.activities == null)
				{
					this.GenerateActivities();
				}
				return this.activities;
			}
			private set
			{
				this.activities = value;
			}
		}

		public void GenerateActivities()
		{
			this.root = new ActivityCollection("root", lsRootText);
			if (this.SQLRestorePairs != null)
			{
				foreach (SQLRestorePair pair in this.SQLRestorePairs)
				{
					// Row keys join instance and database names with no separator; for example,
					// "SQL01" and "Sales" give "SQL01Sales". Every lookup elsewhere builds the key
					// the same way.
					string key = pair.InstanceName + pair.DatabaseName;
					ActivityCollection row = this.root.AddActivityCollection(key, pair.DatabaseName);
					string s = string.Format(lsBackupDatabase01, pair.DatabaseName);
					// Each step's key equals its display text. FileRestoredCompleted later matches
					// the file steps against the file name of a restored backup.
					row.AddActivityAtomic(s, s);
					string[] files = pair.Files;
					foreach (string file in files)
					{
						row.AddActivityAtomic(file, file);
					}
					row.AddActivityAtomic(lsRevertChanges, lsRevertChanges);
				}
			}
			this.Activities = this.root;
		}

		public ActivityStatus OverallActivityStatus
		{
			get
			{
				return this.overallActivityStatus;
			}
			set
			{
				this.overallActivityStatus = value;
			}
		}

		private DBRestoreProgress Progress
		{
			get
			{
				return this.progress;
			}
		}

		private int GetRandomInt()
		{
			return this.rand.Next();
		}

		/// <summary>
		/// Each directory goes to the static list and to both restore helpers, and then the list is
		/// persisted. ArrayList.Add does not reject duplicates.
		/// </summary>
		public void AddDirectories(params string[] directories)
		{
			foreach (string dir in directories)
			{
				savedDirectories.Add(dir);
				this.PointInTimeRestore.AddSearchDirectory(dir);
				this.MasterDatabaseRestore.AddDirectory(dir);
			}
			this.Save();
		}

		/// <summary>
		/// ArrayList.Remove drops only the first matching entry and ignores directories that are
		/// not in the list.
		/// </summary>
		public void RemoveDirectories(params string[] directories)
		{
			foreach (string dir in directories)
			{
				savedDirectories.Remove(dir);
				this.PointInTimeRestore.RemoveSearchDirectory(dir);
				this.MasterDatabaseRestore.RemoveDirectory(dir);
			}
			this.Save();
		}

		public void BackupPair(SQLRestorePair pair)
		{
			// A call made while another backup or restore runs is ignored without notice, since
			// locked is cleared only in the worker's completion handler.
			if (this.locked)
			{
				return;
			}
			this.locked = true;
			this.OnActionBegin(pair.DatabaseName);
			string step = string.Format(lsBackupDatabase01, pair.DatabaseName);
			// The row must exist in Activities, so the pair must have been among SQLRestorePairs
			// when the tree was built.
			ActivityCollection activity = (ActivityCollection)this.Activities[pair.InstanceName + pair.DatabaseName];
			this.Progress.StartDB(activity, step);
			// The backup step starts here and is ended from the worker through
			// OnBackupForRevertingChanges.
			activity[step].Start();
			// Maps are set up on the calling thread before the worker starts, so the pair already
			// carries its directory maps when Backup runs.
			this.SetupSharesForPair(pair);
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += new DoWorkEventHandler(this.bw_BackupDoWork);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_BackupRunWorkerCompleted);
			bw.RunWorkerAsync(pair);
		}

		public void bw_BackupDoWork(object sender, DoWorkEventArgs e)
		{
			// A missing argument, or one of the wrong type, returns without setting e.Result.
			SQLRestorePair pair = e.Argument as SQLRestorePair;
			if (pair == null)
			{
				return;
			}
			bool result = pair.Backup(this.auth);
			this.OnBackupForRevertingChanges(pair, result ? ActivityStatus.Completed : ActivityStatus.Failed);
			string message = pair.ResultMessage;
			e.Result = new ActionResults(pair, result, message);
		}

		public string RemapBackupFilename(BackupFileSpecification spec)
		{
			// Local servers and UNC paths use the file as named. Otherwise the directory is
			// swapped for its mapped runtime directory; for example, Path "D:\Backups" with file
			// "D:\Backups\db.bak" becomes the mapped directory joined with "db.bak".
			if (this.sqlDb.IsLocalServer(spec.Server) || spec.Path.StartsWith(@"\\"))
			{
				return spec.BackupFilename;
			}
			return Path.Combine(this.RemapDirectory(spec.Path), Path.GetFileName(spec.BackupFilename));
		}

		public void RestorePair(SQLRestorePair pair)
		{
			if (this.locked)
			{
				return;
			}
			this.locked = true;
			this.OnActionBegin(pair.DatabaseName);
			string key = pair.InstanceName + pair.DatabaseName;
			Activity activity = this.Activities[key];
			// No step is named here. The file steps are ended by the file-restore events, and the
			// backup and revert steps by the worker.
			this.Progress.StartDB(activity, "");
			this.SetupSharesForPair(pair);
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += new DoWorkEventHandler(this.bw_RestoreDoWork);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RestoreRunWorkerCompleted);
			bw.RunWorkerAsync(pair);
		}

		public void Cleanup()
		{
			// Each mapped destination is cleaned up before the table is emptied, so a later remote
			// action creates fresh maps.
			foreach (SQLDirectory map in this.maps.Values)
			{
				map.Actions.CleanupDestination();
			}
			this.maps.Clear();
		}

		public bool Authenticate()
		{
			bool success = false;
			Exception ex = default(Exception);
			// Repeats until a logon connects to serverToRestore. Cancelling the dialog returns
			// false and keeps the previous auth.
			do
			{
				using (AuthenticationForm authForm = this.GetAuthForm())
				{
					authForm.CheckBoxText = lsUseIntegratedAuth;
					if (authForm.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
					ISqlAuth auth = this.sqlDb.GetAuth(authForm.Logon);
					success = this.sqlDb.TestConnection(this.serverToRestore, auth, out ex);
					if (success)
					{
						this.auth = auth;
					}
					else
					{
						// The failure is shown before the logon is asked for again.
						MessageBox.Show(ex.Message, lsSQLAuthFormTitle);
					}
				}
			}
			while (!success);
			return true;
		}

		public bool IsBackupFileAvailableForServer()
		{
			return this.PointInTimeRestore.IsBackupFileAvailableForServer(this.serverToRestore);
		}

		public MasterDatabaseSelection[] GetMasterDatabaseSelections()
		{
			// Builds one selection per entry of MasterBackups, in the same order. It needs
			// MasterDatabaseRestore, so ServerToRestore must be set first.
			string[] masterBackupDates = this.MasterDatabaseRestore.MasterBackups;
			ArrayList masterSelections = new ArrayList(masterBackupDates.Length);
			foreach (string date in masterBackupDates)
			{
				masterSelections.Add(new MasterDatabaseSelection(date));
			}
			return (MasterDatabaseSelection[]) masterSelections.ToArray(typeof(MasterDatabaseSelection));
		}
      
		private void Save()
		{
			StaticSettings.Save(typeof(ServerSelectionContainer));
		}

		private AuthenticationForm GetAuthForm()
		{
			AuthenticationForm authenticationForm = new AuthenticationForm("BackupAssist", string.Empty, lsSQLAuthFormTitle, lsSQLAuthDescriptiveHelp, new LogonUPD(string.Empty, string.Empty, string.Empty));
			authenticationForm.IsDomainVisible = false;
			return authenticationForm;
		}

		private string AddNewMap(string directory)
		{
			// A new map gets a random number together with the "Restore" label and is checked as a
			// backup destination before it is stored. If any step throws, no entry is added to
			// maps.
			SQLDirectory map = new SQLDirectory(this.capabilities);
			map.DestinationPath = directory;
			map.SetupRemoteBackups("Restore", this.GetRandomInt());
			map.Actions.DestinationCheck(this.directoryLocation, BackupMode.Backup);
			this.maps.Add(directory, map);
			return map.RuntimeDirectory;
		}

		private string RemapDirectory(string directory)
		{
			string mapped = null;
			// A directory that is already mapped reuses its runtime directory, so repeated actions
			// on the same directory share one map.
			if (this.maps.ContainsKey(directory))
			{
            SQLDirectory dir = (SQLDirectory)this.maps[directory];
				mapped = dir.RuntimeDirectory;
			}
			else
			{
				mapped = this.AddNewMap(directory);
			}
			return mapped;
		}

		private void SetupSharesForPair(SQLRestorePair pair)
		{
			// A local server reads the directories directly, so no maps are made.
			if (this.sqlDb.IsLocalServer(pair.InstanceName))
			{
				return;
			}
			string[] dirs = pair.LocalDirectories;
			if (dirs.Length <= 0)
			{
				return;
			}
			this.AppendLog("The remote SQL server will use temporary shares to access these local directories:");
			string[] array = dirs;
			foreach (string dir in array)
			{
				string mapped = this.RemapDirectory(dir);
				this.AppendLog($"\t{dir} -> {mapped}");
				// The pair records each local-to-mapped pair for its own backup or restore
				// commands.
				pair.AddMap(dir, mapped);
			}
			this.AppendLog("");
		}

		private object useActivityLock = new object();

		private void AppendLog(string msg)
		{
			// Worker threads and SQL event handlers can log at the same time. The lock also keeps
			// a message from going into a record that ClearLog is replacing.
			lock (this.useActivityLock)
			{
				this.Progress.LogMessage(msg);
			}
		}

		/// <summary>
		/// The next action logs into a new record, so a finished row keeps the log it had.
		/// </summary>
		private void ClearLog()
		{
			lock (this.useActivityLock)
			{
				this.progress = new DBRestoreProgress();
			}
		}

		private void FileRestoredStarted(BackupFileSpecification details)
		{
			this.AppendLog(this.strLogSeparator);
			this.AppendLog(string.Format(lsRestoringFileToDatabase02, details.BackupFilename, details.Database));
			this.AppendLog(this.strLogSeparator);
		}

		private void FileRestoredCompleted(BackupFileSpecification details, bool restored, bool skipped)
		{
			lock (this.useActivityLock)
			{
            // Only the file name part is compared, so a step matches only when its key is that
            // bare name.
            string filename = Path.GetFileName(details.BackupFilename);
            
            // Every row is searched. The break leaves only the current row, so steps with the same
            // file name in other rows are ended as well.
            foreach (ActivityCollection root in this.Activities)
            {
               foreach (Activity activity in root)
               {
                  if (activity.Key == filename)
                  {
                     // Skipped takes precedence over the restored flag.
                     activity.End(skipped ? ActivityStatus.Skipped : (restored ? ActivityStatus.Completed : ActivityStatus.Failed));
                     break;
                  }
               }
            }
          }
		}

		public void OnBackupForRevertingChanges(SQLRestorePair pair, ActivityStatus activityStatus)
		{
			string key = pair.InstanceName + pair.DatabaseName;
			lock (this.useActivityLock)
			{
				Activity root = this.Activities[key];
				// A missing row or step is ignored.
				if (root != null && (root is ActivityCollection))
				{
					string subKey = string.Format(lsBackupDatabase01, pair.DatabaseName);
					Activity activity = (root as ActivityCollection)[subKey];
					if (activity != null)
					{
						activity.End(activityStatus);
					}
				}
			}
		}

		public void OnRevertChanges(SQLRestorePair pair, ActivityStatus activityStatus)
		{
			string key = pair.InstanceName + pair.DatabaseName;
			lock (this.useActivityLock)
			{
				Activity root = this.Activities[key];
				if (root != null && (root is ActivityCollection))
				{
					string subKey = lsRevertChanges;
					Activity activity = (root as ActivityCollection)[subKey];
					if (activity != null)
					{
						activity.End(activityStatus);
					}
				}
			}
		}

		public delegate void DatabaseActionBeginEventHandler(object sender, string databaseName);

		public delegate void DatabaseActionCompleteEventHandler(object sender, ActionResults e);

		public event DatabaseActionCompleteEventHandler ActionComplete;

		private void OnActionComplete(ActionResults e)
		{
			SQLRestorePair pair = e.Database;
			// On failure, the pair's condition detail is logged before the record is finished.
			if (!e.Success)
			{
				this.AppendLog(pair.Condition.AdditionalInfo);
			}
			ActivityStatus status = (!e.Success) ? ActivityStatus.Failed : ActivityStatus.Completed;
			string key = pair.InstanceName + pair.DatabaseName;
			lock (this.useActivityLock)
			{
				Activity root = this.Activities[key];
				root.End(status);
				// OverallActivityStatus keeps the highest status value seen across all actions,
				// compared in enum order.
				if (status > this.OverallActivityStatus)
				{
					this.OverallActivityStatus = status;
				}
				if (!this.Progress.Cancelled)
				{
					this.Progress.Finish(root);
				}
				if (root is ActivityCollection)
				{
					ActivityCollection col = root as ActivityCollection;
					foreach (Activity a in col)
					{
						// Steps below Completed are marked Skipped so that no step of an ended row
						// stays open. This covers, for example, the file and revert steps of a
						// backup-only action.
						if (a.Status < ActivityStatus.Completed)
						{
							a.End(ActivityStatus.Skipped);
						}
					}
				}
			}
			// The log is cleared only after the row is finished, so the next action starts a fresh
			// record.
			this.ClearLog();
			if (this.ActionComplete != null)
			{
				EventsHelper.UnsafeFire(this.ActionComplete, this, e);
			}
		}

		public event DatabaseActionBeginEventHandler ActionBegin;

		private void OnActionBegin(string databaseName)
		{
			if (this.ActionBegin != null)
			{
				EventsHelper.UnsafeFire(this.ActionBegin, this, databaseName);
			}
		}

		private void db_SqlMessage(object sender, SqlMessageEventArgs args)
		{
			this.AppendLog(args.Message.ToString());
		}

		private void db_FileRestoreStarted(object sender, MSSqlFileRestoreEventArgs args)
		{
			this.FileRestoredStarted(args.Details);
		}

		private void db_FileRestoreCompleted(object sender, MSSqlFileRestoreCompletedEventArgs args)
		{
			this.FileRestoredCompleted(args.Details, args.Restored, args.Skipped);
		}
		
		private void bw_RestoreRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				// locked is cleared in the finally block, so an exception from OnActionComplete or
				// a listener still lets the next action start.
				ActionResults results = e.Result as ActionResults;
				this.OnActionComplete(results);
			}
			finally
			{
				this.locked = false;
			}
		}
		
		private void bw_BackupRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				ActionResults results = e.Result as ActionResults;
				this.OnActionComplete(results);
			}
			finally
			{
				this.locked = false;
			}
		}
		
		public void bw_RestoreDoWork(object sender, DoWorkEventArgs e)
		{
			SQLRestorePair pair = e.Argument as SQLRestorePair;
			if (pair == null)
			{
				return;
			}
			string file = "";
			// The current database is backed up first so that a failed restore can be rolled back.
			// The path of that backup comes back in file.
			bool backup = pair.BackupForRevertingChanges(this.auth, out file);
			if (backup)
			{
				this.AppendLog(string.Format(lsBackupForRevertingChangesCreated01, file));
			}
			this.OnBackupForRevertingChanges(pair, backup ? ActivityStatus.Completed : ActivityStatus.Failed);
			bool result = pair.Restore(this.auth);
			string message = pair.ResultMessage;
			// Rollback is tried only when the restore failed and a backup exists. If the rollback
			// fails, the backup file stays on disk.
			if (!result && backup)
			{
				bool reverted = pair.RevertChanges(this.auth, file);
				this.OnRevertChanges(pair, reverted ? ActivityStatus.Completed : ActivityStatus.Failed);
				if (reverted)
				{
					try
					{
						File.Delete(file);
					}
					catch (Exception)
					{
					}
				}
			}
			else
			{
				// Reached when the restore succeeded or no backup was made. The revert step is
				// marked Skipped, the backup file is deleted, and any error from the delete is
				// ignored.
				this.OnRevertChanges(pair, ActivityStatus.Skipped);
				try
				{
					File.Delete(file);
				}
				catch (Exception)
				{
				}
			}
			e.Result = new ActionResults(pair, result, message);
		}

		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public object EndInvoke(IAsyncResult result)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public object Invoke(Delegate method, object[] args)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool InvokeRequired
		{
			get
			{
				return false;
			}
		}

	}
}
