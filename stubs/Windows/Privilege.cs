// Stand-in for enabling a Windows privilege of the process (AdjustTokenPrivileges), such as
// SeBackupPrivilege: Linux has no such privileges; file access is decided by the file's rights.
namespace WelmeVio.Replicator.Privileges
{
	public class Privilege
	{
		public readonly string Name;

		public Privilege(string name)
		{
			Name = name;
		}

		public void Enable()
		{
		}
	}
}
