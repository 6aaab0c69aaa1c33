using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelmeVio.Globalization;
using WelmeVio.DB;
using SQLRestore.Images;

namespace SQLRestore
{
	/// <summary>
	/// List item control to be used in the ListView control on the database selection panel.
	/// </summary>
	public partial class DatabaseListItemControl : UserControl
	{
		#region Localized settings
		/// <summary>
		/// Text associated with the database string.
		/// </summary>
		[IgnoreTargetedLocalizedSetting("databaseLabel", "Text")]
		protected static string lsDatabaseLabelText = "<database>";
		/// <summary>
		/// Text associated with the status string.
		/// </summary>
		[IgnoreTargetedLocalizedSetting("statusLabel", "Text")]
		protected static string lsStatusLabelText = "<status>";
		#endregion


		/// <summary>
		/// Instantiates a new list item control for the given <see cref="SqlDatabase"/>.
		/// </summary>
		/// <param name="database"></param>
		public DatabaseListItemControl(SqlDatabase database)
		{
			// InitializeComponent must run first: it creates the labels and picture box that
			// localization and the assignments below write to.
			InitializeComponent();

			//
			// Localize the control.
			//
			LocalizedSettings.LocalizeControl(this, typeof(DatabaseListItemControl));

			//
			// Update the labels.
			//
			databaseLabel.Text = database.Name;
			// Set after LocalizeControl so localization cannot overwrite them. The database must
			// not be null. The icon shows Normal when the status is operational and Warning
			// otherwise.
			statusLabel.Text = database.Status.Description;
			
			//
			// Update the status of the image.
			//
			isOperationalPictureBox.Image = ResultImages.GetImage(database.Status.IsOperational ? ResultType.Normal : ResultType.Warning);
		}
	}
}
