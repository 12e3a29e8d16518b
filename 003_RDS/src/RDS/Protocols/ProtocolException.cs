using System;

namespace RDS.Protocols
{
    /// <summary>
    /// Carries a protocol operation state along with the usual message and inner exception.
    /// </summary>
    public class ProtocolException : Exception
    {
        /// <summary>
        /// Stores the operation state
        /// </summary>
        private ProtocolOperationState _OperationState;
        /// <summary>
        /// Gets the operation state of the attempted communications with this protocol
        /// </summary>
        public ProtocolOperationState OperationState
        {
            get
            {
                return _OperationState;
            }
        }
        /// <summary>
        /// Constructs a new instance of the ProtocolException class with the specified status,
        /// error message, and inner exception.
        /// </summary>
        /// <param name="result">One of the ProtocolOperationState values.</param>
        /// <param name="message">The error message that explains the reason for the exception or an empty string ("").</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference if no
        /// inner exception is specified.</param>
        public ProtocolException(ProtocolOperationState result, string message = "", Exception inner = null) :
            base(message, inner)
        {
            // The state is fixed at construction because OperationState has no setter. The message
            // defaults to an empty string and the inner exception to null.
            _OperationState = result;
        }
    }
}
