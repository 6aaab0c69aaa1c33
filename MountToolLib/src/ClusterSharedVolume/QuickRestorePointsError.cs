/*
 * Distinguishes the failure cases: general, VHD API unavailable, differencing VHD creation, and
 * reparenting.
 */
namespace MountToolLib.ClusterSharedVolume
{
	public enum QuickRestorePointsError
	{
		General,
		VhdApiNotAvailable,
		CreateDifferencingVHD,
		ReparentVHD
	}
}
