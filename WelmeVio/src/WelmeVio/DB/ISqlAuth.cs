namespace WelmeVio.DB
{
	/// <summary>
	/// The credentials a SQL server is reached with.
	/// </summary>
	public interface ISqlAuth
	{
	}
}
