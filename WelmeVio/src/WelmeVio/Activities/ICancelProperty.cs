namespace WelmeVio.Activities
{
	/// <summary>
	/// An activity's detail through which the user can cancel the work.
	/// </summary>
	public interface ICancelProperty
	{
		bool CancelEnabled { get; set; }
		bool Cancelled { get; set; }
		bool CancelAcknowledged { get; set; }
	}
}
