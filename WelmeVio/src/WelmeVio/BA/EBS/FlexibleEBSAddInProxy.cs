/*
 * Sends the add-in's setting changes as named commands through the given invoker: one carrying the
 * instances, one carrying the lock-down flag.
 */
using System.Collections.Generic;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// The add-in's settings as the service keeps them, changed through its backup daemon.
	/// </summary>
	public class FlexibleEBSAddInProxy
	{
		/// <summary>
		/// The route flag is not read; every call goes through the given invoker.
		/// </summary>
		public FlexibleEBSAddInProxy(ICommandInvoker invoker, bool throughBADaemon)
		{
			Server = new EBSAddInServerProxy(invoker);
		}

		public EBSAddInServerProxy Server { get; private set; }

		public class EBSAddInServerProxy
		{
			private readonly ICommandInvoker invoker;

			internal EBSAddInServerProxy(ICommandInvoker invoker)
			{
				this.invoker = invoker;
			}

			public void UpdateIsEnabledOnRegisteredInstances(IEnumerable<EBSServerInstance> instances)
			{
				// The sequence is enumerated once, here, into a List that the command carries. An
				// empty sequence still sends the command.
				invoker.Invoke(new Command(typeof(BADaemon).Name, "UpdateIsEnabledOnRegisteredInstances", new List<EBSServerInstance>(instances)));
			}

			public void SetLockDownTo(bool restrictToWhiteListedAddresses)
			{
				invoker.Invoke(new Command(typeof(BADaemon).Name, "SetLockDownTo", restrictToWhiteListedAddresses));
			}
		}
	}
}
