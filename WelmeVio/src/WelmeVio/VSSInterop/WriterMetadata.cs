using System;
using System.Collections.Generic;

namespace WelmeVio.VSSInterop
{
	/// <summary>
	/// What a VSS writer says of itself: its components and the files each one covers.
	/// </summary>
	public class WriterMetadata
	{
		public readonly Guid WriterId;
		public readonly string WriterName;
		public readonly List<Component> Components = new List<Component>();

		public WriterMetadata(Guid writerId, string writerName)
		{
			WriterId = writerId;
			WriterName = writerName;
		}

		public class Component : IComponent
		{
			private readonly Guid writerId;
			private readonly string componentName;
			public readonly List<FileDesc> Files = new List<FileDesc>();

			public Component(Guid writerId, string componentName)
			{
				this.writerId = writerId;
				this.componentName = componentName;
			}

			public Guid WriterId { get { return writerId; } }

			public string ComponentName { get { return componentName; } }
		}

		/// <summary>
		/// Files of a component: those in Path that match FileSpec.
		/// </summary>
		public class FileDesc
		{
			public readonly string Path;
			public readonly string FileSpec;

			public FileDesc(string path, string fileSpec)
			{
				Path = path;
				FileSpec = fileSpec;
			}
		}
	}
}
