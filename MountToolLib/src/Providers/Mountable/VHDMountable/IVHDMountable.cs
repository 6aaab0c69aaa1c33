namespace MountToolLib.Providers.Mountable.VHDMountable
{
	/// <summary>
	/// A VHD file that is attached as a disk (Mount) and whose volumes are then mounted one by one.
	/// </summary>
	public interface IVHDMountable : IMountable
	{
		string SourcePath { get; set; }
		bool IsNesic { get; }
		bool IsApiAvailable { get; }
		uint VHDPartitions { get; }
		int MountableVolumeNumberStartsFrom { get; }
		bool MountViaDifferencingVhd { get; set; }
		IMountablePartition[] GetMountableVolumes();
		void CreateDifferencing(string child, string parent);
		void Reconnect(string child, string parent);
		string GetParent(string child);
	}
}
