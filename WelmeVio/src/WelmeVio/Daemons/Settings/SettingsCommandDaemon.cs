using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WelmeVio.Daemons.Settings
{
	/// <summary>
	/// Keeps settings under the data root: one file Settings\&lt;key&gt;.settings of named values per key.
	/// </summary>
	public class SettingsCommandDaemon : CommandDaemon
	{
		public static SettingsCommandDaemon CreateInstance()
		{
			return new SettingsCommandDaemon();
		}

		public Hashtable LoadSettings(string key)
		{
			return Read(key);
		}

		public void SaveSettings(string key, Hashtable values)
		{
			Write(key, values);
		}

		/// <summary>
		/// The stored values of the key, or null when none were saved.
		/// </summary>
		internal static Hashtable Read(string key)
		{
			string file = FileOf(key);
			if (!File.Exists(file))
				return null;
			using (Stream stream = File.OpenRead(file))
				return (Hashtable)new BinaryFormatter().Deserialize(stream);
		}

		internal static void Write(string key, Hashtable values)
		{
			using (Stream stream = File.Create(FileOf(key)))
				new BinaryFormatter().Serialize(stream, values);
		}

		private static string FileOf(string key)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				key = key.Replace(c, '_');
			return Path.Combine(ProductData.Folder("Settings"), key + ".settings");
		}
	}
}
