/*
 * Names three kinds of restore; with no values given, they run 0, 1 and 2 in order.
 */
namespace WelmeVio.DB
{
	public enum RestoreType
	{
		DatabaseRecovery,
		MasterDatabaseRecovery,
		PointInTimeRestore
	}
}
