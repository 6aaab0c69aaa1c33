namespace MountToolLib
{
	/// <summary>
	/// One volume of a mounted disk image.
	/// </summary>
	public interface IMountablePartition : IMountable
	{
	}
}
