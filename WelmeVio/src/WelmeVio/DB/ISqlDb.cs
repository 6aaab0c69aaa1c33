using System;
using WelmeVio.UserId;

namespace WelmeVio.DB
{
	/// <summary>
	/// A kind of SQL server: how to log in to one and whether it runs on this machine.
	/// </summary>
	public interface ISqlDb
	{
		bool IsLocalServer(string server);
		ISqlAuth GetAuth(LogonUPD logon);
		bool TestConnection(string server, ISqlAuth auth, out Exception exception);
	}
}
