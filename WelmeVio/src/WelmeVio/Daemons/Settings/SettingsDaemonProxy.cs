using System.Collections;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.Daemons.Settings
{
	/// <summary>
	/// Loads and saves settings through the settings daemon behind the invoker set here.
	/// SettingsBase and StaticSettings use it when SettingsBase.UseServer is set.
	/// </summary>
	public static class SettingsDaemonProxy
	{
		private static ICommandInvoker invoker;

		/// <summary>
		/// Every daemon of the service answers at the one endpoint, so a route through the BA
		/// daemon needs no other handling.
		/// </summary>
		public static void SetInstance(ICommandInvoker commandInvoker, bool throughBADaemon)
		{
			invoker = commandInvoker;
		}

		public static Hashtable LoadSettings(string key)
		{
			return (Hashtable)invoker.Invoke(new Command(typeof(SettingsCommandDaemon).Name, "LoadSettings", key));
		}

		public static void SaveSettings(string key, Hashtable values)
		{
			invoker.Invoke(new Command(typeof(SettingsCommandDaemon).Name, "SaveSettings", key, values));
		}
	}
}
