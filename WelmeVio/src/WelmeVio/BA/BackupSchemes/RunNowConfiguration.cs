using System;

namespace WelmeVio.BA.BackupSchemes
{
	/// <summary>
	/// How a job is run now: when.
	/// </summary>
	[Serializable]
	public class RunNowConfiguration
	{
		public DateTime RunNowTime;
	}
}
