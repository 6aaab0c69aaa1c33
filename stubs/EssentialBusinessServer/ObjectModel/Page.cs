// Stand-in for the object model of the server suite's administration console (its add-in SDK),
// with the members its add-ins call. The console itself is not here: a page's content renders
// itself (PageContent.CreateView), and the small host program in ../Console shows it.
using System;

namespace Microsoft.EssentialBusinessServer.Console.ObjectModel
{
	/// <summary>
	/// A tab of the console.
	/// </summary>
	public abstract class Page : IDisposable
	{
		private PageContent content;

		protected Page(Guid id, string name, string description)
		{
			Id = id;
			Name = name;
			Description = description;
		}

		public Guid Id { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }

		/// <summary>
		/// The tab's content, made on first use.
		/// </summary>
		public PageContent Content { get { return content ?? (content = CreateContent()); } }

		public HelpTopicInfo HelpTopic { get { return CreateHelpTopicInfo(); } }

		protected abstract PageContent CreateContent();

		protected virtual HelpTopicInfo CreateHelpTopicInfo()
		{
			return null;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && content != null)
				content.Dispose();
		}
	}

	public class HelpTopicInfo
	{
		public HelpTopicInfo(string helpFile, string topic)
		{
			HelpFile = helpFile;
			Topic = topic;
		}

		public string HelpFile { get; private set; }
		public string Topic { get; private set; }
	}
}
