/*
 * Stores a subclass's [Setting] instance fields in two ways. LoadSettings and SaveSettings pass
 * them to the store as a Hashtable keyed by field name, under SettingsKey. GetObjectData and the
 * serialization constructor carry them through ISerializable. SettingFields supplies the fields
 * for both paths. Load and Save pick the daemon proxy or the command daemon by the static
 * UseServer flag, and StaticSettings reaches the store through them as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using WelmeVio.Daemons.Settings;

namespace WelmeVio.Settings
{
	/// <summary>
	/// An object whose [Setting] fields are saved in the settings store, and serialized with it.
	/// The store is reached through the settings daemon when UseServer is set, else directly.
	/// </summary>
	[Serializable]
	public abstract class SettingsBase : ISerializable
	{
		/// <summary>
		/// Static, so it is shared by every instance and by StaticSettings; each Load or Save call
		/// reads it anew.
		/// </summary>
		public static bool UseServer;

		protected SettingsBase()
		{
		}

		/// <summary>
		/// info.GetValue throws when a name is absent, so every [Setting] field must be present in
		/// the stream.
		/// </summary>
		protected SettingsBase(SerializationInfo info, StreamingContext context)
		{
			foreach (FieldInfo field in SettingFields(GetType()))
				field.SetValue(this, info.GetValue(field.Name, field.FieldType));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			foreach (FieldInfo field in SettingFields(GetType()))
				info.AddValue(field.Name, field.GetValue(this), field.FieldType);
		}

		/// <summary>
		/// The key the object's settings are stored under.
		/// </summary>
		protected virtual string SettingsKey { get { return GetType().FullName; } }

		public void LoadSettings()
		{
			Hashtable values = Load(SettingsKey);
			// A null table means nothing was saved, and the fields keep their initializers; a
			// field whose name is missing from the table also keeps its value.
			if (values == null)
				return;
			foreach (FieldInfo field in SettingFields(GetType()))
				if (values.ContainsKey(field.Name))
					field.SetValue(this, values[field.Name]);
		}

		public void SaveSettings()
		{
			Hashtable values = new Hashtable();
			foreach (FieldInfo field in SettingFields(GetType()))
				values[field.Name] = field.GetValue(this);
			Save(SettingsKey, values);
		}

		internal static Hashtable Load(string key)
		{
			return UseServer ? SettingsDaemonProxy.LoadSettings(key) : SettingsCommandDaemon.Read(key);
		}

		internal static void Save(string key, Hashtable values)
		{
			if (UseServer)
				SettingsDaemonProxy.SaveSettings(key, values);
			else
				SettingsCommandDaemon.Write(key, values);
		}

		/// <summary>
		/// GetFields never returns private fields declared by a base class, so each level is asked
		/// for its own (DeclaredOnly) fields while walking up BaseType.
		/// </summary>
		private static IEnumerable<FieldInfo> SettingFields(Type type)
		{
			for (; type != null; type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (field.IsDefined(typeof(SettingAttribute), false))
						yield return field;
		}
	}
}
