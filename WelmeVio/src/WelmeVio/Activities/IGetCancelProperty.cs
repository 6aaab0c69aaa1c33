namespace WelmeVio.Activities
{
	/// <summary>
	/// Whether the user cancelled the work, and whether the work has seen it.
	/// </summary>
	public interface IGetCancelProperty
	{
		bool Cancelled { get; }
		bool CancelAcknowledged { get; }
	}
}
