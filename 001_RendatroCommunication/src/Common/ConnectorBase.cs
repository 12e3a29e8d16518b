/*
 * Abstract base for connectors that pass incoming data to a receiver. A null receiver is replaced
 * by an EmptyReceiver, and one shared EmptyConnector is exposed as Empty.
 */
using Microsoft.VisualBasic;

namespace Rendatro.Communication.Common
{
    public abstract partial class ConnectorBase : IConnector
    {
        #region " Fields "

        protected IReceiver _receiver;
        /// <summary>
        /// Holds this same instance, typed as IConnector; the constructor assigns it.
        /// </summary>
        internal readonly IConnector IConnector;
        private static ConnectorBase _empty;

        #endregion

        #region " Constructors "

        protected ConnectorBase(IReceiver receiver)
        {
            IConnector = this;
            // With an EmptyReceiver in its place, code using _receiver need not check it for null
            // after construction.
            if (receiver == null)
                receiver = new EmptyReceiver();
            _receiver = receiver;
        }

        /// <summary>
        /// Runs once for the type, so Empty returns the same EmptyConnector on every call.
        /// </summary>
        static ConnectorBase()
        {
            _empty = new EmptyConnector();
        }

        #endregion

        #region " IConnector methods "

        public IConnector GetConnector()
        {
            return this;
        }

        #endregion

        #region " Propertyes "

        /// <summary>
        /// Defaults to false; derived classes can override it.
        /// </summary>
        public virtual bool IsCreatedByListener
        {
            get { return false; }
        }

        #endregion

        #region " Public properties "

        public static ConnectorBase Empty
        {
            get
            {
                return _empty;
            }
        }

        #endregion

        #region " Protected properties "

        protected IReceiver Receiver
        {
            get { return _receiver; }
        }

        #endregion
    }
}
