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
			get { return RootFor(Environment.GetEnvironmentVariable("BACKUPASSIST_DATA")); }
		}

		/// <summary>
		/// The root that a value of BACKUPASSIST_DATA (null when unset) gives.
		/// </summary>
		public static string RootFor(string variable)
		{
			if (string.IsNullOrEmpty(variable))
				variable = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BackupAssist");
			return Path.GetFullPath(variable);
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
