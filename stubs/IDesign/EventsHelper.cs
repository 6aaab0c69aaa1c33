// Stand-in for IDesign's EventsHelper (third-party, served by no registry): fires an event to each
// subscriber in turn, on the subscriber's own thread when it is an ISynchronizeInvoke that needs it.
using System;
using System.ComponentModel;

namespace IDesign.Helpers
{
	public static class EventsHelper
	{
		public static void UnsafeFire(Delegate del, params object[] args)
		{
			if (del == null)
				return;
			foreach (Delegate sink in del.GetInvocationList())
			{
				ISynchronizeInvoke synchronizer = sink.Target as ISynchronizeInvoke;
				if (synchronizer != null && synchronizer.InvokeRequired)
					synchronizer.Invoke(sink, args);
				else
					sink.DynamicInvoke(args);
			}
		}
	}
}
