namespace WelmeVio
{
	/// <summary>
	/// Format strings for DateTime.ToString.
	/// </summary>
	public static class DateTimeFormats
	{
		public static class Formats
		{
			/// <summary>
			/// The culture's long date and long time.
			/// </summary>
			public const string LongDateTime = "F";
		}
	}
}
