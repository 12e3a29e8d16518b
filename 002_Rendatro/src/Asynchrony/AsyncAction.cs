/*
 * Runs a caller-supplied action on each posted message, in queue order, on one long-running
 * background task at a time. Post adds to a concurrent queue under a lock shared with Complete.
 * The background loop drains the queue and spins while it is empty, until the completed flag is
 * set, then drains whatever is left. When a task ends, a continuation starts a replacement if
 * completion was not requested or messages remain, then reports a fault to the optional observer.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Rendatro.Asynchrony
{
    public class AsyncAction<TMessage>
    {
        private readonly ConcurrentQueue<TMessage> m_messages = new ConcurrentQueue<TMessage>();

        private Task m_completion;

        private Action<TMessage> m_callAction;
        /// <summary>
        /// Optional observer, read once each time a processing task ends, so a callback set later
        /// only sees later faults.
        /// </summary>
        private Action<AggregateException> m_callOnFauled;

        /// <summary>
        /// Volatile so the background loop sees Complete without taking the lock; once true it
        /// never goes back to false.
        /// </summary>
        private volatile bool m_completed = false;

        public AsyncAction(Action<TMessage> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            m_callAction = action;

            // Processing starts at construction, so messages are handled as soon as they are
            // posted.
            RunPropagationTask();
        }

        public bool Post(TMessage message)
        {
            // After Complete, posts are refused: the message is not queued and false is returned.
            // The lock keeps Complete from falling between the check and the enqueue.
            lock (IncomingLock)
            {
                if (m_completed) return false;

                m_messages.Enqueue(message);
            }

            return true;
        }

        public void Complete()
        {
            // Unlocked early return; setting the flag again would change nothing.
            if (m_completed) return;

            lock (IncomingLock)
                m_completed = true;
        }

        public Task Completion
        {
            get
            {
                lock (IncomingLock)
                {
                    // Returns the task current at the moment of the call; after a fault a new task
                    // replaces it, so an earlier reference may report Faulted while processing
                    // carries on.
                    return m_completion;
                }
            }
        }

        public bool IsComplete
        {
            get
            {
                return m_completed;
            }
        }

        public void ObserveOnFauled(Action<AggregateException> callback)
        {
            m_callOnFauled = callback;
        }

        private void RunPropagationTask()
        {
            lock (IncomingLock)
            {
                m_completion = new Task(PropagateProcess, TaskCreationOptions.LongRunning);
                // restarts the propagation when the task ends before completion or leaves messages.
                m_completion.ContinueWith(OnPropagationTaskCompleted, TaskContinuationOptions.ExecuteSynchronously);
                m_completion.Start();
            }
        }

        private void OnPropagationTaskCompleted(Task task)
        {
            var ex = task.Exception;

            // If the action throws, the task faults and the failing message is already dequeued,
            // so it is not retried; the restart happens before the callback so later messages keep
            // flowing.
            if (!m_completed || !m_messages.IsEmpty)
                RunPropagationTask();

            var callback = m_callOnFauled;
            if (callback != null 
                && task.Status == TaskStatus.Faulted
                && ex != null)
                callback(ex);
        }

        private void PropagateProcess()
        {
            SpinWait spin = new SpinWait();

            while (!m_completed)
            {
                TMessage message;

                while (m_messages.TryDequeue(out message))
                {
                    m_callAction(message);
                }
                // SpinWait moves from spinning to yielding as calls repeat, so an idle queue keeps
                // this thread busy but not at full spin.
                spin.SpinOnce();
            }

            //Do final cleaning.
            TMessage lastMessage;
            // Picks up messages enqueued before Complete took the lock, which the loop may not
            // have reached.
            while (m_messages.TryDequeue(out lastMessage))
            {
                m_callAction(lastMessage);
            }
        }

        /// <summary>
        /// The queue instance itself serves as the lock object.
        /// </summary>
        private object IncomingLock
        {
            get { return m_messages; }
        }
    }
}
