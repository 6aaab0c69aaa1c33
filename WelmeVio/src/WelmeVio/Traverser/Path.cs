namespace WelmeVio.Traverser
{
	/// <summary>
	/// A path of the file system, Windows or POSIX, as it was given.
	/// </summary>
	public class Path
	{
		public static readonly Path Empty = new Path("");

		private readonly string fullPath;

		public Path(string path)
		{
			fullPath = path;
		}

		public string FullPath { get { return fullPath; } }

		public bool IsEmpty { get { return fullPath.Length == 0; } }

		public override string ToString()
		{
			return fullPath;
		}
	}
}
