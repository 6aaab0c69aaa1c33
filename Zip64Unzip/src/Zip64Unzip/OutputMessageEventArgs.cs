/*
 * Event data and delegate carrying one read-only text message from the controller to its display
 * handler.
 */
using System;

namespace Zip64Unzip
{
	[Serializable]
	public class OutputMessageEventArgs : EventArgs
	{
		public readonly string Message;

		public OutputMessageEventArgs(string message) 
		{
			this.Message = message;
		}
	}

	public delegate void OutputMessageEventHandler(object sender, OutputMessageEventArgs args);
}
