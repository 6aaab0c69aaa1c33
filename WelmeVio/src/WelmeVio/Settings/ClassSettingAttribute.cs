using System;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Marks a SettingsBase class with where its settings are kept.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassSettingAttribute : Attribute
	{
		public readonly ClassSectionType SectionType;

		public ClassSettingAttribute(ClassSectionType sectionType)
		{
			SectionType = sectionType;
		}
	}
}
