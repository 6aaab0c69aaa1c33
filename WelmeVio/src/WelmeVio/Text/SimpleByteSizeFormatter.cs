using WelmeVio.Replicator;

namespace WelmeVio.Text
{
	public static class SimpleByteSizeFormatter
	{
		/// <summary>
		/// The size in the largest unit of 1024 that keeps it at least 1, e.g. "1.5 MB".
		/// </summary>
		public static string FormatSize(ulong bytes)
		{
			return DiskUsage.FormatSize(bytes);
		}
	}
}
