using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelmeVio.GetOpt
{
	/// <summary>
	/// Reads options in the manner of getopt_long. In the short options a letter followed by ':'
	/// takes an argument (-bFILE or -b FILE); a long option ending in '=' takes one (--name=value or
	/// --name value). Short flags may be bundled (-nv). What is not an option, and all after "--",
	/// is the remainder.
	/// </summary>
	public class GetOpt : IEnumerable<Opt>
	{
		private string[] args;
		private string shortOptions;
		private string[] longOptions;
		private List<string> remainder = new List<string>();

		public GetOpt(string[] args, string shortOptions, string[] longOptions)
		{
			this.args = args;
			this.shortOptions = shortOptions;
			this.longOptions = longOptions;
		}

		/// <summary>
		/// The arguments that are not options, complete once the options were read.
		/// </summary>
		public List<string> GetRemainder()
		{
			return remainder;
		}

		public IEnumerator<Opt> GetEnumerator()
		{
			remainder.Clear();
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (arg == "--")
				{
					remainder.AddRange(args.Skip(i + 1));
					yield break;
				}
				if (arg.StartsWith("--"))
				{
					int equals = arg.IndexOf('=');
					string flag = equals < 0 ? arg : arg.Substring(0, equals);
					string value = equals < 0 ? null : arg.Substring(equals + 1);
					if (Array.IndexOf(longOptions, flag + "=") >= 0)
					{
						if (value == null && ++i < args.Length)
							value = args[i];
						if (value == null)
							throw new MissingArgumentException(flag);
					}
					else if (Array.IndexOf(longOptions, flag) < 0 || value != null)
						throw new InvalidOptionException(flag);
					yield return new Opt(flag, value);
				}
				else if (arg.StartsWith("-") && arg.Length > 1)
				{
					for (int j = 1; j < arg.Length; j++)
					{
						string flag = "-" + arg[j];
						int at = shortOptions.IndexOf(arg[j]);
						if (arg[j] == ':' || at < 0)
							throw new InvalidOptionException(flag);
						if (at + 1 < shortOptions.Length && shortOptions[at + 1] == ':')
						{
							string value = j + 1 < arg.Length ? arg.Substring(j + 1) : (++i < args.Length ? args[i] : null);
							if (value == null)
								throw new MissingArgumentException(flag);
							yield return new Opt(flag, value);
							break;
						}
						yield return new Opt(flag, null);
					}
				}
				else
					remainder.Add(arg);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
