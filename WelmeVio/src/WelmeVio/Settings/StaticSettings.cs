using System;
using System.Collections;
using System.Reflection;
using WelmeVio.Globalization;

namespace WelmeVio.Settings
{
	/// <summary>
	/// Loads and saves the [StaticSetting] static fields of a type, keyed by its full name, and
	/// loads the translation of its localized strings.
	/// </summary>
	public static class StaticSettings
	{
		private const BindingFlags StaticFields = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Load(Type type)
		{
			LocalizedSettings.Load(type);
			Hashtable values = SettingsBase.Load(type.FullName);
			if (values == null)
				return;
			foreach (FieldInfo field in type.GetFields(StaticFields))
				if (field.IsDefined(typeof(StaticSettingAttribute), false) && values.ContainsKey(field.Name))
					field.SetValue(null, values[field.Name]);
		}

		public static void Save(Type type)
		{
			Hashtable values = new Hashtable();
			foreach (FieldInfo field in type.GetFields(StaticFields))
				if (field.IsDefined(typeof(StaticSettingAttribute), false))
					values[field.Name] = field.GetValue(null);
			SettingsBase.Save(type.FullName, values);
		}
	}
}
