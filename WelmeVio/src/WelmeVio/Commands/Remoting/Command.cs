using System;
using System.Reflection;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// A call of a daemon's public method, named by the daemon's type name, that can travel to
	/// another process.
	/// </summary>
	[Serializable]
	public class Command
	{
		public readonly string Daemon;
		public readonly string Method;
		public readonly object[] Arguments;

		public Command(string daemon, string method, params object[] arguments)
		{
			Daemon = daemon;
			Method = method;
			Arguments = arguments;
		}

		/// <summary>
		/// Calls the method on the daemon and returns its result; the method's own exception is
		/// thrown as it is.
		/// </summary>
		public object Execute(object daemon)
		{
			MethodInfo method = daemon.GetType().GetMethod(Method);
			if (method == null)
				throw new MissingMethodException(daemon.GetType().Name, Method);
			try
			{
				return method.Invoke(daemon, Arguments);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}
	}
}
