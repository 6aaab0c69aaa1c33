using System;

namespace WelmeVio.GetOpt
{
	/// <summary>
	/// The command line holds an option that is not known, or gives an argument to one that takes none.
	/// </summary>
	public class InvalidOptionException : Exception
	{
		public readonly string Flag;

		public InvalidOptionException(string flag)
			: base("Invalid option: " + flag)
		{
			Flag = flag;
		}
	}
}
