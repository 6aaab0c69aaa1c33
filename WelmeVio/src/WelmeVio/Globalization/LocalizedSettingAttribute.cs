using System;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// Marks a static string field that holds English text a translation may replace.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class LocalizedSettingAttribute : Attribute
	{
	}
}
