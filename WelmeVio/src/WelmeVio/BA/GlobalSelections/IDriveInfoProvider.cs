using System.Collections.Generic;

namespace WelmeVio.BA.GlobalSelections
{
	/// <summary>
	/// Tells which drives there are.
	/// </summary>
	public interface IDriveInfoProvider
	{
		List<IDriveInfo> GetLocalDriveInfos();
		List<IDriveInfo> GetAllDriveInfos();
		List<IDriveInfo> GetNetworkDriveInfos();
	}
}
