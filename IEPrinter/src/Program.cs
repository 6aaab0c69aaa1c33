/*
 * Prints one or more files to one or more printers, with the list coming either from the command
 * line (a printer, then files) or from an ini file named after "-ini". Main validates the argument
 * count, picks the source, and hands both arrays to IEPrinter.PrintUrls. Each stage that fails
 * sets its own exit code: -1 for bad usage, -2 for parsing and -3 for printing. In ini mode, the
 * ini file is deleted once printing has been attempted.
 */
using System;
using System.Windows.Forms;
using System.IO;
using WelmeVio.HelperApplications;
using System.Collections;

namespace IEPrinter
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string [] args)
		{
            IELog("IEPrinter", Application.ExecutablePath + " " + string.Join("$$", args));
            IELog("IEPrinter09", "TEST");
			if (args.Length<2)  //At least a printer and a file is needed
			{
				IELog("IEPrinter01", "Invalid command line");
				Console.WriteLine("USAGE: IEPrinter [-ini <inifile> | <printer> <file1> [<file2> ... <fileN>]]");
				Environment.ExitCode = -1;
				return;
				}
			IELog("IEPrinter08", "args.Length >=2");


			string [] printers, files;
			string iniFile = null;
			try
			{
				// The check ignores case, and any arguments after the ini file name are ignored.
				if (args[0].ToLower().Equals("-ini"))
				{
					IELog("IEPrinter08", "Getting from ini");
					iniFile = args[1];
					GetPrintersAndFilesFromIni(iniFile, out printers, out files);
				}
				else
				{
					IELog("IEPrinter09", "Getting from args");
					string printer;
					GetPrinterAndFilesFromArgs(args, out printer, out files);
					printers = new string[] { printer };
				}

				
			}
			catch (Exception)
			{
				IELog("IEPrinter02", "Couldn't obtain printer(s) or file(s)");
				Environment.ExitCode = -2;
				return;
			}
			// If parsing failed, the method returns before this try, so the ini file is not
			// deleted in that case.
			try
			{
				// If the ini file gave an empty printer or file array, indexing element 0 throws
				// here and ends in the catch below with exit code -3.
				IELog("IEPrinter11", "# printers: " + printers.Length + 
					" printer name: " + printers[0] + 
					" # files: " + files.Length + 
					" file name: " + files[0]);
				WelmeVio.HelperApplications.IEPrinter.PrintUrls(printers, files);
			}
			catch (Exception)
			{
				IELog("IEPrinter03","Couldn't print");
				Environment.ExitCode = -3;
				return;
			}
			finally
			{
				// Runs whether printing succeeded or threw, but only in ini mode, where iniFile is
				// set.
				if (iniFile!=null && File.Exists(iniFile))
				{
					try {File.Delete(iniFile);} catch {}
				}
				
			}

		}
        static void IELog(string category, string message)
        {
        }
     
		/// <summary>
		/// A first line that is not "[printers]" is taken as the single printer name, and files
		/// follow directly. Otherwise printer lines are read up to "[htmlfile]", then file lines up
		/// to a blank line or end of file.
		/// </summary>
		private static void GetPrintersAndFilesFromIni(string  iniFile, out string [] printers, out string [] files)
		{
			printers = new string[0];
			files = new string[0];
			try
			{
				using (StreamReader sr = new StreamReader(iniFile))
				{
					string line = sr.ReadLine();
					if (line == null || line.Trim().Length==0)
					{
						IELog("IEPrinter07","no printers");
						return;
					}
					bool firstLine = !line.ToLower().Equals("[printers]");
					if (firstLine)	//One printer (first line is the printer name)
					{
						printers = new string [] {line};
					}
					else
					{
						ArrayList printerList = new ArrayList();
						while (true)
						{
							line = sr.ReadLine();
							if (line == null || line.Trim().Length==0)
							{
								IELog("IEPrinter06","unexpected end of file or bad format");
								// Hitting a blank line or end of file before "[htmlfile]" leaves
								// both arrays empty.
								return;
							}
							if (line.ToLower().Equals("[htmlfile]"))
							{
								printers = (string[])printerList.ToArray(typeof(string));
								break;
							}
							printerList.Add(line);
						}
					}
					ArrayList fileList = new ArrayList();
					while (true)
					{
						string file = sr.ReadLine();
						if (file == null || file.Trim().Length==0)
						{
							files = (string[])fileList.ToArray(typeof(string));
							IELog("IEPrinter05","file == null || file.Trim().Length == 0");
							return;
						}
						fileList.Add(file);
					}
				}
			}
			catch (Exception x)
			{
				IELog("IEPrinter04",x.Message);
				printers = new string [0];
				files = new string[0];
			}
		}
		private static void GetPrinterAndFilesFromArgs(string [] args, out string printer, out string [] files)
		{
			printer = args[0];
			// Main has already ensured at least two arguments, so files has at least one entry.
			// For example, {"P","a.htm","b.htm"} gives printer "P" and files {"a.htm","b.htm"}.
			files = new string[args.Length-1];
            for (int i = 1; i < args.Length; i++)
			{
				files[i-1] = args[i];
			}
            

		}
  
		
	
	}
}
