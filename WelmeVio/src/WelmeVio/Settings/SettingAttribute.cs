using System;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Marks an instance field of a SettingsBase that is saved and loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SettingAttribute : Attribute
	{
	}
}
