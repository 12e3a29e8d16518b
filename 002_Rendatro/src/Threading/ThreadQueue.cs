/*
 * Queues delegates as threads that are built but not yet started, and starts them one at a time
 * from a dedicated background dispatcher thread, within optional caps on waiting and running
 * counts. EnqueueInternal builds the thread and a ThreadController, then adds the controller to a
 * BlockingQueue under lock(q). DequeueInternal loops forever: it waits while the active count is
 * at its cap, takes the next controller and runs its Start on a fresh background thread. It then
 * waits on startWait until that worker has started or failed to start. Each controller raises
 * activeThreads when its worker starts, joins the worker and lowers the count afterwards, so
 * ActiveThreads counts running workers.
 */
#pragma warning disable 0162
#region Using Directives

using Rendatro;
using Rendatro.Collections;

using System;
using System.Threading;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;

using Microsoft.Win32;

#endregion

namespace Rendatro.Threading
{
  /// <summary>
  /// The Global instance is built lazily with both limits UNLIMITED; every instance starts its own
  /// dispatcher thread in the constructor.
  /// </summary>
  [HostProtection(SecurityAction.LinkDemand, ExternalThreading = true)]
  public class ThreadQueue
  {
    /// <summary>
    /// Shared by all instances, so IDs and the QueuedThread_ names built from them differ across
    /// queues; the first ID is 1 because Interlocked.Increment returns the new value.
    /// </summary>
    private static long idValue = 0;

    /// <summary>
    /// The limit setters accept this value or any positive number and refuse zero or anything below
    /// it.
    /// </summary>
    public const int UNLIMITED = -1;

    /// <summary>
    /// Pairs a worker thread that has not started with its start argument, starts and joins it for
    /// the queue, and records any exception raised on the way.
    /// </summary>
    [SecuritySafeCritical]
    [HostProtection(SecurityAction.LinkDemand, ExternalThreading = true)]
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    internal struct ThreadController
    {
      #region Fields Definition

      readonly object StartArg;
      /// <summary>
      /// Chooses between Thread.Start(object) and Thread.Start(), so a null StartArg is still
      /// passed when UseArg is true.
      /// </summary>
      readonly bool UseArg;

      Exception exception;
      public readonly Thread Thread;
      public readonly long ID;

      #endregion Fields Definition

      #region Constructors

      internal ThreadController(Thread _thread, object _parameter, bool _useParam)
      {
        StartArg = _parameter;
        UseArg = _useParam;
        Thread = _thread;
        ID = ThreadQueue.CreateNewID();
        // Replaces the name given by CreateThreadInternal, which is null for queued items.
        Thread.Name = "QueuedThread_" + ID;
        exception = null;
      }

      #endregion Constructors

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SecuritySafeCritical]
      [HostProtection(SecurityAction.LinkDemand, ExternalThreading = true)]
      [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
      internal void Start(object manager)
      {
        // manager is the ThreadQueue that DequeueInternal passes through thread.Start(this).
        ThreadQueue tQueue = (ThreadQueue)manager;
        bool started = false;
        try
        {

          if (UseArg) Thread.Start(StartArg);
          else Thread.Start();

          // The count rises before the dispatcher is signalled, so when it wakes and rechecks
          // ActiveThreads this worker is already counted and MaxActiveThreads is not overshot.
          tQueue.ThreadStarted(this);
          tQueue.startWait.Set();
          started = true;

          // Blocks this helper thread for the worker's whole life; the count drops only after the
          // worker ends.
          Thread.Join();
        }
        catch (Exception e)
        {
          exception = e;
          // If Thread.Start throws, this Set is what releases the dispatcher from WaitOne.
          if (!started)
            tQueue.startWait.Set();

          Debug.Print("Controller.Start Exception: {0}", e.Message);
        }
        finally
        {
          // The started flag makes each decrement match exactly one increment; a worker that never
          // started was never counted.
          if (started)
            tQueue.ThreadStopped(this);
        }
      }

      public Exception ThreadException
      {
        get
        {
          return exception;
        }
      }

      public bool HasException
      {
        get
        {
          return exception != null;
        }
      }
    }

    #region Fields Definition

    /// <summary>
    /// Holds controllers whose threads are built but not started; Count and EnqueueInternal lock on
    /// it.
    /// </summary>
    BlockingQueue<ThreadController> q;
    int maxActiveThreads,
    maxQueuedThreads;
    /// <summary>
    /// Thread-safe Lazy, so concurrent first reads of Global create one instance.
    /// </summary>
    static Lazy<ThreadQueue> s_ThreadQueue = new Lazy<ThreadQueue>(() => new ThreadQueue(), true);
    int activeThreads = 0;
    Thread threadStart;

    /// <summary>
    /// Handshake between DequeueInternal and ThreadController.Start; it is reset before each start
    /// and set once per controller.
    /// </summary>
    internal AutoResetEvent startWait = new AutoResetEvent(false);

    #endregion Fields Definition

    #region Constructors

    /// <summary>
    /// The limits are stored without the setters' range check, and the dispatcher starts right
    /// away, so items begin running as soon as they are queued.
    /// </summary>
    public ThreadQueue(int maxActiveThreads = UNLIMITED, int maxQueuedThreads = UNLIMITED)
    {
      q = new BlockingQueue<ThreadController>();

      this.maxActiveThreads = maxActiveThreads;
      this.maxQueuedThreads = maxQueuedThreads;

      (threadStart = CreateThread(new ThreadStart(DequeueInternal), true)).Start();
    }

