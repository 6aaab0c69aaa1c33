/*
 * Checks how LocalizedSettings fills the static string fields of Texts and how it applies them to
 * a form's controls. With no saved translation, the English initializers stay. A one-argument
 * target sets the form's own Text, a two-argument target sets the named child control, and an
 * ignored target leaves the control untouched. A translation saved under "Translation.<UI
 * culture>.<type full name>" replaces texts. The exception is lsCopied: its verification attribute
 * makes it keep English when the translation drops the {0} item.
 */
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using WelmeVio.Daemons.Settings;
using WelmeVio.Globalization;
using Xunit;

namespace Tests.WelmeVio
{
	public class Texts
	{
		[LocalizedSetting] public static string lsGreeting = "Hello";
		[LocalizedSetting, LocalizedSettingVerification(1)] public static string lsCopied = "Copied {0} files";
		/// <summary>
		/// With only a property name, the target is the form itself, so form.Text becomes "Copy
		/// files".
		/// </summary>
		[TargetedLocalizedSetting("Text")] public static string lsTitle = "Copy files";
		/// <summary>
		/// The first argument names the private field okButton, so its "OK" is replaced.
		/// </summary>
		[TargetedLocalizedSetting("okButton", "Text")] public static string lsOk = "Start copying.";
		[IgnoreTargetedLocalizedSetting("statusLabel", "Text")] public static string lsStatus = "Idle";
	}

	public class TextsForm : Form
	{
		private Button okButton = new Button { Text = "OK" };
		private Label statusLabel = new Label { Text = "set by the form" };
		public string OkText { get { return okButton.Text; } }
		public string StatusText { get { return statusLabel.Text; } }
	}

	public class LocalizedSettingsTests
	{
		[Fact]
		public void EnglishDefaultsStayWithoutATranslationAndTargetsGetThem()
		{
			using (new DataRoot())
			{
				LocalizedSettings.Load(typeof(Texts));
				Assert.Equal("Hello", Texts.lsGreeting);

				TextsForm form = new TextsForm();
				LocalizedSettings.LocalizeControl(form, typeof(Texts));
				Assert.Equal("Copy files", form.Text);
				Assert.Equal("Start copying.", form.OkText);
				Assert.Equal("set by the form", form.StatusText);
			}
		}

		[Fact]
		public void ATranslationReplacesTextsUnlessItLosesFormatItems()
		{
			using (new DataRoot())
			{
				// The key must join the current UI culture name and the full type name exactly as
				// shown, or Load finds no translation.
				SettingsCommandDaemon.CreateInstance().SaveSettings("Translation." + CultureInfo.CurrentUICulture.Name + "." + typeof(Texts).FullName,
					new Hashtable { { "lsGreeting", "Hallo" }, { "lsCopied", "Kopiert" } });
				// These are static fields shared by every test in the process, so the German
				// greeting is undone in finally. lsCopied needs no restoring, since it is expected
				// to stay English.
				string greeting = Texts.lsGreeting;
				try
				{
					LocalizedSettings.Load(typeof(Texts));
					Assert.Equal("Hallo", Texts.lsGreeting);
					Assert.Equal("Copied {0} files", Texts.lsCopied);
				}
				finally
				{
					Texts.lsGreeting = greeting;
				}
			}
		}
	}
}
