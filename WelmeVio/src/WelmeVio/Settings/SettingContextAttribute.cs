using System;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Tells translators where the settings of a class are used.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class SettingContextAttribute : Attribute
	{
		public readonly string Description;
		public readonly string Details;

		public SettingContextAttribute(string description)
			: this(description, "")
		{
		}

		public SettingContextAttribute(string description, string details)
		{
			Description = description;
			Details = details;
		}
	}
}
