namespace MountToolLib
{
	/// <summary>
	/// Told whenever a mountable is mounted or unmounted.
	/// </summary>
	public interface IDataChangedActor
	{
		void DataChangedAction();
	}
}
