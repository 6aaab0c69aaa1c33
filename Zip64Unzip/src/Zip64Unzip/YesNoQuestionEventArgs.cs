/*
 * Event data for a yes/no prompt: Answer starts as the default, handlers overwrite it, and the
 * raiser reads it back afterwards.
 */
using System;

namespace Zip64Unzip
{
	[Serializable]
	public class YesNoQuestionEventArgs : EventArgs
	{
		private bool answer;
		public readonly string Question;
		public bool Answer { get { return answer; } set { answer = value; } }

		public YesNoQuestionEventArgs(string question, bool defaultAnswer)
		{
			this.Question = question;
			this.answer = defaultAnswer;
		}
	}

	public delegate void YesNoQuestionEventHandler(object sender, YesNoQuestionEventArgs args);
}
