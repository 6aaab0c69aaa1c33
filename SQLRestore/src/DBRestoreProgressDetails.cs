using System.Windows.Forms;
using WelmeVio.BA.Activities;
using WelmeVio.Globalization;

namespace SQLRestore
{
	/// <summary>
	/// Shows the progress and log for a database restoration.
	/// </summary>
	partial class DBRestoreProgressDetails : UserControl, IActivityDetail
	{
		/// <summary>
		/// Null until a DBRestoreProgress is assigned through ActivityDetail.
		/// </summary>
		DBRestoreProgress progress = null;

		/// <summary>
		/// Instantiate a new activity details for displaying the progress of a restoration.
		/// </summary>
		public DBRestoreProgressDetails()
		{
			InitializeComponent();
			LocalizedSettings.LocalizeControl( this, typeof( DBRestoreProgressDetails ) );
		}

		#region IActivityDetail Members

		/// <summary>
		/// Sets the activity detail.
		/// </summary>
		public object ActivityDetail
		{
			set
			{
				// A value of any other type, or null, clears the reference and leaves the text as
				// it was.
				progress = value as DBRestoreProgress;
				if ( null != progress )
					Update( progress );
			}
		}

		#endregion

		/// <summary>
		/// Updates the UI with the restoration progress.
		/// </summary>
		/// <param name="details"></param>
		void Update( DBRestoreProgress details )
		{
			// The whole log replaces the text on every update.
			textLog.Text = details.Log;
		}
	}
}
