using System;
using System.Collections.Concurrent;

namespace Rendatro.Collections
{
    /// <summary>
    /// First-in first-out queue whose readers wait for an item.
    /// </summary>
    public class BlockingQueue<T>
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>(new ConcurrentQueue<T>());

        public int Count
        {
            get { return _items.Count; }
        }

        public void Enqueue(T item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Waits until an item is there.
        /// </summary>
        public T Dequeue()
        {
            return _items.Take();
        }

        /// <summary>
        /// Waits at most millisecondsTimeout; returns default(T) when no item came.
        /// </summary>
        public T WaitDequeue(int millisecondsTimeout)
        {
            T item;
            return _items.TryTake(out item, millisecondsTimeout) ? item : default(T);
        }

        public T WaitDequeue(TimeSpan timeout)
        {
            T item;
            return _items.TryTake(out item, timeout) ? item : default(T);
        }

        public void Clear()
        {
            T item;
            while (_items.TryTake(out item)) { }
        }
    }
}
