using System;

namespace RDSLib.RadProtocols.CMP
{
    /// <summary>
    /// State of a reply of the text command protocol.
    /// </summary>
    public enum CMPResponseState
    {
        Ok,
        NoResponse,
        UnknownCommand
    }

    /// <summary>
    /// Reads the state of a reply from its text: the raw frame with CR LF, a multi-line frame or a
    /// bare value such as "12.345 g".
    /// </summary>
    public static class CMPResponseHelper
    {
        /// <summary>
        /// Empty (after trimming CR LF and spaces) gives NoResponse; a first token "ES", the
        /// device's error reply, gives UnknownCommand; anything else is Ok.
        /// </summary>
        public static CMPResponseState GetResponseState(string frame)
        {
            string text = (frame ?? "").Trim(' ', '\r', '\n');
            if (text.Length == 0) return CMPResponseState.NoResponse;
            string first = text.Split(new char[] { ' ', '\r', '\n' }, 2)[0];
            return first == "ES" ? CMPResponseState.UnknownCommand : CMPResponseState.Ok;
        }
    }
}
