using System;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// The number of format items ({0}, {1}, ...) a translation of the field must keep.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class LocalizedSettingVerificationAttribute : Attribute
	{
		public readonly int PlaceholderCount;

		public LocalizedSettingVerificationAttribute(int placeholderCount)
		{
			PlaceholderCount = placeholderCount;
		}
	}
}
