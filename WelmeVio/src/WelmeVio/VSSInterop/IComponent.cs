using System;

namespace WelmeVio.VSSInterop
{
	/// <summary>
	/// A component of a VSS writer.
	/// </summary>
	public interface IComponent
	{
		Guid WriterId { get; }
		string ComponentName { get; }
	}
}
