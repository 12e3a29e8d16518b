/*
 * Pairs a TaskCompletionSource with its task, a caller state and a CancellationTokenSource, so
 * that one side can complete the promise while another blocks on it. Wait turns a timeout, or a
 * cancellation of CancelWait, into a cancelled promise and reports false; a faulted task also
 * gives false. WaitForResult then reads Result, which throws unless the task ran to completion.
 */
namespace Rendatro.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class TaskPromise<TState, TResult>
    {
        /// <summary>
        /// The state that was passed to the TaskCompletionSource's constructor.
        /// </summary>
        public readonly TState AsyncState;

        /// <summary>
        /// The TaskCompletionSource that completes the promised task.
        /// </summary>
        public readonly TaskCompletionSource<TResult> Completion;

        public readonly Task<TResult> PromisedTask;
        public readonly CancellationTokenSource CancelWait;

        private bool _isWaiting = false;

        public TaskPromise(TState state,
            TaskCreationOptions creationOptions = TaskCreationOptions.None)
        {
            Completion = new TaskCompletionSource<TResult>(state, creationOptions);
            PromisedTask = Completion.Task;
            CancelWait = new CancellationTokenSource();
            AsyncState = state;
        }


        public TResult Result { get { return Completion.Task.Result; } }

        public bool IsWaiting { get { return _isWaiting; } }

        public bool Wait()
        {
            return Wait(Timeout.Infinite);
        }

        /// <summary>
        /// Timeout.Infinite (-1) waits without limit. After a timeout the completion is cancelled,
        /// so a late TrySetResult from the producer is ignored and the task stays Canceled.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            _isWaiting = true;
            try
            {
                if (this.Completion.Task.Wait(millisecondsTimeout, this.CancelWait.Token))
                    return true;

                Completion.TrySetCanceled();
                return false;
            }
            catch (OperationCanceledException)
            {
                Completion.TrySetCanceled();
                return false;
            }
            catch (AggregateException)
            {
                return false;
            }
            finally
            {
                _isWaiting = false;
                // Reading Exception marks a faulted task's error as observed, so it is not
                // reported later as an unobserved task exception.
                var _ = PromisedTask.Exception;
            }
        }

        /// <summary>
        /// Result throws AggregateException when Wait ended in a timeout, a cancellation or a
        /// fault.
        /// </summary>
        public TResult WaitForResult(int millisecondsTimeout)
        {
            Wait(millisecondsTimeout);
            return Result;
        }
    }
}
