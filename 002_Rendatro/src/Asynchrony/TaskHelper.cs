/*
 * Pairs an entry method taking a CancellationToken with an unstarted Task and a fresh
 * CancellationTokenSource; the caller starts Task itself. CancelAndWaitForCompleted cancels and
 * blocks until the task ends, and SetReusable builds a new source and task so the same entry
 * method can run again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rendatro.Asynchrony
{
    public class TaskHelper
    {
        Task _task;
        CancellationTokenSource _cancellation;
        Action<CancellationToken> _entryMethod;

        public TaskHelper(Action<CancellationToken> entryPoint, TaskCreationOptions options = TaskCreationOptions.None)
        {
            StartMethod = entryPoint;
            SetReusable(options);
        }

        public Task Task
        {
            get => _task;
            private set => _task = value;
        }

        public CancellationTokenSource Cancellation
        {
            get => _cancellation;
            private set => _cancellation = value;
        }

        public Action<CancellationToken> StartMethod
        {
            get => _entryMethod;
            private set => _entryMethod = value;
        }

        public TaskStatus CancelAndWaitForCompleted()
        {
            if (Task.IsCompleted)
                return Task.Status;

            try
            {
                Cancellation.Cancel();
                // Exceptions from cancellation or a fault are swallowed here, so the caller learns
                // the outcome from the returned status.
                Task.Wait();
            }
            catch { }

            return Task.Status;
        }

        public void SetReusable(TaskCreationOptions options = TaskCreationOptions.None)
        {
            lock(this)
            {
                Cancellation = new CancellationTokenSource();
                // The lambda reads the Cancellation property when it runs, so it passes whichever
                // source is current at that moment.
                Task = new Task(() => StartMethod(Cancellation.Token), Cancellation.Token, options);
            }
        }
    }
}