    #endregion Constructors

    public static ThreadQueue Global
    {
      get
      {
        return s_ThreadQueue.Value;
      }
    }

    #region Properties

    /// <summary>
    /// Counts only items still waiting to start, not running ones.
    /// </summary>
    public int Count
    {
      get
      {
        lock (q)
        {
          return q.Count;
        }
      }
    }

    public int MaxActiveThreads
    {
      get
      {
        // CompareExchange(ref x, 0, 0) is an atomic read: it writes 0 only when the value is
        // already 0 and always returns the current value.
        return Interlocked.CompareExchange(ref maxActiveThreads, 0, 0);
      }
      set
      {
        // For example -1 or 5 are accepted, while 0 or -2 throw.
        if (value < UNLIMITED || value == 0)
          throw new ArgumentOutOfRangeException();

        Interlocked.Exchange(ref maxActiveThreads, value);
      }
    }

    public int MaxQueuedThreads
    {
      get
      {
        return Interlocked.CompareExchange(ref maxQueuedThreads, 0, 0);
      }
      set
      {
        if (value < UNLIMITED || value == 0)
          throw new ArgumentOutOfRangeException();

        Interlocked.Exchange(ref maxQueuedThreads, value);
      }
    }

    public int ActiveThreads
    {
      get
      {
        return Interlocked.CompareExchange(ref activeThreads, 0, 0);
      }
    }

    #endregion Properties

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SecuritySafeCritical]
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    public bool QueueUserWorkItem(ThreadStart start)
    {
      // The worker is a background thread. False is returned when MaxQueuedThreads items already wait.
      return EnqueueInternal(start, null, false, true);
    }

    /// <summary>
    /// state is handed to start as its argument when the worker thread begins.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SecuritySafeCritical]
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    public bool QueueUserWorkItem(ParameterizedThreadStart start, object state)
    {
      return EnqueueInternal(start, state, true, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SecuritySafeCritical]
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    private bool EnqueueInternal(Delegate start, object parameter, bool useParam, bool background)
    {
      // Every queued worker is a background thread with normal priority and the default stack
      // size.
      Thread thread = CreateThreadInternal(start, background, null, ThreadPriority.Normal, ApartmentState.Unknown, 0);
      ThreadController controller = new ThreadController(thread, parameter, useParam);

      lock (q)
      {
        // A positive limit refuses the item while that many wait to be started. UNLIMITED skips the check.
        if (MaxQueuedThreads > 0 && q.Count >= MaxQueuedThreads)
          return false;
        q.Enqueue(controller);
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SecuritySafeCritical]
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    private void DequeueInternal()
    {
      while (true)
      {
        // Polls every millisecond; with a limit of 2 and two workers running, it stays here until
        // a ThreadStopped decrement.
        while (MaxActiveThreads > 0 && ActiveThreads >= MaxActiveThreads) { Thread.Sleep(1); }

        ThreadController controller = q.Dequeue();

        // Clears any leftover signal so WaitOne waits for this controller alone.
        startWait.Reset();
        Thread thread = CreateThread(new ParameterizedThreadStart(controller.Start), true);
        thread.Start(this);
        // Only one controller starts at a time; the next loop checks the cap with this one already
        // counted.
        startWait.WaitOne();
      }
    }

    internal static long CreateNewID()
    {
      return Interlocked.Increment(ref idValue);
    }

    private void ThreadStarted(ThreadController controller)
    {
      long nActiveThreads = Interlocked.Increment(ref activeThreads);
      Debug.Print("Active Threads {0} + {1}", nActiveThreads, controller.Thread.Name);
    }

    private void ThreadStopped(ThreadController controller)
    {
      long nActiveThreads = Interlocked.Decrement(ref activeThreads);
      Debug.Print("Active Threads {0} - {1}", nActiveThreads, controller.Thread.Name);
    }

    public static Thread CreateThread(ThreadStart start, bool background = false, string name = null, ThreadPriority priority = ThreadPriority.Normal, ApartmentState apartmentState = ApartmentState.Unknown, int maxStackSize = 0)
    {
      return CreateThreadInternal(start, background, name, priority, apartmentState, maxStackSize);
    }

    public static Thread CreateThread(ParameterizedThreadStart start, bool background = false, string name = null, ThreadPriority priority = ThreadPriority.Normal, ApartmentState apartmentState = ApartmentState.Unknown, int maxStackSize = 0)
    {
      return CreateThreadInternal(start, background, name, priority, apartmentState, maxStackSize);
    }

    [SecuritySafeCritical]
    internal static Thread CreateThreadInternal(Delegate start, bool background, string name, ThreadPriority priority, System.Threading.ApartmentState apartmentState, int maxStackSize)
    {
      if (start == null)
        throw new ArgumentNullException("start");

      Thread thread;

      // Any delegate that isn't a ThreadStart is cast to ParameterizedThreadStart, so another
      // delegate type throws InvalidCastException.
      if (start is ThreadStart)
        thread = new System.Threading.Thread((ThreadStart)start, maxStackSize);
      else
        thread = new System.Threading.Thread((ParameterizedThreadStart)start, maxStackSize);

      thread.IsBackground = background;
      thread.Name = name;
      thread.Priority = priority;

      // The bool result is ignored, so if the state can't be applied the thread keeps its default.
      thread.TrySetApartmentState(apartmentState);

      return thread;
    }
  }
}
