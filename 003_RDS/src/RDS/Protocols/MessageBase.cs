/*
 * MessageBase holds the raw frame text, and SetFullFrame stores a received frame and then calls
 * the DoResponseTypowana hook, which response subclasses override to parse it. BuildFullFrame
 * gives the text to send, and ToString returns the same text. MessagesLink pairs one request with
 * its response and an Action to run for them.
 */
using System;
using System.Text;
using Rendatro.Localization;
using System.ComponentModel;

namespace RDS.Protocols
{
    [TypeConverter(typeof(Rendatro.Design.UnsortedConverter))]
    public class MessageBase
    {

        internal string _FullFrame = "";
        
        /// <summary>
        /// Stays None unless set from elsewhere in the assembly.
        /// </summary>
        internal EnCmdRunExtra CmdRunExtra = EnCmdRunExtra.None;

        /// <summary>
        /// The parse hook always runs after the assignment, so an override sees the new _FullFrame
        /// and not the previous one.
        /// </summary>
        internal void SetFullFrame(string frame)
        {
            _FullFrame = frame;
            DoResponseTypowana();
        }

        private string _Command;
        
        [LocalizedDisplayName("Command")]
        [LocalizedDescription("Specific Command identifier")]
        [LocalizedCategory("MESSAGE")]
        public string Command
        {
            get
            {
                return _Command;
            }
            internal set
            {
                _Command = value;
            }
        }

        /// <summary>
        /// Shared by all messages: frame text is converted to bytes as UTF-8.
        /// </summary>
        public static System.Text.Encoding TextEncoding
        { get { return Encoding.UTF8; } }

        [LocalizedDisplayName("Command Frame")]
        [LocalizedDescription("Complete frame of message")]
        [LocalizedCategory("MESSAGE")]
        public virtual string FullFrame
        {
            get
            {
                return _FullFrame;
            }
            // The setter is empty, so assignments are discarded. The frame only changes through
            // SetFullFrame.
            private set { }
        }

        internal virtual void DoResponseTypowana() 
        {
            
        }

        internal virtual string BuildFullFrame()
        {
            return _FullFrame;
        }

        /// <summary>
        /// Returns the wire text, so a request shows its built frame and a response shows its
        /// received frame.
        /// </summary>
        public override string ToString()
        {
            return BuildFullFrame();
        }

    }

    /// <summary>
    /// Groups the request sent, the response expected for it, and an optional procedure that
    /// executes the exchange.
    /// </summary>
    public class MessagesLink
    {

        public static MessagesLink Create(RequestCommonMessage request, ResponseCommonMessage response, Action executeProcedur )
        {
            return new MessagesLink{  Request = request ,  Response = response , ExecuteProcedure =  executeProcedur } ;
        }

        private RequestCommonMessage _Request;
        public RequestCommonMessage Request
        {
            get
            {
                return _Request;
            }
            set
            {
                _Request = value;
            }
        }

        private ResponseCommonMessage _Response;
        public ResponseCommonMessage Response
        {
            get
            {
                return _Response;
            }
            set
            {
                _Response = value;
            }
        }

        /// <summary>
        /// Remains null unless supplied through Create or assigned directly.
        /// </summary>
        public Action ExecuteProcedure = null;

    }
}
