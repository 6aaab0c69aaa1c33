/*
 * Reads and writes string values under one fixed HKLM key through Microsoft.Win32.Registry.
 */
using Microsoft.Win32;

namespace WelmeVio.BackupAssist.Setup
{
	/// <summary>
	/// The product's key in the registry, HKEY_LOCAL_MACHINE\SOFTWARE\BackupAssist.
	/// </summary>
	public class BackupAssistRegistry
	{
		private const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\BackupAssist";

		public string GetValue(string name)
		{
			object value = Registry.GetValue(Key, name, null);
			// A missing key or value gives null, and any other value kind comes back as its
			// ToString text.
			return value == null ? null : value.ToString();
		}

		public void SetValue(string name, string value)
		{
			Registry.SetValue(Key, name, value);
		}
	}
}
