/*
 * Holds, as a loaded setting, whether the add-in accepts registrations only from white-listed
 * addresses; one shared instance is created and loaded on first use.
 */
using System;
using WelmeVio.Settings;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// The lock-down of the console's add-in: whether only white-listed addresses may register.
	/// </summary>
	[Serializable]
	public class EBSRemotingAuthorizer : SettingsBase
	{
		private static EBSRemotingAuthorizer instance;

		[Setting]
		private bool restrictToWhiteListedAddresses;

		public static EBSRemotingAuthorizer Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EBSRemotingAuthorizer();
					instance.LoadSettings();
				}
				return instance;
			}
		}

		public bool RestrictToWhiteListedAddresses
		{
			get { return restrictToWhiteListedAddresses; }
			set { restrictToWhiteListedAddresses = value; }
		}

		public void ReloadSettings()
		{
			// Reset first, so that a reload starts from false and not from the value last held.
			restrictToWhiteListedAddresses = false;
			LoadSettings();
		}
	}
}
