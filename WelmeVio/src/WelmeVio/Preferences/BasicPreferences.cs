using System;

namespace WelmeVio.Preferences
{
	/// <summary>
	/// Where the product is installed: the folder of its programs.
	/// </summary>
	public class BasicPreferences
	{
		public static BasicPreferences GetInstance()
		{
			return new BasicPreferences();
		}

		public string InstallationPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
	}
}
