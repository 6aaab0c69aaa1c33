/*
 * Chooses the ResultImages picture: Normal a success tick, Warning a warning triangle.
 */
namespace SQLRestore.Images
{
	public enum ResultType
	{
		Normal,
		Warning
	}
}
