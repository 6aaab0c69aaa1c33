namespace MountToolLib.Providers.Mountable
{
	/// <summary>
	/// The options of a mount made through the image-mounting driver.
	/// </summary>
	public interface IMayUseNesic
	{
		bool ReadOnly { set; }
		bool Exclusive { set; }
		bool ShowDrive { set; }
		bool Removable { set; }
		bool ForceUnmount { set; }
	}
}
