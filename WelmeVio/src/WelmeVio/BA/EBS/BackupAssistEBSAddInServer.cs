using System;
using System.Collections.Generic;
using WelmeVio.Settings;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// The machines registered with the console's add-in, shown or hidden in its job list.
	/// </summary>
	[Serializable]
	public class BackupAssistEBSAddInServer : SettingsBase
	{
		private static BackupAssistEBSAddInServer instance;

		[Setting]
		private List<EBSServerInstance> registeredInstances = new List<EBSServerInstance>();

		public static BackupAssistEBSAddInServer Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new BackupAssistEBSAddInServer();
					instance.LoadSettings();
				}
				return instance;
			}
		}

		public List<EBSServerInstance> RegisteredInstances { get { return registeredInstances; } }

		public void ReloadSettings()
		{
			registeredInstances = new List<EBSServerInstance>();
			LoadSettings();
		}

		/// <summary>
		/// Keeps which of the registered machines are shown, as the given ones (by computer name).
		/// </summary>
		public void UpdateIsEnabledOnRegisteredInstances(IEnumerable<EBSServerInstance> instances)
		{
			LoadSettings();
			foreach (EBSServerInstance given in instances)
				foreach (EBSServerInstance registered in registeredInstances)
					if (registered.ComputerName == given.ComputerName)
						registered.IsEnabled = given.IsEnabled;
			SaveSettings();
		}
	}
}
