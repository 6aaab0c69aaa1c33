// Stand-in for the Windows move-at-reboot (MoveFileEx with MOVEFILE_DELAY_UNTIL_REBOOT): there is
// no reboot to wait for, so each move is queued as a line "source<tab>destination" in
// Windows\PendingMoves.txt under the data root, as Windows keeps its pending renames.
using System.IO;

namespace WelmeVio.Replicator
{
	internal static class MoveAtReboot
	{
		public static void Queue(string source, string destination)
		{
			File.AppendAllText(Path.Combine(ProductData.Folder("Windows"), "PendingMoves.txt"),
				Path.GetFullPath(source) + "\t" + Path.GetFullPath(destination) + System.Environment.NewLine);
		}
	}
}
