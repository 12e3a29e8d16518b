using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rendatro.Utility;
using System.Net;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Provides a set of static methods for Task.
    /// </summary>
    public static class TaskExtensionsEx
    {
        /// <summary>
        /// Suppresses the Task exception propagation in unobserved completed task.
        /// </summary>
        /// <param name="task">The Task to which you want to suppress the exception operation.</param>
        /// <returns>A Task.</returns>
        /// <exception cref="System.ArgumentNullException">null</exception>
        public static Task IgnoreExceptions(this Task task)
        {
            if (task == null) throw new ArgumentNullException("task");

            // Reading Exception marks the fault as observed, so it is not rethrown from the
            // finalizer thread. The options run the continuation only for faulted tasks, inline on
            // the completing thread.
            task.ContinueWith(
                antecedent => { var _ = antecedent.Exception; },
                TaskContinuationOptions.NotOnRanToCompletion |
                TaskContinuationOptions.NotOnCanceled |
                TaskContinuationOptions.ExecuteSynchronously);

            // The original task is returned, not the continuation, so callers still see its result
            // or fault.
            return task;
        }

        /// <summary>
        /// Suppresses the Task exception propagation in unobserved completed task.
        /// </summary>
        /// <param name="task">The Task to which you want to suppress the exception operation.</param>
        /// <returns>A Task.</returns>
        /// <exception cref="System.ArgumentNullException">null</exception>
        public static Task<T> IgnoreExceptions<T>(this Task<T> task)
        {
            // The cast picks the non-generic overload rather than calling this method again.
            IgnoreExceptions((Task)task);

            return task;
        }

        #region TcpListener
        /// <summary>
        /// Asynchronously accepts the Socket try connect available.
        /// </summary>
        /// <param name="source">The TCP service.</param>
        /// <returns>A task that represents the asynchronous accept operation. The value of the Result property will contains a new Socket that can be used to send and receive data.</returns>
        public static Task<Socket> AcceptSocketAsync(this TcpListener source)
        {
            // FromAsync pairs the Begin/End calls; an exception from EndAcceptSocket faults the
            // returned task instead of being thrown here.
            return Task<Socket>.Factory
                 .FromAsync(source.BeginAcceptSocket, source.EndAcceptSocket, null);
        }

        /// <summary>
        /// Asynchronously accepts the pending connection request.
        /// </summary>
        /// <param name="source">The TCP service.</param>
        /// <returns>A task that represents the asynchronous accept operation. The value of the Result property contains a TcpClient used to send and receive data.</returns>
        public static Task<TcpClient> AcceptTcpClientAsync(this TcpListener source)
        {
            return Task<TcpClient>.Factory
                 .FromAsync(source.BeginAcceptTcpClient, source.EndAcceptTcpClient, null);
        }
        #endregion

        #region TcpClient
        /// <summary>
        /// Asynchronous method connects to a remote host.
        /// </summary>
        /// <param name="source">The TCP client.</param>
        /// <param name="address">The IP address of the remote host to which you intend to connect. </param>
        /// <param name="port">The port number of the remote host to which you intend to connect. </param>
        /// <returns>A Task.</returns>
        public static Task ConnectAsync(this TcpClient source, IPAddress address, int port)
        {
            // The address and port go to BeginConnect as its leading arguments; a connect failure
            // faults the task.
            return Task.Factory.FromAsync(source.BeginConnect, source.EndConnect, address, port, null);
        }

        /// <summary>
        /// Asynchronous method connects to a remote host.
        /// </summary>
        /// <param name="source">The TCP client.</param>
        /// <param name="hostname">The DNS name of the remote host to which you intend to connect.</param>
        /// <param name="port">The port number of the remote host to which you intend to connect.</param>
        /// <returns>A Task.</returns>
        public static Task ConnectAsync(this TcpClient source, string hostname, int port)
        {
            return Task.Factory.FromAsync(source.BeginConnect, source.EndConnect, hostname, port, null);
        }
        #endregion

        #region UdpClient
        /// <summary>
        /// Asynchronously sends a UDP datagram.
        /// </summary>
        /// <param name="source">The UDP client.</param>
        /// <param name="dgram">An array of type Byte that specifies the UDP datagram that you intend to send represented as an array of bytes.</param>
        /// <param name="bytes">The number of bytes in the datagram.</param>
        /// <returns>The number of sent bytes.</returns>
        public static Task<int> SendAsync(this UdpClient source, byte[] dgram, int bytes)
        {
            return Task<int>.Factory.FromAsync(source.BeginSend, source.EndSend, dgram, bytes, null);
        }

        /// <summary>      
        ///  Asynchronously sends a UDP datagram to a remote server.
        /// </summary>
        /// <param name="source">The UDP client.</param>
        /// <param name="dgram">An array of type Byte that specifies the UDP datagram that you intend to send represented as an array of bytes.</param>
        /// <param name="bytes">The number of bytes in the datagram.</param>
        /// <param name="endPoint">An IPEndPoint that represents the host and port to which you intend to send data.</param>
        /// <returns>The number of sent bytes.</returns>
        public static Task<int> SendAsync(this UdpClient source, byte[] dgram, int bytes, IPEndPoint endPoint)
        {
            return Task<int>.Factory.FromAsync(source.BeginSend, source.EndSend, dgram, bytes, endPoint, null);
        }
        #endregion

        #region CancellationTokenSourceExtend
        /// <summary>
        /// Perform a automatic cancel operation in a future time.
        /// </summary>    
        /// <param name="source">The CancellationTokenSource.</param>
        /// <param name="dueTime">The time span representing the due time in which the CancellationTokenSource will be canceled automatically.</param>
        /// <exception cref="System.NullReferenceException">The source is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The dueTime is out of range.</exception>
        public static void CancelAfter(this CancellationTokenSource source, int dueTime)
        {
            // A null source throws NullReferenceException, which matches what an instance call
            // would throw.
            if (source == null) { throw new NullReferenceException(); }
            // -1 is Timeout.Infinite, so the timer never fires; anything lower is rejected.
            if (dueTime < -1) { throw new ArgumentOutOfRangeException("dueTime"); }

            // This Timer constructor passes the timer itself as the callback state, so the
            // callback can dispose it. Change with an Infinite period makes it fire once.
            new Timer(self =>
            {
                ((IDisposable)self).Dispose();
                try
                {
                    // The source may already be disposed when the timer fires; Cancel then throws
                    // ObjectDisposedException, which is swallowed.
                    source.Cancel();
                }
                catch (ObjectDisposedException) { } // timeout can maybe be called after Dispose of source cts
            }).Change(dueTime, Timeout.Infinite);
        }

        /// <summary>
        ///  Perform a automatic cancel operation in a future time.
        /// </summary>
        /// <param name="source">The CancellationTokenSource.</param>
        /// <param name="dueTime">The time span representing the due time in which the CancellationTokenSource will be canceled automatically.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The dueTime is out of range.</exception>
        public static void CancelAfter(this CancellationTokenSource source, TimeSpan dueTime)
        {
            // The cast drops fractional milliseconds, so 1.9 ms becomes 1. The range is checked on
            // the long before narrowing, so 30 days (2,592,000,000 ms) is rejected instead of
            // wrapping to a negative int.
            var totalMilliseconds = (long)dueTime.TotalMilliseconds;
            if (totalMilliseconds < -1 || totalMilliseconds > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("dueTime");
            }
            source.CancelAfter((int)totalMilliseconds);
        }

        /// <summary>
        ///  Perform a action operation when the timeout time was reached.
        /// </summary>
        /// <param name="task">The Task that will represents the operation that must be completed.</param>
        /// <param name="millisecondsTimeout">The number of milliseconds for the task till timeout expire. -1 represent infinity wait.</param>
        /// <param name="onTimeout">The action to perform  when the timeout time was reached.</param>
        /// <returns>A Task.</returns>
        /// <exception cref="System.ArgumentNullException">The onTimeout is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The millisecondsTimeout is out of range.</exception>
        public static Task ActionAfter(this Task task, int millisecondsTimeout, Action<Task> onTimeout)
        {
            if (onTimeout == null) throw new ArgumentNullException("onTimeout");
            TimeoutHelper.ValidateTimeout(millisecondsTimeout);

            var support = new TaskExtendSupport();
            // The holder lets the callback reach the RegisteredWaitHandle, which exists only after
            // RegisterWaitForSingleObject returns; the lock holds the callback back until it is
            // stored. executeOnlyOnce is true, so the callback runs at most once.
            lock (support) support.Handle = ThreadPool.RegisterWaitForSingleObject(((IAsyncResult)task).AsyncWaitHandle,
                (state, timedOut) =>
                {
                    Debug.Print("WaitOrTimerCallback timeout: {0}", timedOut);
                    lock (state) (state as TaskExtendSupport).Handle.Unregister(null);
                    // timedOut is true only when the timeout elapses before the task's wait handle
                    // is signalled. A task that finishes first never triggers onTimeout.
                    if (timedOut)
                    {
                        // onTimeout runs on a thread-pool thread and does not change the task's
                        // state.
                        onTimeout(task);
                    }
                }, support, millisecondsTimeout, true);
            return task;
        }

        /// <summary>
        /// Unlike ActionAfter, this validates neither the timeout nor the canceller. Cancelling the
        /// source affects the task only if the task observes that token.
        /// </summary>
        public static Task CancelAfterEx(this Task task, int millisecondsTimeout, CancellationTokenSource canceller)
        {
            var support = new TaskExtendSupport();
            lock (support) support.Handle = ThreadPool.RegisterWaitForSingleObject(
                ((IAsyncResult)task).AsyncWaitHandle,
                (state, timedOut) =>
                {
                    Debug.Print("WaitOrTimerCallback timeout: {0}", timedOut);
                    lock (state) (state as TaskExtendSupport).Handle.Unregister(null);
                    if (timedOut)
                    {
                        // Any exception from Cancel is swallowed, including one from a disposed
                        // source or a registered callback, because nothing on the thread-pool
                        // thread could handle it.
                        try { canceller.Cancel(); }
                        catch { }
                    }
                }
                , support
                , millisecondsTimeout
                , true);
            return task;
        }

        public static Task<T> CancelAfterEx<T>(this Task<T> task, int millisecondsTimeout, CancellationTokenSource canceller)
        {
            // The cast routes to the non-generic overload; the typed task is returned unchanged.
            CancelAfterEx((Task)task, millisecondsTimeout, canceller);
            return task;
        }

        /// <summary>
        /// A mutable holder, so the wait callback can unregister its own registration through the
        /// state argument.
        /// </summary>
        private class TaskExtendSupport
        {
            public RegisteredWaitHandle Handle;
        }
        #endregion
    }
}
