// Stand-in for the removal of the Windows driver that mounts backup images (a kernel driver that
// Linux does not have): there is no such driver to remove.
namespace MountToolLib.Providers.Mountable.VHDMountable
{
	public static class NesicWrapper
	{
		public static void UninstallDriver()
		{
		}
	}
}
