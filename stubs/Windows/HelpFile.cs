// Stand-in for the product's help viewer (its compiled HTML help): it names the topic asked for.
using System.Windows.Forms;

namespace WelmeVio.Windows.Forms
{
	public static class HelpFile
	{
		public static string HelpFilePath { get { return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BackupAssist.chm"); } }

		public static void DisplayTopic(IWin32Window owner, string topic)
		{
			MessageBox.Show(owner, "Help topic: " + topic, "Help");
		}
	}
}
