/*
 * Checks the order in which ExceptionCatchingProgram.Main runs its overridable steps, and what
 * happens when one of them fails. RecordingProgram logs each step's name into Calls, lets a test
 * supply the main form or make PostInitialize throw, and exposes the protected HandleException.
 * The expected order is PreInitialize, PostInitialize, CreateMainForm, PostFinalize. A set-up
 * failure still runs PostFinalize and then reaches the caller. A handled exception is written to
 * Logs/AlternateLog.txt under the folder that DataRoot sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WelmeVio;
using Xunit;

namespace Tests.WelmeVio
{
	public class ExceptionCatchingProgramTests
	{
		private class RecordingProgram : ExceptionCatchingProgram
		{
			public readonly List<string> Calls = new List<string>();
			/// <summary>
			/// By default no form is returned, so the first run of Main is expected to return
			/// without waiting on any window.
			/// </summary>
			public Func<Form> Form = () => null;
			public bool FailInPostInitialize;

			protected override Form CreateMainForm() { Calls.Add("CreateMainForm"); return Form(); }
			protected override void PreInitialize() { Calls.Add("PreInitialize"); }
			protected override void PostInitialize()
			{
				Calls.Add("PostInitialize");
				if (FailInPostInitialize)
					throw new InvalidOperationException("no service");
			}
			protected override void PostFinalize() { Calls.Add("PostFinalize"); }

			/// <summary>
			/// Passes a fixed catch method and label, so the log line can be matched exactly:
			/// label, then the method in parentheses, then the exception type and message.
			/// </summary>
			public void Handle(object exception)
			{
				HandleException(ExceptionCatchMethod.ThreadException, "Thread exception", exception);
			}
		}

		[Fact]
		public void StepsRunInOrderAndAFormThatClosesItselfInLoadEndsTheRun()
		{
			RecordingProgram program = new RecordingProgram();
			program.Main();
			Assert.Equal(new[] { "PreInitialize", "PostInitialize", "CreateMainForm", "PostFinalize" }, program.Calls);

			RecordingProgram closing = new RecordingProgram();
			closing.Form = () =>
			{
				Form form = new Form();
				// Closing during Load ends the message loop at once, so Main returns and Join does
				// not hang.
				form.Load += (s, e) => form.Close();
				return form;
			};
			// On a thread of its own, as the message loop it ends is the thread's.
			System.Threading.Thread loop = new System.Threading.Thread(closing.Main);
			loop.Start();
			loop.Join();
			Assert.Equal("PostFinalize", closing.Calls[closing.Calls.Count - 1]);
		}

		[Fact]
		public void ASetUpFailureReachesTheCallerAfterPostFinalizeAndHandledExceptionsAreLogged()
		{
			RecordingProgram failing = new RecordingProgram { FailInPostInitialize = true };
			Assert.Throws<InvalidOperationException>(() => failing.Main());
			// CreateMainForm is absent because the throw in PostInitialize stops the run before a
			// form is made, yet PostFinalize still runs.
			Assert.Equal(new[] { "PreInitialize", "PostInitialize", "PostFinalize" }, failing.Calls);

			using (DataRoot root = new DataRoot())
			{
				failing.Handle(new ApplicationException("lost the tape"));
				string log = File.ReadAllText(Path.Combine(root.Path, "Logs", "AlternateLog.txt"));
				Assert.Contains("Thread exception (ThreadException): System.ApplicationException: lost the tape", log);
			}
		}
	}
}
