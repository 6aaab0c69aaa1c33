using System;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// Readable text of an enum value or member.
	/// </summary>
	public class DescriptionAttribute : Attribute
	{
		public readonly string Description;

		public DescriptionAttribute(string description)
		{
			Description = description;
		}
	}
}
