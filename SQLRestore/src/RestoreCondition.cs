namespace SQLRestore
{
	/// <summary>
	/// What is known of the last action on a database beyond its result, e.g. the server's error.
	/// </summary>
	public class RestoreCondition
	{
		public string AdditionalInfo = string.Empty;
	}
}
