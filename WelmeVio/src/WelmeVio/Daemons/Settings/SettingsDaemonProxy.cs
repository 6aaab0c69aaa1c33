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
		private static string daemon;

		/// <summary>
		/// With throughBADaemon the settings are served by the backup daemon, else by the settings daemon.
		/// </summary>
		public static void SetInstance(ICommandInvoker commandInvoker, bool throughBADaemon)
		{
			invoker = commandInvoker;
			daemon = throughBADaemon ? typeof(BA.Daemons.Core.BADaemon).Name : typeof(SettingsCommandDaemon).Name;
		}

		public static Hashtable LoadSettings(string key)
		{
			return (Hashtable)invoker.Invoke(new Command(daemon, "LoadSettings", key));
		}

		public static void SaveSettings(string key, Hashtable values)
		{
			invoker.Invoke(new Command(daemon, "SaveSettings", key, values));
		}
	}
}
