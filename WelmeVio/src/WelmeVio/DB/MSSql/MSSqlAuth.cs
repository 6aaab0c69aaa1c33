using WelmeVio.UserId;

namespace WelmeVio.DB.MSSql
{
	/// <summary>
	/// Integrated (the current user) or SQL Server authentication.
	/// </summary>
	public class MSSqlAuth : ISqlAuth
	{
		public readonly LogonUPD Logon;

		public MSSqlAuth(LogonUPD logon)
		{
			Logon = logon;
		}
	}
}
