using System;
using System.IO;

namespace WelmeVio.HelperApplications
{
	/// <summary>
	/// Prints HTML pages, given as paths or file URLs, through Internet Explorer's printing.
	/// </summary>
	public static class IEPrinter
	{
		/// <summary>
		/// Prints every file on every printer, in order; the first failure is thrown.
		/// </summary>
		public static void PrintUrls(string[] printers, string[] files)
		{
			foreach (string printer in printers)
			{
				foreach (string file in files)
				{
					string path = file.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(file).LocalPath : file;
					PrintSpooler.Print(printer, Path.GetFileName(path), File.ReadAllText(path));
				}
			}
		}
	}
}
