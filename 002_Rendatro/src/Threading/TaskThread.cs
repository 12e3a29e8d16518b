/*
 * Runs an action on its own dedicated thread and exposes the outcome as a Task that is completed
 * through a TaskCompletionSource. Start may be called only once. Execute maps a normal return to
 * success, an OperationCanceledException carrying this token while the token is cancelled to
 * Canceled, and any other exception to Faulted.
 */
namespace Rendatro.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class TaskThread
    {
        private Thread thd;
        private Action start;
        private CancellationToken token;

        private TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        private Task tcsT;

        public TaskThread(Action start, CancellationToken? token)
        {
            this.start = start;
            // A null token becomes CancellationToken.None, which can never be cancelled, so the
            // task can then only succeed or fault.
            this.token = token ?? CancellationToken.None;
        }

        private void Execute()
        {
            // If the token is already cancelled when the thread runs, the action is skipped and
            // the task is cancelled.
            if (token.IsCancellationRequested)
            {
                tcs.TrySetCanceled();
                return;
            }

            try
            {
                start();
                tcs.TrySetResult(null);
            }
            catch (OperationCanceledException e)
            {
                if (token.CanBeCanceled && token.IsCancellationRequested &&
                    token.Equals(e.CancellationToken))
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    tcs.TrySetException(e);
                }
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }
        }

        public Task Start()
        {
            if (thd != null)
                throw new InvalidOperationException("Task jest juz odpalony");

            thd = new Thread(Execute);
            // A foreground thread keeps the process alive until the action returns.
            thd.IsBackground = false;

            thd.Start();
            tcsT = tcs.Task;
            return tcsT;
        }
    }
}
