/*
 * Wraps a Connection in the Stream API. Construction disconnects the connection and clears its
 * StreamEncoder. CanRead and CanWrite follow the connection's IsConnected flag, and Close
 * disconnects it again after the base Stream close. Length, Position, Seek and SetLength throw
 * NotSupportedException, as do Read and Write.
 */
using System;
using System.IO;

using Rendatro.Communication;
using Rendatro.Utility;

namespace Rendatro.Streams
{
	public class ConnectionStream : Stream
	{
        public readonly Connection Connection;
        private RealTimeStream streams;

        public ConnectionStream( Connection connection )
        {
            this.Connection = connection;
			// Disconnect runs before StreamEncoder is cleared, and both run before the
			// RealTimeStream is created.
			this.Connection.Disconnect();
            this.Connection.StreamEncoder = null;

			streams = new RealTimeStream();
        }

        public override bool CanRead
        {
            get
            {
                // Nothing is cached, so each check asks the connection and the answer follows its
                // current state.
                return this.Connection.IsConnected;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return this.Connection.IsConnected;
            }
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get
            {
                throw new NotSupportedException("noseek");
            }
        }

        public override long Position
        {
            get
            {
                throw new NotSupportedException("noseek");
            }
            set
            {
                throw new NotSupportedException("noseek");
            }
        }

        public override long Seek( long offset, SeekOrigin origin )
        {
            throw new NotSupportedException("noseek");
        }

        public override void SetLength( long value )
        {
            throw new NotSupportedException("noseek");
        }

        public override int Read( byte[] buffer, int offset, int count )
        {
            // Both Read and Write throw no matter what CanRead or CanWrite report.
            throw new NotSupportedException();
        }

        public override void Write( byte[] buffer, int offset, int count )
        {
            throw new NotSupportedException();
        }

        public override void Close()
        {
            // Base Stream.Close runs first, so closing the stream also ends the connection.
            base.Close();
			this.Connection.Disconnect();
        }
    }
}
