using Rendatro.Communication.Common;

// Declarations the files of this namespace use and nothing else holds: the medium and serial
// setting enums of ConnectionStringBuilder and the connectors, and the other half of StreamEncoder.
namespace Rendatro.Communication
{
    /// <summary>
    /// Medium of a connection string; written and parsed by name ("None", "Serial;...", "Ethernet;...").
    /// </summary>
    public enum MediumType
    {
        None,
        Serial,
        Ethernet
    }

    /// <summary>
    /// Baud rates; each value is the rate itself, since SerialConnector casts it to int.
    /// </summary>
    public enum SerialBaudRate
    {
        BR_110 = 110, BR_300 = 300, BR_600 = 600, BR_1200 = 1200, BR_2400 = 2400, BR_4800 = 4800,
        BR_9600 = 9600, BR_14400 = 14400, BR_19200 = 19200, BR_28800 = 28800, BR_38400 = 38400,
        BR_56000 = 56000, BR_57600 = 57600, BR_115200 = 115200, BR_128000 = 128000, BR_153600 = 153600,
        BR_230400 = 230400, BR_256000 = 256000, BR_460800 = 460800, BR_921600 = 921600
    }

    /// <summary>
    /// Data bits; each value is the bit count, since SerialConnector casts it to int.
    /// </summary>
    public enum SerialDataBits
    {
        DB_5 = 5,
        DB_6 = 6,
        DB_7 = 7,
        DB_8 = 8
    }

    public abstract partial class StreamEncoder
    {
        #region " Abstract members "

        /// <summary>
        /// Bytes from the provider, to be decoded by the derived encoder.
        /// </summary>
        protected abstract void Received(byte[] bytes);
        protected abstract void RespondTimeout();
        /// <summary>
        /// Called when Properties is assigned or the assigned set changes.
        /// </summary>
        protected abstract void PropertiesChanged();
        protected abstract short Version { get; }

        #endregion

        #region " IStreamEncoder "

        void IStreamEncoder.Received(byte[] bytes) { Received(bytes); }
        void IStreamEncoder.RespondTimeout() { RespondTimeout(); }
        string IStreamEncoder.TypeFullName { get { return TypeFullName; } }
        int IStreamEncoder.CodepageOfTextEncoding { get { return CodepageOfTextEncoding; } }
        short IStreamEncoder.Version { get { return Version; } }
        /// <summary>
        /// Hands the encoder the provider it sends through.
        /// </summary>
        void IStreamEncoder.RegisterProvider(IStreamProvider provider) { Provider = provider; }

        #endregion
    }

    /// <summary>
    /// Encoder that decodes nothing and raises no events (StreamEncoder.Empty).
    /// </summary>
    internal sealed class EmptyEncoder : StreamEncoder
    {
        protected override void Received(byte[] bytes) { }
        protected override void RespondTimeout() { }
        protected override void PropertiesChanged() { }
        protected override short Version { get { return 0; } }
    }
}
