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
			return File.Exists(file) ? ReadFile(file) : null;
		}

		/// <summary>
		/// The values of a file in the store's form; throws when it holds none.
		/// </summary>
		public static Hashtable ReadFile(string file)
		{
			using (Stream stream = File.OpenRead(file))
				return (Hashtable)new BinaryFormatter().Deserialize(stream);
		}

		/// <summary>
		/// Replaces the file whole, so that a reader in another process never sees half of it.
		/// </summary>
		internal static void Write(string key, Hashtable values)
		{
			string file = FileOf(key), written = file + "." + System.Diagnostics.Process.GetCurrentProcess().Id + ".tmp";
			using (Stream stream = File.Create(written))
				new BinaryFormatter().Serialize(stream, values);
			if (File.Exists(file))
				File.Replace(written, file, null);
			else
				File.Move(written, file);
		}

		private static string FileOf(string key)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				key = key.Replace(c, '_');
			return Path.Combine(ProductData.Folder("Settings"), key + ".settings");
		}
	}
}
