/*
 * A listener that never listens: Start fails for any port, Active stays false, and Port reads -1.
 */
namespace Rendatro.Communication.Common
{
    public sealed class EmptyListener : IListening
    {
        public EmptyListener()
        {
        }

        public bool Active
        {
            get
            {
                return false;
            }
        }

        public bool Start()
        {
            return false;
        }

        public bool Start(int port)
        {
            return false;
        }

        public void Stop()
        {
        }

        public int Port
        {
            get
            {
                return -1;
            }
            // Assigned values are discarded, so Port keeps returning -1.
            set
            {
            }
        }

        /// <summary>
        /// Both events are declared but never raised by this class.
        /// </summary>
        public event ListeningStateEventHandler ListeningState;
        public event ListeningConnectionEventHandler ListeningConnection;
    }
}
