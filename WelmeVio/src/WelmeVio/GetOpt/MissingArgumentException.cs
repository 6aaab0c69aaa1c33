using System;

namespace WelmeVio.GetOpt
{
	/// <summary>
	/// An option that takes an argument ends the command line.
	/// </summary>
	public class MissingArgumentException : Exception
	{
		public readonly string Flag;

		public MissingArgumentException(string flag)
			: base("Option " + flag + " requires an argument.")
		{
			Flag = flag;
		}
	}
}
