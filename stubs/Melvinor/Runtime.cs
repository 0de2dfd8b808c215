// Stands in for the maker's library (Melvinor): thread helpers and the trace logger that the
// program calls. Own code, written from its callers.
using System;
using System.Diagnostics;
using System.Threading;

namespace Melvinor.Threading
{
	public static class ThreadUtils
	{
		/// <summary>
		/// The UI thread's context; Program installs it before the main form runs.
		/// </summary>
		public static SynchronizationContext SynchronizationContext { get; set; }

		/// <summary>
		/// Runs the action on a worker thread.
		/// </summary>
		public static void InvokeAsync(Action action)
		{
			ThreadPool.QueueUserWorkItem(delegate { action(); });
		}

		/// <summary>
		/// Posts the action to the installed context (the UI thread).
		/// </summary>
		public static void InvokeContextAsync(Action action)
		{
			SynchronizationContext.Post(delegate { action(); }, null);
		}
	}
}

namespace Melvinor.Diagnostics
{
	public class Logger
	{
		private readonly string _name;

		public Logger(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Writes one line, "[name] text", to the trace output.
		/// </summary>
		public void WriteInfo(string format, params object[] args)
		{
			Trace.WriteLine(string.Format("[{0}] {1}", _name, string.Format(format, args)));
		}
	}
}
