using System;
using System.IO;

namespace Tests.WelmeVio
{
	/// <summary>
	/// Points the product's data root at a temporary folder for one test.
	/// </summary>
	public sealed class DataRoot : IDisposable
	{
		public readonly string Path;

		public DataRoot()
			: this(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "badata-" + Guid.NewGuid().ToString("N")))
		{
		}

		public DataRoot(string path)
		{
			Path = path;
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", Path);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", null);
			if (Directory.Exists(Path))
				Directory.Delete(Path, true);
		}
	}
}
