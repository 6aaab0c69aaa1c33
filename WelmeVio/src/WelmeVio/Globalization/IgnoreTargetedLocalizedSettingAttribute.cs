using System;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// A localized string for the property at the path that the control sets itself, so
	/// LocalizeControl leaves it alone.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class IgnoreTargetedLocalizedSettingAttribute : Attribute
	{
		public readonly string[] Target;

		public IgnoreTargetedLocalizedSettingAttribute(params string[] target)
		{
			Target = target;
		}
	}
}
