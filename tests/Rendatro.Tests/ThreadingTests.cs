/*
 * Checks ThreadQueue limits, the AsyncAction message loop, and the task wrapper and extension
 * helpers. The tests coordinate worker threads with events and countdowns, and bound every wait by
 * a timeout so a hang fails the test instead of blocking the run. They assert order, refusal,
 * cancellation and fault results once work has finished or timed out.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Rendatro.Asynchrony;
using Rendatro.Threading;
using Xunit;

namespace Rendatro.Tests
{
    public class ThreadingTests
    {
        // A ThreadQueue with one active thread starts the next item only when the last one ended.
        [Fact]
        public void ThreadQueue_RunsQueuedWorkInOrderWithinTheActiveLimit()
        {
            // At most one item runs at a time, so b cannot start while a blocks.
            var queue = new ThreadQueue(1);
            var order = new ConcurrentQueue<string>();
            var release = new ManualResetEventSlim();
            var done = new CountdownEvent(2);
            queue.QueueUserWorkItem(() => { order.Enqueue("a"); release.Wait(5000); order.Enqueue("a end"); done.Signal(); });
            // This overload hands "b" to the delegate as its state argument.
            queue.QueueUserWorkItem(s => { order.Enqueue((string)s); done.Signal(); }, "b");

            // The pause gives b time to start if the limit were not kept; only a should have run.
            Thread.Sleep(100);
            Assert.Equal(new[] { "a" }, order.ToArray());
            release.Set();
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "a", "a end", "b" }, order.ToArray());
            // A limit below one active thread is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => queue.MaxActiveThreads = 0);
        }

        // A throwing action drops its message, the loop restarts and the fault callback sees it;
        // messages queued before Complete are still run, later ones are refused.
        [Fact]
        public void AsyncAction_GoesOnAfterAFaultAndRefusesPostsAfterComplete()
        {
            var seen = new ConcurrentQueue<int>();
            var faulted = new ManualResetEventSlim();
            // Message 2 throws, so 1, 3 and 4 are the only ones recorded.
            var action = new AsyncAction<int>(i => { if (i == 2) throw new InvalidOperationException(); seen.Enqueue(i); });
            action.ObserveOnFauled(e => faulted.Set());
            for (int i = 1; i <= 4; i++) action.Post(i);

            Assert.True(faulted.Wait(5000));
            SpinWait.SpinUntil(() => seen.Count == 3, 5000);
            action.Complete();
            // Post returns false once Complete has been called.
            Assert.False(action.Post(5));
            Assert.True(SpinWait.SpinUntil(() => action.Completion.IsCompleted, 5000));
            Assert.Equal(new[] { 1, 3, 4 }, seen.ToArray());
        }

        // A positive MaxQueuedThreads refuses work while that many items wait to be started.
        [Fact]
        public void ThreadQueue_RefusesWorkBeyondTheQueuedLimit()
        {
            // One item may run and one may wait; a third is refused.
            var queue = new ThreadQueue(1, 1);
            var started = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            Assert.True(queue.QueueUserWorkItem(() => { started.Set(); release.Wait(5000); }));
            Assert.True(started.Wait(5000));
            Assert.True(queue.QueueUserWorkItem(() => { }));
            // The first item still blocks on release and the second is waiting, so this one
            // exceeds the queued limit.
            Assert.False(queue.QueueUserWorkItem(() => { }));
            // Lets the blocked item end so that no worker is left waiting.
            release.Set();
        }

        // An action that throws after Complete still leaves the remaining messages to a new task.
        [Fact]
        public void AsyncAction_RunsTheRestAfterAFaultOnceCompleted()
        {
            var seen = new ConcurrentQueue<int>();
            var running = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            // Message 1 blocks so that 2 and 3 are queued behind it; 2 throws only after Complete
            // has been called.
            var action = new AsyncAction<int>(i => { if (i == 1) { running.Set(); release.Wait(5000); } if (i == 2) throw new InvalidOperationException(); seen.Enqueue(i); });
            action.Post(1);
            Assert.True(running.Wait(5000));
            action.Post(2);
            action.Post(3);
            action.Complete();
            release.Set();
            // The SpinUntil result is not checked; the assert that follows checks the order.
            SpinWait.SpinUntil(() => seen.Count == 2, 2000);
            Assert.Equal(new[] { 1, 3 }, seen.ToArray());
        }

        [Fact]
        public void TaskWrappers_ReportRunCancelTimeoutAndFault()
        {
            int ran = 0;
            var wrapper = new TaskAction<int>(i => ran = i, 7);
            wrapper.StartAndWaitForCompleteExecution();
            Assert.Equal(7, ran);

            var cts = new CancellationTokenSource();
            cts.Cancel();
            // The token is cancelled before Start, so the body never runs and ran keeps 7.
            Task cancelled = new TaskThread(() => ran = 0, cts.Token).Start();
            Task faulted = new TaskThread(() => { throw new FormatException(); }, null).Start();
            // Task.Wait wraps both the cancellation and the fault in an AggregateException.
            Assert.Throws<AggregateException>(() => cancelled.Wait(5000));
            Assert.Throws<AggregateException>(() => faulted.Wait(5000));
            Assert.True(cancelled.IsCanceled && ran == 7);
            Assert.IsType<FormatException>(faulted.Exception.InnerException);

            var promise = new TaskPromise<string, int>("state");
            Assert.False(promise.Wait(50));
            // After the timed-out Wait the completion source no longer accepts a result, and
            // reading Result throws.
            Assert.False(promise.Completion.TrySetResult(1));
            Assert.Throws<AggregateException>(() => promise.Result);

            var started = new ManualResetEventSlim();
            var helper = new TaskHelper(token => { started.Set(); token.WaitHandle.WaitOne(5000); });
            helper.Task.Start();
            Assert.True(started.Wait(5000));
            // The body returns normally once the token signals, so cancelling a running task
            // reports RanToCompletion.
            Assert.Equal(TaskStatus.RanToCompletion, helper.CancelAndWaitForCompleted());
            helper.SetReusable();
            Assert.Equal(TaskStatus.Canceled, helper.CancelAndWaitForCompleted());
        }

        // ActionAfter and CancelAfterEx act when the task still runs at the timeout.
        [Fact]
        public void TaskExtensions_ActOnTimeout()
        {
            var gate = new ManualResetEventSlim();
            var running = Task.Run(() => gate.Wait(5000));
            var timedOut = new ManualResetEventSlim();
            // The gate keeps the task running past 50 ms, so both the timeout action and the
            // cancellation fire.
            running.ActionAfter(50, t => timedOut.Set());
            var canceller = new CancellationTokenSource();
            running.CancelAfterEx(50, canceller);
            Assert.True(timedOut.Wait(5000));
            Assert.True(canceller.Token.WaitHandle.WaitOne(5000));
            // Releases the task so that it finishes after the test.
            gate.Set();
        }
    }
}
