using System;

namespace WelmeVio.BackupAssist.Diagnostics.UI
{
	/// <summary>
	/// The exception popup, under the name the backup product's programs use.
	/// </summary>
	public class ExceptionPopup : PrineRex.Diagnostics.UI.ExceptionPopup
	{
		public ExceptionPopup(Exception exception)
			: base(exception)
		{
		}
	}
}
