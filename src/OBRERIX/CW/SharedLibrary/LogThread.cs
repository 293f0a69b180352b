using System;
using System.Collections.Generic;
using System.Threading;

namespace OBRERIX.CW.SharedLibrary
{
	/// <summary>
	/// One log line.
	/// </summary>
	public class LogMessage
	{
		public string Message;
	}

	/// <summary>
	/// A log type's buffer: its messages wait here until the dump interval (seconds) has passed.
	/// </summary>
	public class LogData
	{
		internal readonly int DumpInterval;
		internal List<LogMessage> Messages = new List<LogMessage>();
		internal DateTime NextDump;

		public LogData(int dumpInterval)
		{
			DumpInterval = dumpInterval;
		}
	}

	/// <summary>
	/// Keeps log messages per type and, on its own thread, hands each type's batch to
	/// DumpMessageEvent once every dump interval. Close stops the thread and dumps what is left.
	/// DumpMessageEvent runs on the log thread (and on the caller's thread in Close).
	/// </summary>
	public class LogThread
	{
		public event Action<int, List<LogMessage>> DumpMessageEvent;

		Dictionary<int, LogData> _logTypes = new Dictionary<int, LogData>();
		readonly object _lock = new object();
		Thread _thread;
		volatile bool _running;

		public void Initial()
		{
			if (_thread != null)
				return;
			_running = true;
			_thread = new Thread(Run) { IsBackground = true, Name = "LogThread" };
			_thread.Start();
		}

		public void Close()
		{
			_running = false;
			if (_thread != null)
			{
				_thread.Join();
				_thread = null;
			}
			Dump(true);
		}

		public void CreateLogType(int logType, LogData logData)
		{
			lock (_lock)
			{
				logData.NextDump = DateTime.Now.AddSeconds(logData.DumpInterval);
				_logTypes[logType] = logData;
			}
		}

		/// <summary>
		/// Messages of a type that was never created are dropped.
		/// </summary>
		public void AddLog(int logType, LogMessage message)
		{
			lock (_lock)
			{
				LogData logData;
				if (_logTypes.TryGetValue(logType, out logData))
					logData.Messages.Add(message);
			}
		}

		void Run()
		{
			while (_running)
			{
				Thread.Sleep(100);
				Dump(false);
			}
		}

		void Dump(bool all)
		{
			var batches = new List<KeyValuePair<int, List<LogMessage>>>();
			lock (_lock)
			{
				var now = DateTime.Now;
				foreach (var pair in _logTypes)
				{
					var logData = pair.Value;
					if (!all && now < logData.NextDump)
						continue;
					logData.NextDump = now.AddSeconds(logData.DumpInterval);
					if (logData.Messages.Count == 0)
						continue;
					batches.Add(new KeyValuePair<int, List<LogMessage>>(pair.Key, logData.Messages));
					logData.Messages = new List<LogMessage>();
				}
			}

			var handler = DumpMessageEvent;
			if (handler == null)
				return;
			foreach (var batch in batches)
			{
				handler(batch.Key, batch.Value);
			}
		}
	}
}
