using System;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Marks a static field that is not a setting.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class NonSettingAttribute : Attribute
	{
	}
}
