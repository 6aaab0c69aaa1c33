namespace WelmeVio.UserId
{
	/// <summary>
	/// The logon used to reach a location: the current user's, or a user, password and domain.
	/// </summary>
	public class LogonUPD
	{
		public readonly bool UseCurrentUser;
		public readonly string User;
		public readonly string Password;
		public readonly string Domain;

		public LogonUPD(bool useCurrentUser)
		{
			UseCurrentUser = useCurrentUser;
		}

		public LogonUPD(string user, string password, string domain)
		{
			User = user;
			Password = password;
			Domain = domain;
		}
	}
}
