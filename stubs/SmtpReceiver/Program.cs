// Stand-in for a mail server, for tries and tests: an SMTP receiver on 127.0.0.1 that stores each
// message it is given as a file <n>.eml in a folder.
//   SmtpReceiver.exe <port> <folder>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

class Program
{
	static void Main(string[] args)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Directory.CreateDirectory(args[1]);
		for (int count = 1; ; )
		{
			using (TcpClient client = listener.AcceptTcpClient())
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
				writer.WriteLine("220 localhost SMTP receiver");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
					if (command == "DATA")
					{
						writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
						StringBuilder message = new StringBuilder();
						while ((line = reader.ReadLine()) != null && line != ".")
							message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
						File.WriteAllText(Path.Combine(args[1], count++ + ".eml"), message.ToString());
						writer.WriteLine("250 OK");
					}
					else if (command == "QUIT")
					{
						writer.WriteLine("221 Bye");
						break;
					}
					else
						writer.WriteLine("250 OK");
				}
			}
		}
	}
}
