namespace MountToolLib
{
	/// <summary>
	/// Something that can be mounted at a path (its exposed path) and unmounted again.
	/// </summary>
	public interface IMountable
	{
		string ExposedPath { get; set; }
		bool IsMounted { get; }
		void Mount();
		void Unmount();
	}
}
