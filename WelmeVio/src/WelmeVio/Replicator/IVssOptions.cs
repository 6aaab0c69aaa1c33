using WelmeVio.Functional;
using WelmeVio.VSSInterop;

namespace WelmeVio.Replicator
{
	/// <summary>
	/// What a CopyManager needs of the options: the writers selected to take part in a snapshot.
	/// </summary>
	public interface IVssOptions
	{
		Maybe<IVssSelections> VssSelections { get; }
	}
}
