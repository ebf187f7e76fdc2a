using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System;

namespace DravoNor.Heartbeat {
	/// <summary>
	/// Singleton class to handle log statistics
	/// </summary>
	sealed class Log {
        #region Internal C# object - Please leave as is

        private static readonly int MaximumNumberOfLines = 100;
        private static readonly string logFileName = "Heartbeat.log";
		/// <summary>
		/// These static fields are declared before Instance, so they are already set when the
		/// constructor runs.
		/// </summary>
		private static Queue<string> _log = new Queue<string>(MaximumNumberOfLines);
		public static readonly Log Instance = new Log();

		private static TextWriterTraceListener traceListener;

		#endregion

		/// <summary>
		/// Private constructor - can't create outside this class - and sets up the debugger's traceListener
		/// </summary>
		private Log() {
			try {
				// The log file is emptied once per run. If it cannot be deleted, the listener
				// appends to the existing file.
				File.Delete(logFileName);
			} catch { }
			traceListener = new TextWriterTraceListener(logFileName);
			Trace.Listeners.Add(traceListener);
		}

		/// <summary>
		/// Adds a new line to the log
		/// </summary>
		/// <param name="text">The string to add</param>
		public void AddLine(string text) {
			string line = string.Format("{0} --> {1}",DateTime.Now.ToString(), text);
			// The queue holds at most 100 lines. The oldest line is dropped before a new one is
			// added.
			if (_log.Count == MaximumNumberOfLines) {
				_log.Dequeue();
			}
			_log.Enqueue(line);
			LineAdded();
			Trace.WriteLine("Heartbeat " + line);
			// The listener is flushed on each line so the file stays current even if the process
			// ends suddenly.
			traceListener.Flush();
		}

		/// <summary>
		/// Returns an array of the log strings
		/// </summary>
		/// <returns> an array of the log strings</returns>
		public string[] GetLines() {
			return _log.ToArray();
		}

		#region Event Handlers

		public event LineAddedHandler LineAdded;

		#endregion

	}
}
