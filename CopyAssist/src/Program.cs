using System;
using System.Windows.Forms;

namespace CopyAssist
{
	static class Program
	{
		/// <summary>
		/// Opens the banner form when started from the product (-ba), else the main window. The
		/// controller reads the whole command line, program name first.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			CopyAssistMainFormController controller = new CopyAssistMainFormController(Environment.GetCommandLineArgs());
			if (controller.PrineRexMode)
			{
				MainBAForm form = new MainBAForm();
				form.Initialize(controller);
				Application.Run(form);
			}
			else
			{
				MainForm form = new MainForm();
				form.Initialize(controller);
				Application.Run(form);
			}
		}
	}
}
