using System;

namespace MountToolUI.Helpers
{
	public static class StringFormatHelper
	{
		/// <summary>
		/// The date and time in the culture's short forms, e.g. 01/02/2020 03:04.
		/// </summary>
		public static string GetDateTimeString(DateTime dateTime)
		{
			return dateTime.ToString("g");
		}
	}
}
