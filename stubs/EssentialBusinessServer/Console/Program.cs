// Stand-in for the server suite's administration console (a host program that is not here): it
// loads the add-in assemblies it is given, makes a tab of each page they hold and shows the page's
// content (see ../ObjectModel).
//   EBSConsole.exe <add-in assembly>...
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;

namespace EBSConsole
{
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Mono's ListView draws the groups (a machine's jobs) only with visual styles on.
			Application.EnableVisualStyles();
			Application.Run(CreateForm(args.Select(file => Assembly.LoadFrom(Path.GetFullPath(file))).ToArray()));
		}

		public static Form CreateForm(params Assembly[] addIns)
		{
			Form form = new Form { Text = "Administration console", ClientSize = new System.Drawing.Size(900, 560) };
			TabControl tabs = new TabControl { Dock = DockStyle.Fill };
			foreach (Type type in addIns.SelectMany(a => a.GetExportedTypes()).Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract))
			{
				Page page = (Page)Activator.CreateInstance(type);
				TabPage tab = new TabPage(page.Name) { ToolTipText = page.Description };
				tab.Controls.Add(page.Content.CreateView());
				tabs.TabPages.Add(tab);
				form.FormClosed += delegate { page.Dispose(); };
			}
			form.Controls.Add(tabs);
			return form;
		}
	}
}
