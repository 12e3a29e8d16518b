using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.IO;

namespace RDS.Protocols
{
    public static class CommonMessagingHelper
    {
        /// <summary>
        /// Retrieves the first frame from the buffer and removes the extracted frame and its associated
        /// terminator from the buffer.
        /// </summary>
        /// <param name="buffer">A buffer that may contain frames of serial data.</param>
        /// <returns>The string representation of the first frame from the buffer or null if a frame
        /// terminator was not able to be found.</returns>
        public static string TryGetFirstFrameAndRemoveFromBuffer(StringBuilder buffer)
        {
            string sBuf = buffer.ToString();

            // Only CR LF ends a frame. A lone CR or LF stays in the buffer.
            int index = sBuf.IndexOf("\r\n");

            if (index < 0) return null;

            // The terminator stays in the returned frame. For example, buffer "OK\r\nX" returns
            // "OK\r\n" and leaves "X".
            string frame = sBuf.Substring(0, index + 2);

            // Removes only after a terminator is found, so a partial frame waits in the buffer for
            // more data.
            buffer.Remove(0, index + 2);

            return frame;
        }

        /// <summary>
        /// Writes the frame to the connection and flushes it.
        /// throws ProtocolException
        /// </summary>
        /// <param name="frame">The bytes to send.</param>
        /// <param name="connection">The stream to write to.</param>
        public static void Send(byte[] frame, Stream connection)
        {
            try
            {
                connection.Write(frame, 0, frame.Length);
                connection.Flush();
            }
            catch (Exception ex)
            {
                // Any write or flush failure is rethrown as ProtocolException, with the cause kept
                // as the inner exception.
                throw new ProtocolException(ProtocolOperationState.Failure, "", ex);
            }
        }

        /// <summary>
        /// Writes and flushes the request, returning Success when both complete. Failures are
        /// rethrown as ProtocolException.
        /// </summary>
        public static ProtocolOperationState SendAndReceive(byte[] request, Stream connection, int timeoutMilliseconds)
        {
            try
            {
                connection.Write(request, 0, request.Length);
                connection.Flush();
                return ProtocolOperationState.Success;
            }
            catch (Exception ex)
            {
                throw new ProtocolException(ProtocolOperationState.Failure, "", ex);
            }
        }
    
    }
}
