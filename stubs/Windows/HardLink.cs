// Stand-in for the Windows CreateHardLink call: a real hard link through Mono.Posix.
using Mono.Unix;

namespace WelmeVio.Replicator
{
	internal static class HardLink
	{
		public static void Create(string existingFile, string newLink)
		{
			new UnixFileInfo(existingFile).CreateLink(newLink);
		}
	}
}
