using System;

namespace Rendatro.Messaging2.Core
{
    /// <summary>Klasa reprezentuje wyjątek prezentujący nieprawidłowości w formacie pakietu.</summary>
    public class PacketException : Exception
    {
        PacketErrors _ErrorCode;


        /// <summary>Zwraca kod błędu pakietu.</summary>
        public PacketErrors ErrorCode
        {
            get{ return _ErrorCode; }
        }


        /// <summary>Ctor.</summary>
        public PacketException(PacketErrors errorCode)
            : base("Packet error: " + errorCode.ToString())
        {
            _ErrorCode = errorCode;
        }


        /// <summary>Ctor</summary>
        public PacketException(PacketErrors errorCode, string message)
            : base(message)
        {
            _ErrorCode = errorCode;
        }


        /// <summary>Ctor.</summary>
        public PacketException(PacketErrors errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            _ErrorCode = errorCode;
        }

        /// <summary>
        /// Zakładamy message zwróci np.: ChecksumError: Niezgodność warości sumy kontrolnej pakietu
        /// </summary>
        public override string Message
        {
            get
            {
                // The error code is prefixed to every message, so a message given to a constructor
                // appears as "Code: text".
                return _ErrorCode.ToString() + ": " + base.Message;
            }
        }
    }
}
