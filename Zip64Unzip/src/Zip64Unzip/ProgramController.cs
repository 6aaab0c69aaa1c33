/*
 * Drives one unzip run from the command line: Run calls ProcessArgs to pick the archive and output
 * directory, prompting through events, then Execute passes both to the injected IUnzipper. The
 * outcome is left in flags the caller reads after Run, namely AreArgsValid, UserAborted and
 * Success. Exceptions thrown by message and question handlers are swallowed, so a failing front
 * end cannot stop the run.
 */
using System;
using System.IO;
using WelmeVio.Data.Zip;
using WelmeVio.IO;

namespace Zip64Unzip
{
	public class ProgramController
	{
		private string commandLine;
		private string[] commandLineArgs;

		private bool areArgsValid = true;
		public bool AreArgsValid { get { return areArgsValid; } }
		private bool userAborted = false;
		public bool UserAborted { get { return userAborted;} }
		private bool weCreatedOutputDir = false;
		public bool WeCreatedOutputDir { get { return weCreatedOutputDir; } }
		private bool success = false;
		public bool Success { get { return success; } }
		private string zipFileToUnzip;
		public string ZipFileToUnzip { get { return zipFileToUnzip; } }
		private string outputPath;
		public string OutputPath { get { return outputPath; } }
		private IUnzipper unzipper;

		public event OutputMessageEventHandler OutputMessage;
		protected virtual void OnOutputMessage(string message)
		{
			try 
			{
				if (OutputMessage != null)
				{
					OutputMessage(this, new OutputMessageEventArgs(message));
				}
			}
			catch {}
		}

		public event YesNoQuestionEventHandler YesNoQuestion;
		/// <summary>
		/// Without a handler the default is returned; a handler edits args.Answer, which is
		/// returned even if the handler throws.
		/// </summary>
		protected virtual bool OnYesNoQuestion(string question, bool defaultAnswer)
		{
			if (YesNoQuestion == null)
				return defaultAnswer;

			YesNoQuestionEventArgs args = new YesNoQuestionEventArgs(question, defaultAnswer);
			try 
			{
				YesNoQuestion(this, args);
			}
			catch {}

			return args.Answer;
		}

		/// <summary>
		/// Forwards subscriptions to the unzipper rather than storing them; with no unzipper they
		/// are silently dropped.
		/// </summary>
		public event DecryptionPasswordRequiredEventHandler DecryptionPasswordRequired
		{
			add
			{
				if (unzipper != null)
				{
					unzipper.DecryptionPasswordRequired += value;
				}
			}
			remove
			{
				if (unzipper != null)
				{
					unzipper.DecryptionPasswordRequired -= value;
				}
			}
		}


		public ProgramController(string commandLine, string[] args, IUnzipper unzipper)
		{
			this.commandLine = commandLine;
			commandLineArgs = args;
			this.unzipper = unzipper;
		}

		public void Run()
		{
			// ProcessArgs returning false means bad arguments and shows usage; returning true with
			// abort set means the user declined or the directory could not be made.
			if (!ProcessArgs(out userAborted))
			{
				areArgsValid = false;
				ShowUsage();
				return;
			}

			if (userAborted)
				return;

			Execute();
		}

