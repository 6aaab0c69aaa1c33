using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;

namespace WelmeVio.IO
{
	/// <summary>
	/// Reads whole lines from several sources as one stream: a background thread pumps each source,
	/// so none of them blocks its writer, and a line is never mixed with another. Reads never wait:
	/// -1 means nothing is there now, or, after SignalCompletion, that all was read.
	/// </summary>
	public class SerializingLineBasedStreamReader : TextReader
	{
		private readonly Encoding encoding;
		private readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		private readonly List<Thread> pumps = new List<Thread>();
		private readonly List<string> lastLines = new List<string>();
		private string current = "";
		private int position;

		public SerializingLineBasedStreamReader(Encoding encoding, TextReader[] sources)
		{
			this.encoding = encoding;
			foreach (TextReader source in sources)
			{
				Thread pump = new Thread(Pump);
				pump.IsBackground = true;
				pump.Start(source);
				pumps.Add(pump);
			}
		}

		public Encoding Encoding { get { return encoding; } }

		/// <summary>
		/// Queues each line with its newline; a last line without one waits for SignalCompletion.
		/// </summary>
		private void Pump(object source)
		{
			StringBuilder line = new StringBuilder();
			int c;
			while ((c = ((TextReader)source).Read()) != -1)
			{
				line.Append((char)c);
				if (c == '\n')
				{
					lines.Enqueue(line.ToString());
					line.Clear();
				}
			}
			if (line.Length > 0)
				lock (lastLines)
					lastLines.Add(line.ToString());
		}

		/// <summary>
		/// Waits until every source has been read to its end, then queues the last lines that had
		/// no newline; only the very last stays without one, so none runs into another.
		/// </summary>
		public void SignalCompletion()
		{
			foreach (Thread pump in pumps)
				pump.Join();
			for (int i = 0; i < lastLines.Count; i++)
				lines.Enqueue(i < lastLines.Count - 1 ? lastLines[i] + "\n" : lastLines[i]);
			lastLines.Clear();
		}

		public override int Peek()
		{
			if (position == current.Length)
			{
				string next;
				if (!lines.TryDequeue(out next))
					return -1;
				current = next;
				position = 0;
			}
			return current[position];
		}

		public override int Read()
		{
			int c = Peek();
			if (c != -1)
				position++;
			return c;
		}
	}
}
