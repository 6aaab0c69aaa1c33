using System.Diagnostics;
using System.Net;
using System.Reflection;
using WelmeVio.UserId;

namespace BAExecutorWinApp
{
	/// <summary>
	/// Starts the executor again for the same execution, with the net-only identity, counting the
	/// relaunch so that the new process does not relaunch once more.
	/// </summary>
	public class BAExecutorHelper
	{
		private string executionKey;
		private int numNetOnlyIDs;
		private NetworkCredential credential;

		public BAExecutorHelper(string executionKey, int numNetOnlyIDs, NetworkCredential credential)
		{
			this.executionKey = executionKey;
			this.numNetOnlyIDs = numNetOnlyIDs;
			this.credential = credential;
		}

		/// <summary>
		/// Returns the new process's id.
		/// </summary>
		public int Start()
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().Location, executionKey + " " + (numNetOnlyIDs + 1));
			return NetOnlyLogon.Start(startInfo, credential).Id;
		}
	}
}
