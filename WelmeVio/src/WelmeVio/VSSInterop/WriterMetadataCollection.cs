using System.Collections.Generic;
using System.Text;

namespace WelmeVio.VSSInterop
{
	/// <summary>
	/// The metadata of the writers on this system.
	/// </summary>
	public class WriterMetadataCollection : List<WriterMetadata>
	{
		/// <summary>
		/// The components of every writer.
		/// </summary>
		public IEnumerable<WriterMetadata.Component> Components
		{
			get
			{
				foreach (WriterMetadata writer in this)
					foreach (WriterMetadata.Component component in writer.Components)
						yield return component;
			}
		}

		/// <summary>
		/// A listing of every writer, its components and their files.
		/// </summary>
		public StringBuilder PrettyPrint()
		{
			StringBuilder text = new StringBuilder();
			foreach (WriterMetadata writer in this)
			{
				text.AppendFormat("Writer: {0} {{{1}}}", writer.WriterName, writer.WriterId).AppendLine();
				foreach (WriterMetadata.Component component in writer.Components)
				{
					text.AppendFormat("    Component: {0}", component.ComponentName).AppendLine();
					foreach (WriterMetadata.FileDesc file in component.Files)
						text.AppendFormat("        Files: {0} {1}", file.Path, file.FileSpec).AppendLine();
				}
			}
			return text;
		}
	}
}
