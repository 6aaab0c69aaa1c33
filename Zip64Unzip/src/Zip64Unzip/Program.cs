/*
 * Console front end: Main wires the controller to a Zip64Unzipper, the constructor subscribes
 * console handlers for messages, yes/no questions and passwords, and Run turns the controller's
 * outcome into the process exit code.
 */
using System;
 

namespace Zip64Unzip
{
	class Program
	{
		private ProgramController controller;

		static void Main(string[] args)
		{
			ProgramController controller = new ProgramController(Environment.CommandLine, Environment.GetCommandLineArgs(), new Zip64Unzipper());

			Program prog = new Program(controller);
			prog.Run();
		}

		public Program(ProgramController controller) 
		{
			this.controller = controller;
			this.controller.OutputMessage += new OutputMessageEventHandler(controller_OutputMessage);
			this.controller.YesNoQuestion += new YesNoQuestionEventHandler(controller_YesNoQuestion);
			this.controller.DecryptionPasswordRequired += new DecryptionPasswordRequiredEventHandler(controller_DecryptionPasswordRequired);
		}

		private void controller_DecryptionPasswordRequired(object sender, DecryptionPasswordRequiredEventArgs args)
		{
			// Reset to null first so that Escape, which returns early, reports that no password
			// was given.
			args.Password = null;

			Console.Write("Password required: <Enter to finish, ESC to cancel> ");
	
			ConsoleKeyInfo keyInfo;
			string password = "";
			// Keys are read without echo and each character is masked with an asterisk; only Enter
			// or Escape ends input.
			while ((keyInfo = Console.ReadKey(true)).Key != ConsoleKey.Enter
				&& keyInfo.Key != ConsoleKey.Escape)
			{
				password += keyInfo.KeyChar;
				Console.Write("*");
			}

			Console.WriteLine();
			if (keyInfo.Key == ConsoleKey.Escape)
				return;

			args.Password = password;
		}

		private void controller_YesNoQuestion( object sender, YesNoQuestionEventArgs args )
		{
			// The default answer is shown in upper case, e.g. a default of true prints (Y/n).
			Console.Write("{0} ({1}/{2}) ", args.Question, args.Answer ? "Y" : "y", args.Answer ? "n" : "N");

			ConsoleKeyInfo keyInfo;
			while ((keyInfo = Console.ReadKey(true)).Key != ConsoleKey.Y
				&& keyInfo.Key != ConsoleKey.N
				&& keyInfo.Key != ConsoleKey.Enter)
				;

			// Enter keeps the preset default in args.Answer; every key other than Y, N and Enter
			// was ignored by the loop above.
			if( keyInfo.Key == ConsoleKey.Enter) 
			{
				Console.WriteLine(args.Answer ? "Y" : "N");
			}
			else if( keyInfo.Key == ConsoleKey.N )
			{
				Console.WriteLine("N");
				args.Answer = false;
			}
			else if( keyInfo.Key == ConsoleKey.Y )
			{
				Console.WriteLine("Y");
				args.Answer = true;
			}
		}

		private void controller_OutputMessage(object sender, OutputMessageEventArgs args)
		{
			Console.WriteLine(args.Message);
		}

		public void Run()
		{
			controller.Run();

			// Checked in this order: 0 for success, 1 for a user abort or a failed directory
			// creation, 2 for invalid arguments, -1 for a failed unzip.
			if (controller.Success)
				Environment.ExitCode = 0;
			else if (controller.UserAborted)
				Environment.ExitCode = 1;
			else if (!controller.AreArgsValid)
				Environment.ExitCode = 2;
			else
				Environment.ExitCode = -1;
		}
	}
}
