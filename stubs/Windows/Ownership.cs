// Stand-in for taking ownership of a file (the Windows ACL owner): the file's owner becomes the
// user that runs the process, through Mono.Posix.
using Mono.Unix;

namespace WelmeVio.Replicator.Privileges
{
	public static class Ownership
	{
		public static void Take(string file)
		{
			UnixFileInfo info = new UnixFileInfo(file);
			if (info.OwnerUserId != UnixUserInfo.GetRealUserId())
				info.SetOwner(UnixUserInfo.GetRealUser());
		}
	}
}
