/*
 * Runs request/response exchanges one at a time. Callers queue TaskCompletionSource objects with
 * AddToQueue, and the long-running task started by Run takes them in order. While a request is
 * current, SetReceived can complete it with the received result. Each request is waited on for up
 * to 1000 ms before it is failed with a TimeoutException, so the next request starts only after
 * the previous one has finished or timed out. Run stores the cancellation token that both
 * AddToQueue and that wait observe.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;


namespace Rendatro.Messaging2.Core
{
    /// <summary>Klass represents exchange entity.</summary>
    public class SyncExchange<TResult>
    {
        private ManualResetEventSlim waitRecv = new ManualResetEventSlim(true);
        /// <summary>
        /// Capacity 10: when ten requests are pending, AddToQueue blocks until the worker takes one
        /// or the token is cancelled.
        /// </summary>
        BlockingCollection<System.Threading.Tasks.TaskCompletionSource<TResult>> sendQ =
            new BlockingCollection<System.Threading.Tasks.TaskCompletionSource<TResult>>(10);

        private System.Threading.CancellationToken canceller;

        private System.Threading.Tasks.TaskCompletionSource<TResult> waiter;

        private System.Threading.Tasks.Task task;


        public bool Run(System.Threading.CancellationToken canceller)
        {
            this.canceller = canceller;

            task = System.Threading.Tasks.Task.Factory.StartNew(Work, canceller, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);

            return true;
        }


        /// <summary>Stops work.</summary>
        public void Stop()
        {
            // The consuming loop ends once the queued requests are drained. Later AddToQueue calls
            // fail their request with the exception thrown by Add.
            sendQ.CompleteAdding();
            
            if (task != null)
                task.Wait();
        }


        public bool SetReceived(TResult received)
        {
            // Copied to a local so the null check and the completion use the same request even if
            // the worker replaces waiter meanwhile. Returns false when there is no current request
            // or it is already completed.
            var tcs = waiter;

            if (tcs != null)
                return tcs.TrySetResult(received);

            return false;
        }


        private void Work()
        {
            foreach (var tcs in sendQ.GetConsumingEnumerable())
            {
                if (tcs == null)
                {
                    // "Well, we shouldn't get here, but just in case..."
                }
                else if (tcs.Task.IsCanceled)
                {
                    // cancelled requests are skipped
                }
                else
                {
                    try
                    {
                        CompletingCore(tcs);
                    }
                    catch
                    {
                        // We really don't want the background thread to die, so catch any exceptions
                    }
                }
            }
        }


        public void AddToQueue(System.Threading.Tasks.TaskCompletionSource<TResult> send)
        {
            if (canceller.IsCancellationRequested)
            {
                send.SetCanceled();
            }
            else
            {
                // insert into queue as a task
                try
                {
                    sendQ.Add(send, canceller);
                }
                catch(Exception ex)
                {
                    send.TrySetException(ex);
                }
            }
        }


        private void CompletingCore(System.Threading.Tasks.TaskCompletionSource<TResult> send)
        {
            waitRecv.Reset();

            try
            {
                waiter = send;

                waitRecv.Set();

                // Returns false after 1000 ms without a result. It throws if the token is
                // cancelled or the request ends faulted or cancelled, and the catch turns that
                // into an exception on the request unless the request is already complete.
                if (!send.Task.Wait(1000, canceller))
                {
                    send.TrySetException(new TimeoutException("Nie doczekalem sie odpowiedzi"));
                }
            }
            catch (Exception ex)
            {
                waiter = null;

                waitRecv.Set();

                send.TrySetException(ex);
            }
        }
    }

}
