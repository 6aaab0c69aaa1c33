namespace WelmeVio
{
	/// <summary>
	/// A host that an engine can ask to stop.
	/// </summary>
	public interface IStoppableService
	{
		void Stop();
	}
}
