using System;

namespace WelmeVio
{
	/// <summary>
	/// The clock the product reads.
	/// </summary>
	public static class DateTimeEx
	{
		public static DateTime Now { get { return DateTime.Now; } }

		public static DateTime UtcNow { get { return DateTime.UtcNow; } }
	}
}
