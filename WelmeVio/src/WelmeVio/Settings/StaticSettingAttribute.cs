using System;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Marks a static field that StaticSettings saves and loads.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class StaticSettingAttribute : Attribute
	{
	}
}
