namespace WelmeVio.GetOpt
{
	/// <summary>
	/// One option met on the command line: its flag (-x or --name) and its argument, if it takes one.
	/// </summary>
	public class Opt
	{
		public readonly string Flag;
		public readonly string Arg;

		public Opt(string flag, string arg)
		{
			Flag = flag;
			Arg = arg;
		}
	}
}
