// Stand-in for Internet Explorer's page printing and the Windows print spooler: a printer is a
// folder Printers\<name> under the data root, and each job becomes a file there holding the page
// it was given, numbered after the highest number there. A printer without a folder does not
// exist, and printing to it fails.
using System.IO;
using System.Linq;

namespace WelmeVio.HelperApplications
{
	internal static class PrintSpooler
	{
		public static void Print(string printer, string documentName, string page)
		{
			string spool = Path.Combine(ProductData.Root, "Printers", printer);
			if (!Directory.Exists(spool))
				throw new IOException(string.Format("The printer '{0}' does not exist", printer));
			int job = Directory.GetFiles(spool).Select(file => int.TryParse(Path.GetFileName(file).Split('_')[0], out int number) ? number : 0).DefaultIfEmpty(0).Max() + 1;
			File.WriteAllText(Path.Combine(spool, job.ToString("D4") + "_" + documentName), page);
		}
	}
}