		protected bool ProcessArgs(out bool abort)
		{
			abort = false;	    // Default...
			bool usingImplicitOutputDir = false;
			// Element 0 is the program path, so at least the zip path is required.
			if (commandLineArgs.Length < 2)
			{
				return false;
			}
			else
			{
				// Get the zip file to unzip.
				zipFileToUnzip = commandLineArgs[1].Trim().Trim('"');
				if (!File.Exists(zipFileToUnzip))
				{
					OnOutputMessage(string.Format("Zip file '{0}' doesn't exist to unzip", zipFileToUnzip));
					return false;
				}
				
				// Get the output dir.  Slightly complicated by possible quoting, etc.
				if (commandLineArgs.Length > 3)
				{
					// Skip past first two args, then handle whitespace and quotation rules
					string cmdArg0 = commandLineArgs[0];
					string remainder = commandLine;
					// Quotes stripped from the parsed values are added back when the raw line has
					// them, so the cut lengths match.
					if (remainder.StartsWith("\"") && !cmdArg0.StartsWith("\""))
						cmdArg0 = "\"" + cmdArg0 + "\"";
					remainder = remainder.Substring(cmdArg0.Length).Trim();
					string cmdArg1 = zipFileToUnzip;
					
					if (remainder.StartsWith("\""))
						cmdArg1 = "\"" + cmdArg1 + "\"";
					remainder = remainder.Substring(cmdArg1.Length).Trim();

					outputPath = remainder.Trim().Trim('"');
				}
				else
				{
					if (commandLineArgs.Length == 3)
					{
						outputPath = commandLineArgs[2].Trim().Trim('"');
					}
					else
					{
						string ext = Path.GetExtension(zipFileToUnzip);
						string zipfileDir = Directory.GetCurrentDirectory();
						// Only ".zip", in any case, is stripped; e.g. "c.tar" unzips into a folder
						// named "c.tar" in the current directory.
						if (!new System.Collections.Generic.List<string>(new string[] {".zip"}).Contains(ext.ToLowerInvariant()))
						{
							outputPath = Path.Combine(zipfileDir, Path.GetFileName(zipFileToUnzip));
						}
						else
						{
							outputPath = Path.Combine(zipfileDir, Path.GetFileNameWithoutExtension(zipFileToUnzip));
						}

						// Only the default directory needs confirmation; once it is accepted, the
						// later create and non-empty prompts are skipped.
						if (!OnYesNoQuestion(
							string.Format("No output directory was specified. Is it ok to unzip to '{0}'?", outputPath), true))
						{
							OnOutputMessage("Exiting...");
							abort = true;
							return true;
						}

						usingImplicitOutputDir = true;
		
					}
				}
			}

			if (File.Exists(outputPath))
			{
				OnOutputMessage("Cannot unzip to the output path because it is an existing file.");
				return false;
			}
			else
				OnOutputMessage(string.Format("Unzipping '{0}' to '{1}'", zipFileToUnzip, outputPath));

			// Prompt if the directory doesn't exist and create it
			if (!Directory.Exists(outputPath))
			{
				// A declined create and a failed CreateEntireDirectory both end with abort set,
				// not with an invalid-arguments result.
				if (!usingImplicitOutputDir 
					&& !OnYesNoQuestion("The output directory does not exist. Do you want to create it?", true))
				{
					OnOutputMessage("Exiting...");
					abort = true;
					return true;
				}
			
				try
				{
					DirectoryEx.CreateEntireDirectory(outputPath);
					weCreatedOutputDir = true;
				}
				catch(Exception ex)
				{
					OnOutputMessage(string.Format("Cannot create output directory: {0}", ex.Message));
					abort = true;
					return true;
				}
			}
			else
			{
				if(Directory.GetFiles(outputPath).Length > 0 || Directory.GetDirectories(outputPath).Length > 0)
				{
					// A non-empty explicit directory defaults to stopping unless the user answers
					// yes.
					if (!usingImplicitOutputDir && 
						!OnYesNoQuestion("The output is not empty, do you want to continue unzipping to this directory anyway?", false))
					{
						OnOutputMessage("Exiting...");
						abort = true;
						return true;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Names the program by its executable's file name without extension.
		/// </summary>
		protected void ShowUsage()
		{
			OnOutputMessage(string.Format("Usage: {0} <zip file to unzip> [<output directory>]", 
				Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0])));
		}

		protected void Execute()
		{
			// Thrown outside the try below, so it propagates out of Run instead of being reported
			// as a failed unzip.
			if (unzipper == null)
			{
				throw new ArgumentNullException("unzipper", "An IUnzipper must be provided!");
			}

			try 
			{
				unzipper.Unzip(zipFileToUnzip, outputPath);
				OnOutputMessage("Unzip successful!");
				success = true;
			}
			catch (Exception ex)
			{
				OnOutputMessage(string.Format("The unzip operation failed: {0}", ex.Message));
				success = false;
			}
		}
	}
}
