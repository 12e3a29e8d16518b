/*
 * Queues timestamped log entries from any thread and writes them out on one background dispatch
 * thread; FileLogger writes them to a daily file. Writes go through EnqueueEntry, which drops them
 * unless Start has run and EnabledEnqueue is true, then pushes the formatted line onto the
 * synchronized Entries queue and pulses its SyncRoot. DispatchEntries drains the queue into the
 * abstract WriteOut and waits on SyncRoot when the queue is empty. Stop clears alive, pulses, and
 * polls until the thread has drained the rest and cleared dispatch. WriteDirectly skips the queue
 * and calls WriteOut on the caller's thread.
 */
namespace Rendatro.Logging
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Threading;
	using System.Security.Permissions;	
	using Rendatro.Threading;	

	#region  class LoggerBase

	public abstract class LoggerBase
	{
		#region ⱺ  Declarations ⱺ

		/// <summary>
		/// Shared by callers and the dispatch thread; enqueues, waits and pulses all lock its
		/// SyncRoot.
		/// </summary>
		public readonly Queue Entries = Queue.Synchronized(new Queue());
		Thread dispatch = null;
		bool alive = false;
		bool enabled = true;
		#endregion
		
		protected abstract void WriteOut(string entry);

		#region ⱺ  Properties ⱺ
		
		public virtual bool EnabledEnqueue 
		{ 
			get 
			{
				lock (this)
				{
					return enabled;
				}
			} 
			set 
			{ 
				lock (this)
				{
					enabled = value; 
				}
			} 
		}

		#endregion

		#region ⱺ  Write     ⱺ

	
		public void Write(string message)
		{
			Write(message, LogEventType.Information);
		}

		public void Write(string message, LogEventType severity)
		{
			EnqueueEntry(message, severity);
		}

		public void Write(string message, string additionalInfo)
		{
			Write(message, additionalInfo, LogEventType.Information);
		}

		public void Write(string message, string additionalInfo, LogEventType severity)
		{
			if (string.IsNullOrEmpty(additionalInfo))
				EnqueueEntry(message, severity);
			else
				EnqueueEntry(message + " " + additionalInfo, severity);
		}

		public void Write(string format, params object[] args)
		{
			Write(LogEventType.Information, format, args);
		}

		public void Write(LogEventType severity, string format, params object[] args)
		{
			// An empty format, or args that are null or empty, throws ArgumentNullException; for
			// text with nothing to fill, the Write(message, severity) overload applies.
			if (string.IsNullOrEmpty(format))
				throw (new ArgumentNullException("format"));
			if (args == null || args.Length < 1)
				throw (new ArgumentNullException("args"));

			StringBuilder message = new StringBuilder();
			message.AppendFormat(format, args);

			EnqueueEntry(message.ToString(), severity);
		}


		#endregion
		#region ⱺ  WriteEx   ⱺ

	
		public void WriteEx(Exception exception)
		{
			WriteEx(exception, LogEventType.Error);
		}

		public void WriteEx(Exception exception, LogEventType severity)
		{			
			EnqueueEntry(exception.ToString(), severity);
		}

		public void WriteEx(Exception exception, string additionalInfo)
		{
			WriteEx(exception, additionalInfo, LogEventType.Error);
		}

		public void WriteEx(Exception exception, string additionalInfo, LogEventType severity)
		{
			StringBuilder message = new StringBuilder();			
			message.AppendFormat("{0}\r\n\tInfo: {1}", exception.ToString(), additionalInfo);

			EnqueueEntry(message.ToString(), severity);
		}

		public void WriteEx(Exception exception, string format, params object[] args)
		{
			WriteEx(exception, LogEventType.Error, format, args);
		}

		public void WriteEx(Exception exception, LogEventType severity, string format, params object[] args)
		{
			StringBuilder message = new StringBuilder();			
			message.AppendFormat("{0}\r\n\tInfo:", exception.ToString());
			message.AppendFormat(format, args);
			
			EnqueueEntry(message.ToString(), severity);
		}

		#endregion

		#region ⱺ  Enqueue   ⱺ

		private void EnqueueEntry(string entry, LogEventType severity)
		{
			if (!alive || !EnabledEnqueue)
				return;

			if (string.IsNullOrEmpty(entry))
				return;

			// Produces a line such as "14:03:07.125;-Information entry", with the severity name
			// left-aligned and padded to 11 characters.
			StringBuilder builder = new StringBuilder(DateTime.Now.ToString("HH:mm:ss.fff") + ";");
			builder.AppendFormat("-{0,-11} ", severity.ToString());
			builder.Append(entry);
			
			Debug.Print(builder.ToString());

			lock (Entries.SyncRoot)
			{
				Entries.Enqueue(builder.ToString());
				Monitor.PulseAll(Entries.SyncRoot);
			}
		}

		public virtual void WriteDirectly(string entry, LogEventType severity)
		{
			if (string.IsNullOrEmpty(entry))
				return;

			// The direct line has a space after the time and no ";-", and it is written whether or
			// not the logger has been started.
			StringBuilder message = new StringBuilder(DateTime.Now.ToString("HH:mm:ss.fff"));
			message.AppendFormat(" {0,-11} ", severity.ToString());
			message.Append(entry);
			WriteOut(message.ToString());
		}

		#endregion

		#region ⱺ  Start     ⱺ

		public virtual void Start()
		{
			if (alive)
				return;

			alive = true;

			(dispatch = ThreadQueue.CreateThread(new ThreadStart(DispatchEntries), false, null, ThreadPriority.Normal, ApartmentState.Unknown, 0)).Start();
		
		}

		#endregion

		#region ⱺ  Stop      ⱺ

		public virtual void Stop()
		{
			if (!alive)
				return;

			alive = false;
			lock (Entries.SyncRoot)
			{
				Monitor.PulseAll(Entries.SyncRoot);
			}

			// Polls every 16 ms until DispatchEntries has written the remaining entries and
			// cleared dispatch, so Stop blocks for as long as the final drain takes.
			while (dispatch != null)
				Thread.Sleep(16); // wait for the thread to end
		}

		public void Abort()
		{
			if (!alive)
				return;

			// Unlike Stop, this neither waits for the thread nor waits for the queue to be
			// drained.
			alive = false;
			dispatch.Abort();			
		}
		#endregion

		#region ⱺ  Thread    ⱺ

		private void DispatchEntries()
		{

			while (alive)
			{
				while (Entries.Count > 0)
					WriteOut((string)Entries.Dequeue());

				if (alive == true && Entries.Count == 0)
				{
					// alive and Count are checked again under the lock; a Stop or an entry after the
					// outer check would otherwise be followed by a wait with no pulse to come.
					lock (Entries.SyncRoot)					
						if (alive && Entries.Count == 0)
							Monitor.Wait(Entries.SyncRoot);
				}
				
			}

			// Entries still queued when alive goes false are written here before dispatch is
			// cleared to release Stop.
			while (Entries.Count > 0)
				WriteOut((string)Entries.Dequeue());

			dispatch = null;
		}

		#endregion

	}

	#endregion

	#region  class FileLogger

	public class FileLogger : LoggerBase
	{
		#region ⱺ  Declarations ⱺ

		StreamWriter writer = null;
		// Held around every use of writer: WriteDirectly writes on the caller's thread.
		readonly object writerLock = new object();
		string logDirectory;

		#endregion

		#region ⱺ  Constructors ⱺ

		public FileLogger(string logDirectory)
			: base()
		{
			this.logDirectory = Path.GetFullPath(logDirectory);
			if (!Directory.Exists(logDirectory))
				Directory.CreateDirectory(logDirectory);

			new FileIOPermission(FileIOPermissionAccess.PathDiscovery, logDirectory).Demand();

			BuildFullLogFileName();
		}

		#endregion

		#region  currentLogFile
		private string _CurrentLogFile;
		#endregion

		#region ⱺ  Events    ⱺ

		public event EventHandler NewLogFile;

		#endregion

		#region ⱺ  Properties ⱺ

		public string CurrentLogFile
		{
			get
			{
				new FileIOPermission(FileIOPermissionAccess.PathDiscovery, _CurrentLogFile).Demand();
				return _CurrentLogFile;
			}
		}

		#endregion

		#region ⱺ  LogFiles   ⱺ

		#region  day
		private DateTime _Day;
		#endregion

		private void BuildFullLogFileName()
		{
			_Day = DateTime.Now.Date;
			// One file per day, named Log-yyyy-MM-dd.log with invariant-culture digits, inside
			// logDirectory.
			string fileName = "Log-" + _Day.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".log";
			_CurrentLogFile = Path.Combine(logDirectory, fileName);
		}

		private void EnsureFileStream()
		{
			if (writer != null)
				writer.Close();

			// Opened for append, so a restart on the same day continues that day's file; AutoFlush
			// pushes each line into the file stream without waiting for Close.
			writer = new StreamWriter(_CurrentLogFile, true);

			writer.AutoFlush = true;

			// Only an empty file gets the header line and NewLogFile. The nested WriteOut call
			// reenters writerLock on the same thread and finds the new writer ready.
			if (writer.BaseStream.Length == 0)
			{
				OnNewLogFile();
			}
		}


		#endregion

		#region ⱺ  Virtuals   ⱺ

		protected virtual void OnNewLogFile()
		{
			WriteOut("Start logging: " + DateTime.Now.ToString());

			if (NewLogFile != null)
			{
				// Handlers run while writerLock is held, on whichever thread opened the file.
				NewLogFile(this, EventArgs.Empty);
			}
		}

		public override void Start()
		{
			base.Start();
		}

		public override void Stop()
		{
			// The base Stop returns only after the dispatch thread has drained the queue, so the
			// writer is closed after those lines are written.
			base.Stop();

			lock (writerLock)
			{
				if (writer != null)
					writer.Close();
				// The next WriteOut after a Start opens a new writer.
				writer = null;
			}
		}

		#endregion

		#region ⱺ  Helpers   ⱺ

		private bool DayChanged()
		{			
			return !(DateTime.Compare(_Day.Date, DateTime.Now.Date) == 0);
		}

		public override void WriteDirectly(string entry, LogEventType severity)
		{
			lock (writerLock)
				if (writer != null)
					base.WriteDirectly(entry, severity);
		}

		#endregion
		protected override void WriteOut(string entry)
		{
			lock (writerLock)
			{
				if (writer == null)
					EnsureFileStream();

				// On the first write after midnight, the name is rebuilt and the new day's file
				// opened; EnsureFileStream closes the previous writer.
				if (DayChanged())
				{
					BuildFullLogFileName();
					EnsureFileStream();
				}


				writer.WriteLine(entry);
			}
		}
	}

	#endregion


}
