/*
 * Lets a holder set the cancel flags without reading them.
 */
namespace WelmeVio.Activities
{
	public interface ISetCancelProperty
	{
		bool Cancelled { set; }
		bool CancelAcknowledged { set; }
	}
}
