using System;
using System.IO;

namespace WelmeVio
{
	/// <summary>
	/// The machine-wide data folder of the product (settings, logs, jobs). It defaults to
	/// CommonApplicationData\BackupAssist; the environment variable BACKUPASSIST_DATA points it elsewhere.
	/// </summary>
	public static class ProductData
	{
		public static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("BACKUPASSIST_DATA");
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BackupAssist");
				return Path.GetFullPath(root);
			}
		}

		/// <summary>
		/// A sub-folder of the root, created when missing.
		/// </summary>
		public static string Folder(string name)
		{
			return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
		}
	}
}
