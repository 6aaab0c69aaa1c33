namespace WelmeVio.BA.Activities
{
	/// <summary>
	/// A control that shows an activity's detail.
	/// </summary>
	public interface IActivityDetail
	{
		object ActivityDetail { set; }
	}
}
