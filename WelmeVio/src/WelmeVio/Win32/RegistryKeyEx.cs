using Microsoft.Win32;

namespace WelmeVio.Win32
{
	/// <summary>
	/// Reads of the registry.
	/// </summary>
	public static class RegistryKeyEx
	{
		/// <summary>
		/// The value as text, or null when the key or the value is missing.
		/// </summary>
		public static string GetStringValue(RegistryHive hive, string subKey, string valueName)
		{
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
			using (RegistryKey key = baseKey.OpenSubKey(subKey))
			{
				object value = key == null ? null : key.GetValue(valueName);
				return value == null ? null : value.ToString();
			}
		}
	}
}
