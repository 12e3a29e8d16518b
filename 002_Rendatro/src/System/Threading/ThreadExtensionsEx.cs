/*
 * Extends Thread with a forced stop: it aborts the thread, then blocks until it ends, ignoring any
 * error from the wait.
 */
using System;
using System.Threading;

namespace System.Threading
{
    public static class ThreadExtensionsEx
    {
        /// <summary>
        /// Aborts and then joins the specified thread.
        /// </summary>
        /// <param name="thread">This thread.</param>
        /// <exception cref="System.ArgumentNullException">null</exception>
        public static void Kill(this Thread thread)
        {
            if (thread == null) throw new ArgumentNullException("thread");

            try
            {
                thread.Abort();
            }
            catch (ThreadStateException)
            {
                // Abort throws this when the thread is suspended; resuming lets it run so the
                // requested abort can take effect.
                thread.Resume();
            }
            try
            {
                thread.Join();
            }
            catch
            {
            }
        }
    }
}
