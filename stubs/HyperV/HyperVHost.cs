// Stand-in for the Hyper-V host: its configuration store (%ProgramData%\Microsoft\Windows\Hyper-V
// on Windows) is the folder that the setting HyperVStore names under the data root. It holds the
// authorization store InitialStore.xml and "Virtual Machines\*.xml", a configuration per machine.
using System.Configuration;
using System.IO;

namespace WelmeVio.HyperVDocumentor.Persistance
{
	internal static class HyperVHost
	{
		public static string StoreFolder
		{
			get { return Path.Combine(ProductData.Root, ConfigurationManager.AppSettings["HyperVStore"]); }
		}

		public static string VirtualMachinesFolder
		{
			get { return Path.Combine(StoreFolder, "Virtual Machines"); }
		}
	}
}
