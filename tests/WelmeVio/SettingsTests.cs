/*
 * Checks how settings are saved and loaded. Fields marked [Setting] on a SettingsBase subclass are
 * stored, private ones included, and unmarked fields keep their initializers. [StaticSetting]
 * fields are stored per type. The first test starts the service in-process and routes settings
 * through the IPC proxy, and expects a Settings/<full type name>.settings file under the data
 * root. The second test copies settings with BinaryFormatter through the serialization
 * constructor. The third expects a killed daemon to refuse commands.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons;
using WelmeVio.Daemons.Settings;
using WelmeVio.Runtime.Remoting;
using WelmeVio.Settings;
using Xunit;

namespace Tests.WelmeVio
{
	[Serializable]
	public class JobSettings : SettingsBase
	{
		/// <summary>
		/// Private, yet marked, so it is stored and read back through Name.
		/// </summary>
		[Setting] private string name = "default";
		[Setting] public int count;
		/// <summary>
		/// Unmarked, so a loaded instance is expected to keep "kept" rather than the saved
		/// "changed".
		/// </summary>
		public string notSaved = "kept";

		public JobSettings() { }
		/// <summary>
		/// Hands off to the base, which restores the marked fields. Without it the BinaryFormatter
		/// round trip in the second test fails.
		/// </summary>
		protected JobSettings(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public string Name { get { return name; } set { name = value; } }
	}

	public static class Remembered
	{
		[StaticSetting] public static ArrayList Servers = new ArrayList();
	}

	public class SettingsTests
	{
		[Fact]
		public void SettingsAreSavedAndReadBackThroughTheServiceSettingsDaemon()
		{
			using (DataRoot root = new DataRoot())
			{
				global::WelmeVio.BackupAssist.Services.BackupAssistService service = global::WelmeVio.BackupAssist.Services.BackupAssistService.CreateInstance(null);
				try
				{
					// Client channels are set up before the proxy is installed. UseServer then
					// sends SaveSettings and LoadSettings through the proxy to the running
					// service.
					WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
					SettingsDaemonProxy.SetInstance(new SettingsDaemonCommandInvoker(new IpcConnectionSpecification()), false);
					SettingsBase.UseServer = true;

					JobSettings saved = new JobSettings { Name = "nightly", count = 3, notSaved = "changed" };
					saved.SaveSettings();
					JobSettings loaded = new JobSettings();
					loaded.LoadSettings();
					Assert.Equal("nightly", loaded.Name);
					Assert.Equal(3, loaded.count);
					Assert.Equal("kept", loaded.notSaved);
					Assert.True(File.Exists(Path.Combine(root.Path, "Settings", typeof(JobSettings).FullName + ".settings")));

					Remembered.Servers.Add("sql1");
					StaticSettings.Save(typeof(Remembered));
					// A new empty list makes sure Load puts the saved values in place, rather than
					// the test seeing the list it just filled.
					Remembered.Servers = new ArrayList();
					StaticSettings.Load(typeof(Remembered));
					Assert.Equal(new object[] { "sql1" }, Remembered.Servers.ToArray());
				}
				finally
				{
					// UseServer is static, so it is reset for other tests. Kill is called twice to
					// check that a second kill is tolerated, and the channels are removed
					// afterwards.
					SettingsBase.UseServer = false;
					service.Kill();
					service.Kill();
					RemotingConfigurationEx.CleanupChannels();
				}
				// Once the service has stopped, the proxy reaches nothing.
				Assert.ThrowsAny<Exception>(() => SettingsDaemonProxy.LoadSettings("x"));
			}
		}

		[Fact]
		public void SettingFieldsTravelThroughTheSerializationConstructorAndLocalStoreKeepsUnsavedDefaults()
		{
			using (new DataRoot())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				MemoryStream stream = new MemoryStream();
				formatter.Serialize(stream, new JobSettings { Name = "copy", count = 7 });
				stream.Position = 0;
				JobSettings copy = (JobSettings)formatter.Deserialize(stream);
				Assert.Equal("copy", copy.Name);
				Assert.Equal(7, copy.count);

				JobSettings fresh = new JobSettings();
				fresh.LoadSettings();
				Assert.Equal("default", fresh.Name);
			}
		}

		[Fact]
		public void AKilledDaemonRefusesCommands()
		{
			SettingsCommandDaemon daemon = SettingsCommandDaemon.CreateInstance();
			SpecificDaemonCommandInvoker invoker = new SpecificDaemonCommandInvoker(daemon);
			// A random key has no saved settings, so a live daemon is expected to return null.
			Assert.Null(invoker.Invoke(new Command("SettingsCommandDaemon", "LoadSettings", "none-" + Guid.NewGuid())));
			daemon.Kill();
			daemon.Kill();
			Assert.Throws<InvalidOperationException>(() => invoker.Invoke(new Command("SettingsCommandDaemon", "LoadSettings", "x")));
		}
	}
}
