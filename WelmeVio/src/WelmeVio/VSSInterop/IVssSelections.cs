using System;
using System.Collections.Generic;

namespace WelmeVio.VSSInterop
{
	/// <summary>
	/// Which writers, components and files take part in a shadow copy.
	/// </summary>
	public interface IVssSelections
	{
		bool AllSelected { get; }
		IEnumerable<IComponent> ExplicitlySelectedComponents { get; }
		IEnumerable<Guid> ExplicitlySelectedWriters { get; }
		bool IncludeFiles { get; }
		bool IncludeFilesForWriter(Guid writerId, WriterMetadataCollection wmc);
		bool SystemStateSelected { get; }
	}
}
