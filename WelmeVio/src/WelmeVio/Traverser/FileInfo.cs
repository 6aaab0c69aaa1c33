using WelmeVio.Functional;

namespace WelmeVio.Traverser
{
	/// <summary>
	/// A file and its size.
	/// </summary>
	public class FileInfo
	{
		private readonly ulong size;

		public FileInfo(ulong size)
		{
			this.size = size;
		}

		public ulong Size { get { return size; } }

		/// <summary>
		/// The file at the path, if there is one.
		/// </summary>
		public static Maybe<FileInfo> MaybeFromPath(Path path)
		{
			System.IO.FileInfo file = new System.IO.FileInfo(path.FullPath);
			return file.Exists ? new FileInfo((ulong)file.Length) : Maybe<FileInfo>.Nothing;
		}
	}
}
