/*
 * Runs a delegate on a Task that the constructor creates but does not start. Callers can start it
 * and return at once, start it and block until it begins running, or start it and block until it
 * ends. The base Execute sets a ManualResetEventSlim. Each TaskAction variant calls base.Execute
 * first and then invokes its stored delegate with the arguments captured at construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rendatro.Threading
{
    public abstract class TaskWrapper
    {
        protected ManualResetEventSlim execution = new ManualResetEventSlim(false);
        public readonly CancellationTokenSource CancelSource;
        public readonly TaskCreationOptions CreationOptions;
        public readonly Task Task;

        protected TaskWrapper(TaskCreationOptions creationOptions = TaskCreationOptions.None)
        {
            CancelSource = new CancellationTokenSource();
            CreationOptions = creationOptions;
            // Every start method calls Task.Start on this single Task, so only one of them may be
            // used per instance; a second start throws InvalidOperationException.
            Task = new Task(Execute, CancelSource.Token, CreationOptions);
        }

        public void Start()
        {
            Task.Start();
        }

        public void WaitForStart()
        {
            // Reset before starting so that the Wait below blocks until Execute calls Set for this
            // run.
            execution.Reset();
            Task.Start();
            // Returns once Execute reaches base.Execute, which is just before the delegate is
            // invoked, not after it finishes.
            execution.Wait();
            Thread.Sleep(1);
        }

        public void StartAndWaitForCompleteExecution()
        {
            Task.Start();
            // A faulted or canceled task makes Wait throw AggregateException, which is swallowed
            // here; read Task.Status to learn the outcome.
            try
            {
                Task.Wait();
            }
            catch { }
        }

        protected virtual void Execute()
        {
            // Overrides call this before their delegate so that WaitForStart is released as soon
            // as execution begins.
            execution.Set();
        }

        public bool Wait()
        {
            return Wait(Timeout.Infinite);
        }

        public bool Wait(int millisecondsTimeout)
        {
            // Returns true if the task completes within the timeout and false if it runs out;
            // cancelling CancelSource makes this throw OperationCanceledException.
            return Task.Wait(millisecondsTimeout, CancelSource.Token);
        }
    }




    public class TaskAction : TaskWrapper
    {
        private Action action;

        public TaskAction(Action action, TaskCreationOptions creationOptions = TaskCreationOptions.None)
            :base(creationOptions)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            this.action = action;
        }

        protected override void Execute()
        {
            base.Execute();
            action();
        }
    }

    public class TaskAction<TArg> : TaskWrapper
    {
        private Action<TArg> action;
        public readonly TArg Param;

        public TaskAction(Action<TArg> action, TArg param, TaskCreationOptions creationOptions = TaskCreationOptions.None)
            : base(creationOptions)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            this.action = action;
            // Stored at construction and passed unchanged to the delegate when the task runs.
            this.Param = param;
        }

        protected override void Execute()
        {
            base.Execute();
            action(Param);
        }
    }

    public class TaskAction<TArg, TArg1> : TaskWrapper
    {
        private Action<TArg, TArg1> action;
        public readonly TArg Param;
        public readonly TArg1 Param1;

        public TaskAction(Action<TArg, TArg1> action, TArg param, TArg1 param1, TaskCreationOptions creationOptions = TaskCreationOptions.None)
            : base(creationOptions)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            this.action = action;
            this.Param = param;
            this.Param1 = param1;
        }

        protected override void Execute()
        {
            base.Execute();
            action(Param, Param1);
        }
    }
}
