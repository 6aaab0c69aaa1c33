/*
 * Replaces a type's static string fields with translated text, and can copy some of them onto a
 * control's properties. Load sets a field only when the translation table has a string under its
 * name, the field carries one of the three localization attributes, and any placeholder count the
 * field declares matches. LocalizeControl runs Load first, so the values it copies are already
 * translated. It then follows each targeted field's path from the control by reflection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WelmeVio.Settings;

namespace WelmeVio.Globalization
{
	/// <summary>
	/// Translates the localized static strings of a type. The translation for the current UI
	/// culture is a settings entry "Translation.&lt;culture&gt;.&lt;type&gt;" of field name to text; with
	/// none, the English defaults stay.
	/// </summary>
	public static class LocalizedSettings
	{
		/// <summary>
		/// Both visibilities are searched, so private fields and members are found too.
		/// </summary>
		private const BindingFlags AnyStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Load(Type type)
		{
			// The key joins the culture name and the full type name, e.g.
			// Translation.de-DE.Some.Namespace.Form1; with no stored table, every field keeps its
			// current value.
			Hashtable translation = SettingsBase.Load("Translation." + CultureInfo.CurrentUICulture.Name + "." + type.FullName);
			if (translation == null)
				return;
			foreach (FieldInfo field in type.GetFields(AnyStatic))
			{
				string text = translation[field.Name] as string;
				// Unmarked fields keep their values even when the table holds their names; entries
				// that are not strings are skipped.
				if (text == null || !(field.IsDefined(typeof(LocalizedSettingAttribute), false) || field.IsDefined(typeof(TargetedLocalizedSettingAttribute), false)
					|| field.IsDefined(typeof(IgnoreTargetedLocalizedSettingAttribute), false)))
					continue;
				LocalizedSettingVerificationAttribute verification = (LocalizedSettingVerificationAttribute)Attribute.GetCustomAttribute(field, typeof(LocalizedSettingVerificationAttribute));
				// A translation whose count of distinct placeholders differs from the declared
				// count is dropped, and the field keeps its current text.
				if (verification != null && CountPlaceholders(text) != verification.PlaceholderCount)
					continue;
				field.SetValue(null, text);
			}
		}

		/// <summary>
		/// Loads the type's strings, then writes each targeted one to its property of the control.
		/// </summary>
		public static void LocalizeControl(Control control, Type type)
		{
			Load(type);
			foreach (FieldInfo field in type.GetFields(AnyStatic))
			{
				TargetedLocalizedSettingAttribute targeted = (TargetedLocalizedSettingAttribute)Attribute.GetCustomAttribute(field, typeof(TargetedLocalizedSettingAttribute));
				if (targeted == null)
					continue;
				object target = control;
				// Every name but the last leads through a member; a null along the way stops the
				// walk and nothing is set. The path {"okButton","Text"} reads the control's
				// okButton member and then sets that member's Text property.
				for (int i = 0; i < targeted.Target.Length - 1 && target != null; i++)
					target = MemberValue(target, targeted.Target[i]);
				// A missing property is skipped without an error.
				PropertyInfo property = target == null ? null : target.GetType().GetProperty(targeted.Target[targeted.Target.Length - 1], AnyInstance);
				if (property != null)
					property.SetValue(target, field.GetValue(null), null);
			}
		}

		private static object MemberValue(object owner, string name)
		{
			// Fields are looked up class by class up the base chain with DeclaredOnly, which finds
			// private fields of base classes that one GetField call on the derived type would
			// miss.
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (field != null)
					return field.GetValue(owner);
			}
			// A property is tried only when no field has the name; when neither exists, the result
			// is null.
			PropertyInfo property = owner.GetType().GetProperty(name, AnyInstance);
			return property == null ? null : property.GetValue(owner, null);
		}

		private static int CountPlaceholders(string text)
		{
			ArrayList seen = new ArrayList();
			// Counts distinct indexes, whatever their format part: '{0} of {1:N0}, {0}' gives 2.
			foreach (Match match in Regex.Matches(text, @"\{(\d+)[^}]*\}"))
				if (!seen.Contains(match.Groups[1].Value))
					seen.Add(match.Groups[1].Value);
			return seen.Count;
		}
	}
}
