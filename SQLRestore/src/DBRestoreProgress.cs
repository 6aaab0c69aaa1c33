using System;
using System.Data.SqlClient;
using System.Text;
using WelmeVio;
using WelmeVio.Activities;
using WelmeVio.DB;
using WelmeVio.Globalization;

namespace SQLRestore
{
	/// <summary>
	/// Progress of restoration of a database.
	/// </summary>
	[Serializable]
	[ActivityDetailDisplay( "SQLRestore.DBRestoreProgressDetails, SQLRestore" )]
	internal class DBRestoreProgress : ICancelProperty, IGetCancelProperty, ISetCancelProperty
	{
		#region Localized Settings

		/// <summary>
		/// {0} is the activity's description. It is used only when StartDB gets no message of its
		/// own.
		/// </summary>
		[LocalizedSetting]
		static string lsCurrentStatusRestoring01 = "Restoring {0}...";

		/// <summary>
		/// {0} is the elapsed time. The dashed line separates entries when one record logs several
		/// databases.
		/// </summary>
		[LocalizedSetting]
		static string lsCurrentStatusCompleted01 = "Completed in {0}.\n-----";

		[LocalizedSetting]
		static string lsCurrentStatusCancelled = "Cancelled.";

		#endregion


		bool cancelled;
		bool cancelAcknowledged;

		/// <summary>
		/// Log associated with the database restoration.
		/// </summary>
		StringBuilder log = new StringBuilder();

		/// <summary>
		/// Time operation started. <see cref="DateTime.MinValue"/> if not started.
		/// </summary>
		DateTime startTime = DateTime.MinValue;

		/// <summary>
		/// Time operation finished. <c>null</c> if not finished.
		/// </summary>
		DateTime? finishTime = null;


		/// <summary>
		/// Gets the current log associated with the restoration.
		/// </summary>
		public string Log { get { return log.ToString(); } }

		public void LogMessage( string msg )
		{
			// Null and empty messages are dropped, so no blank lines are added.
			if ( !string.IsNullOrEmpty( msg ) )
				log.AppendLine( msg );
		}

		public void ClearLog()
		{
			// Only the text is reset; start and finish times stay as they are.
			log = new StringBuilder();
		}

		/// <summary>
		/// Gets the amount of time elapsed during the restoration.
		/// </summary>
		public TimeSpan TimeElapsed
		{
			// While running, this grows against the current UTC time. After Finish it is fixed.
			// Before StartDB, startTime is MinValue, so the span counts from DateTime.MinValue.
			get { return (finishTime ?? DateTimeEx.UtcNow) - startTime; }
		}

		/// <summary>
		/// Changes the state to be restoring.
		/// </summary>
		/// <param name="a">Activity to be updated.</param>
		/// <param name="msg">Status message.</param>
		public void StartDB( Activity a, string msg )
		{
			a.Start();
			startTime = DateTimeEx.UtcNow;
			// Clearing the finish time lets the same record time the next database from zero.
			finishTime = null;
			LogMessage( string.IsNullOrEmpty( msg ) ? string.Format( lsCurrentStatusRestoring01, a.Description ) : msg );
			// Makes this record the activity's detail; the ActivityDetailDisplay attribute names
			// DBRestoreProgressDetails as its view.
			a.Detail = this;
		}

		/// <summary>
		/// Changes the state to be canceled.
		/// </summary>
		/// <param name="a">Activity to be updated.</param>
		public void Cancel( Activity a )
		{
			LogMessage( lsCurrentStatusCancelled );
			a.Detail = this;
		}

		/// <summary>
		/// Changes the status message of the restoration activity.
		/// </summary>
		/// <param name="a">Activity to be updated.</param>
		/// <param name="msg">New status message.</param>
		public void Progress( Activity a, string msg )
		{
			// Unlike LogMessage, this appends every message, including empty ones.
			log.AppendLine( msg );
			a.Detail = this;
		}

		/// <summary>
		/// Changes the state to be completed.
		/// </summary>
		public void Finish( Activity a )
		{
			// Stamped before TimeElapsed is read so the logged duration matches the one reported
			// afterwards.
			finishTime = DateTimeEx.UtcNow;
			LogMessage( string.Format( lsCurrentStatusCompleted01, string.Format( "{0:g}", this.TimeElapsed ) ) );
			a.Detail = this;
		}

		#region Interface Implementations
		/// <summary>
		/// Shares its field with CancelEnabled, so setting one changes both.
		/// </summary>
		public bool CancelButtonEnabled { get { return cancelButtonEnabled; } }
		bool cancelButtonEnabled = true;

		#region ICancelProperty Members

		/// <summary>
		/// Gets or sets whether the cancellation is enabled.
		/// </summary>
		public bool CancelEnabled
		{
			get { return cancelButtonEnabled; }
			set { cancelButtonEnabled = value; }
		}

		#endregion


		#region IGetCancelProperty Members

		/// <summary>
		/// Gets whether the cancellation has been requested or has been acknowledged.
		/// </summary>
		public bool Cancelled
		{
			get { return cancelled; }
			set { cancelled = value; }
		}

		/// <summary>
		/// Gets whether the cancellation has been acknowledged.
		/// </summary>
		public bool CancelAcknowledged
		{
			get { return cancelAcknowledged; }
			set { cancelAcknowledged = value; }
		}

		#endregion
		#endregion
	}
}
