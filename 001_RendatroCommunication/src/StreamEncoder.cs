/*
 * Abstract base for stream encoders that holds the text encoding, a provider reference and an
 * EncoderProperties bag, and that raises the received and respond-timeout events. Interface
 * callers raise those events through explicit IStreamEncoder members. Those members forward to
 * protected virtual methods that subclasses can override. The bag's Changed event is wired to
 * PropertiesChanged, so both replacing the bag and editing it notify the encoder.
 */
using System;
using System.Text;
using Rendatro.Communication.Common;

namespace Rendatro.Communication {
    /// <summary>Specifies methods for data encoding and decoding.</summary>
    public abstract partial class StreamEncoder : IStreamEncoder {

        /// <summary>
        /// Holds this instance typed as the interface, set in the constructor, so derived code can
        /// reach the explicit interface members.
        /// </summary>
        protected internal readonly IStreamEncoder IStreamEncoder;

        public event Rendatro.Communication.Common.StreamTrafficEventHandler ReceivedEvent;
        public event Rendatro.Communication.Common.RespondTimeoutEventHandler RespondTimeoutEvent;

        protected Encoding _textEncoding;
        public virtual Encoding TextEncoding {
            get { return _textEncoding; }
            set { 
                // Null is replaced by DefaultTextEncoding, so this setter never stores null.
                if(value == null) _textEncoding = StreamEncoder.DefaultTextEncoding;
                else _textEncoding = value;
            }
        }
        protected string TypeFullName {
            get { return this.GetType().FullName; }
        }

        protected IStreamProvider Provider { get { return _provider; } set { _provider = value; } }
        protected IStreamProvider _provider;


        protected virtual void OnReceivedEvent(System.Byte[] bytes)
        {
            if (ReceivedEvent != null)
                ReceivedEvent(bytes);
        }
        void IStreamEncoder.OnReceivedEvent(System.Byte[] bytes)
        {
            OnReceivedEvent(bytes);
        }

        protected virtual void OnRespondTimeoutEvent()
        {
            if (RespondTimeoutEvent != null)
                RespondTimeoutEvent();
        }
        void IStreamEncoder.OnRespondTimeoutEvent()
        {
            OnRespondTimeoutEvent();
        }

        protected int CodepageOfTextEncoding {
            get {
                // -1 can appear only if a derived TextEncoding override returns null or
                // _textEncoding is written null directly.
                if (TextEncoding == null) return -1;
                return TextEncoding.CodePage;
            }
        }

        #region " Encoders Properties "
        public EncoderProperties Properties {
            get { return _properties; }
            set {
                if (value == null) _properties = new EncoderProperties();
                else _properties = value;
                PropertiesChanged();
            }
        }
        #region " Property EncoderProperties" 
        private void _properties_Changed()
        {
            PropertiesChanged();
        }

        private EncoderProperties __properties;

        private EncoderProperties _properties
        {
            get { return __properties; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // A fresh delegate can detach the old subscription, because delegates with the
                // same target and method compare equal. Synchronized locks the instance during the
                // swap.
                EncoderProperties.ChangedEventHandler handler = new EncoderProperties.ChangedEventHandler(_properties_Changed);
                if (__properties != null)
                    __properties.Changed -= handler;

                __properties = value;
                if (__properties != null)
                    __properties.Changed += handler;

            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Assigns the private _properties rather than Properties, so the bag is subscribed without
        /// calling PropertiesChanged during construction.
        /// </summary>
        protected StreamEncoder() {
            this.IStreamEncoder = this;
            _textEncoding = DefaultTextEncoding;
            _properties = new EncoderProperties();
        }
                
        public virtual IStreamEncoder GetEncoder() {
            return this;
        }

        public static StreamEncoder Empty {
            get { return new EmptyEncoder(); }
        }

        public static System.Text.Encoding DefaultTextEncoding
        {
            get {
                return System.Text.Encoding.GetEncoding(1250); //Windows-1250 Central European
            }
        }		
	}
}
