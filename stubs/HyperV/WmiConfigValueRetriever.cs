// Stand-in for WMI, which Linux lacks: of the Hyper-V classes it knows only the hosting computer
// system (Msvm_ComputerSystem), which is this machine; any other query finds nothing.
using System;

namespace WelmeVio.HyperVDocumentor.Persistance
{
	internal class WmiConfigValueRetriever : IConfigValueRetriever
	{
		public string GetValue(string query, string property)
		{
			if (query.Contains("Msvm_ComputerSystem") && query.Contains("Hosting Computer System") && property == "Name")
				return Environment.MachineName;
			return null;
		}
	}
}
