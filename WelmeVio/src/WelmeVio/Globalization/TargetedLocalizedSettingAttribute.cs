using System;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// A localized string that LocalizeControl writes to a property: the last name of the path is
	/// the property, the names before it lead from the control through its fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class TargetedLocalizedSettingAttribute : Attribute
	{
		public readonly string[] Target;

		public TargetedLocalizedSettingAttribute(params string[] target)
		{
			Target = target;
		}
	}
}
