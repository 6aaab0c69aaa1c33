/*
 * Runs IEPrinter as a process against a scratch data root that holds printer folders and two HTML
 * pages, then checks the exit code and what lands in each printer's folder. Printers builds that
 * layout, Spool reads a printer folder back as sorted name=content strings, and Ini writes a job
 * file with DIR swapped for the data root. The tests expect jobs to be numbered per printer, an
 * ini to be deleted after its run whether or not it printed, and bad input to end with 255 or 253.
 */
using System.IO;
using Xunit;

namespace Tests.IEPrinter
{
	public class IEPrinterTests
	{
		// Runs IEPrinter with printers Office and Lab, and two pages in the data root.
		private static ServiceProcess Printers()
		{
			ServiceProcess run = new ServiceProcess();
			Directory.CreateDirectory(Path.Combine(run.DataRoot, "Printers", "Office"));
			Directory.CreateDirectory(Path.Combine(run.DataRoot, "Printers", "Lab"));
			File.WriteAllText(Path.Combine(run.DataRoot, "r1.html"), "<html>one</html>");
			File.WriteAllText(Path.Combine(run.DataRoot, "r2.html"), "<html>two</html>");
			return run;
		}

		/// <summary>
		/// Sorting by name gives print order, because each job name starts with its four-digit
		/// number, e.g. 0001_r1.html before 0002_r2.html; joining name and content lets one Equal
		/// check both.
		/// </summary>
		private static string[] Spool(ServiceProcess run, string printer)
		{
			string[] jobs = Directory.GetFiles(Path.Combine(run.DataRoot, "Printers", printer));
			System.Array.Sort(jobs);
			for (int i = 0; i < jobs.Length; i++)
				jobs[i] = Path.GetFileName(jobs[i]) + "=" + File.ReadAllText(jobs[i]);
			return jobs;
		}

		/// <summary>
		/// The DIR placeholder keeps the ini text fixed while its paths point into this run's data
		/// root, e.g. DIR/r1.html becomes &lt;root&gt;/r1.html.
		/// </summary>
		private static string Ini(ServiceProcess run, string text)
		{
			string ini = Path.Combine(run.DataRoot, "job.ini");
			File.WriteAllText(ini, text.Replace("DIR", run.DataRoot));
			return ini;
		}

		[Fact]
		public void PrintsEveryFileOfTheCommandLineOnThePrinterInOrder()
		{
			using (ServiceProcess run = Printers())
			{
				run.Run("IEPrinter.exe", "Office " + Path.Combine(run.DataRoot, "r1.html") + " file://" + Path.Combine(run.DataRoot, "r2.html"), run.DataRoot);
				Assert.Equal(0, run.ExitCode);
				Assert.Equal(new[] { "0001_r1.html=<html>one</html>", "0002_r2.html=<html>two</html>" }, Spool(run, "Office"));

				// A job taken out of the spool leaves no gap that the next job would fill.
				File.Delete(Path.Combine(run.DataRoot, "Printers", "Office", "0001_r1.html"));
				run.Run("IEPrinter.exe", "Office " + Path.Combine(run.DataRoot, "r1.html"), run.DataRoot);
				Assert.Equal(new[] { "0002_r2.html=<html>two</html>", "0003_r1.html=<html>one</html>" }, Spool(run, "Office"));
			}
		}

		[Fact]
		public void PrintsEveryFileOfAnIniInEitherFormatOnEveryPrinterAndDeletesTheIni()
		{
			using (ServiceProcess run = Printers())
			{
				// The headerless form: the printer on the first line, then the files.
				string ini = Ini(run, "Lab\nDIR/r1.html\n");
				run.Run("IEPrinter.exe", "-INI " + ini, run.DataRoot);
				Assert.Equal(0, run.ExitCode);
				Assert.False(File.Exists(ini));
				Assert.Equal(new[] { "0001_r1.html=<html>one</html>" }, Spool(run, "Lab"));

				// In the sectioned form each file goes to each printer, but the blank line ends
				// the file list, so the second r2.html is not printed; Lab continues from 0001 to
				// 0002 and 0003.
				ini = Ini(run, "[Printers]\nOffice\nLab\n[HTMLFILE]\nDIR/r2.html\nDIR/r1.html\n\nDIR/r2.html\n");
				// -ini in lower case is accepted like -INI.
				run.Run("IEPrinter.exe", "-ini " + ini, run.DataRoot);
				Assert.Equal(0, run.ExitCode);
				Assert.False(File.Exists(ini));
				Assert.Equal(new[] { "0001_r2.html=<html>two</html>", "0002_r1.html=<html>one</html>" }, Spool(run, "Office"));
				Assert.Equal(new[] { "0001_r1.html=<html>one</html>", "0002_r2.html=<html>two</html>", "0003_r1.html=<html>one</html>" }, Spool(run, "Lab"));
			}
		}

		[Fact]
		public void UsageAndPrintingFailuresEndWithTheirExitCodes()
		{
			using (ServiceProcess run = Printers())
			{
				// A printer with no file is a usage error: the output starts with the usage text
				// and the code is 255.
				Assert.StartsWith("USAGE: IEPrinter", run.Run("IEPrinter.exe", "Office", run.DataRoot));
				Assert.Equal(255, run.ExitCode);

				// An unknown printer and a file that does not exist both end with 253, and neither
				// leaves a job in Office.
				run.Run("IEPrinter.exe", "Nowhere " + Path.Combine(run.DataRoot, "r1.html"), run.DataRoot);
				Assert.Equal(253, run.ExitCode);
				run.Run("IEPrinter.exe", "Office " + Path.Combine(run.DataRoot, "missing.html"), run.DataRoot);
				Assert.Equal(253, run.ExitCode);
				Assert.Empty(Spool(run, "Office"));
			}
		}

		[Fact]
		public void AnIniWithoutPrintersOrFilesPrintsNothing()
		{
			using (ServiceProcess run = Printers())
			{
				// Each input prints nothing and must end with 253 while still removing the ini: an
				// empty file, lower-case section names, and a headerless file whose blank line
				// comes before any file.
				foreach (string text in new[] { "", "[printers]\nOffice\n\n[htmlfile]\nDIR/r1.html\n", "Office\n\nDIR/r1.html\n" })
				{
					string ini = Ini(run, text);
					run.Run("IEPrinter.exe", "-ini " + ini, run.DataRoot);
					Assert.Equal(253, run.ExitCode);
					Assert.False(File.Exists(ini));
				}
				Assert.Empty(Spool(run, "Office"));
			}
		}
	}
}
