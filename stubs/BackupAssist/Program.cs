// Stand-in for BackupAssist.exe, the product's main console, which this project does not hold: a
// window that shows it was started, and with which arguments.
using System;
using System.Windows.Forms;

class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Form window = new Form();
		window.Text = "BackupAssist";
		window.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "BackupAssist was started with the arguments: " + string.Join(" ", args) });
		Application.Run(window);
	}
}
