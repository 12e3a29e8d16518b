/*
 * Declares the shared vocabulary of the connection layer: link states, the client/server mode
 * flags, the event delegates and the interfaces for receiving, listening, carrying a link and
 * encoding its bytes. ConnectorBase's members below pair each protected abstract member with an
 * explicit IStreamProvider member that only forwards to it. Callers holding the interface
 * therefore reach whatever a derived connector overrides. The encoder's RegisterProvider is the
 * point where an IStreamEncoder is handed the IStreamProvider it sends through.
 */
using System;
using System.Text;

// Declarations the files of this namespace use and nothing else holds: states, interfaces, event
// delegates and the other half of ConnectorBase.
namespace Rendatro.Communication.Common
{
    /// <summary>
    /// Values run Disconnected = 0, Connecting = 1, Connected = 2 in the order a link normally
    /// passes through them.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    /// <summary>
    /// Client = 1 and Server = 2 are separate bits, so Client | Server (3) marks both roles and
    /// None (0) marks neither.
    /// </summary>
    [Flags]
    public enum ConnectionMode
    {
        None = 0,
        Client = 1,
        Server = 2
    }

    public delegate void StreamTrafficEventHandler(byte[] bytes);
    public delegate void RespondTimeoutEventHandler();
    /// <summary>
    /// Both the connection state and exception events pass the raising manager as sender, so one
    /// handler can serve several managers.
    /// </summary>
    public delegate void ConnectionStateEventHandler(IConnectionManager sender, ConnectionState state);
    public delegate void ExceptionEventHandler(IConnectionManager sender, Exception ex);
    public delegate void ListeningStateEventHandler(IListening sender, bool active);
    public delegate void ListeningConnectionEventHandler(IListening sender, IConnector connector);

    /// <summary>
    /// Gets what a connector reads and what happens to its link.
    /// </summary>
    public interface IReceiver
    {
        void Received(byte[] bytes);
        void SetConnectionState(ConnectionState e);
        void OnException(Exception ex);
        void RespondTimeout();
    }

    public interface IListening
    {
        bool Active { get; }
        bool Start();
        bool Start(int port);
        void Stop();
        int Port { get; set; }
        event ListeningStateEventHandler ListeningState;
        event ListeningConnectionEventHandler ListeningConnection;
    }

    /// <summary>
    /// The link of a connector: connect, send, send and wait for the reply.
    /// </summary>
    public interface IStreamProvider
    {
        bool Connect();
        void Disconnect();
        bool IsConnected { get; }
        MediumType MediumType { get; }
        void Send(byte[] bytes);
        /// <summary>
        /// This overload returns the reply bytes, in contrast with the void Send that only writes.
        /// </summary>
        byte[] Send(byte[] bytes, int millisecondsWaitTimeout);
        bool SendConfirmed(byte[] bytes);
        string GetConnectionString();
        bool IsConnectedInternal { get; }
    }

    public interface IStreamEncoder
    {
        event StreamTrafficEventHandler ReceivedEvent;
        event RespondTimeoutEventHandler RespondTimeoutEvent;
        void Received(byte[] bytes);
        void RespondTimeout();
        void OnReceivedEvent(byte[] bytes);
        void OnRespondTimeoutEvent();
        Encoding TextEncoding { get; set; }
        int CodepageOfTextEncoding { get; }
        string TypeFullName { get; }
        short Version { get; }
        /// <summary>
        /// In StreamEncoder, assigning Properties or changing the assigned set leads to
        /// PropertiesChanged in the derived encoder.
        /// </summary>
        EncoderProperties Properties { get; set; }
        /// <summary>
        /// In StreamEncoder this stores the provider in Provider, so it must be called before the
        /// encoder can send.
        /// </summary>
        void RegisterProvider(IStreamProvider provider);
    }

    public abstract partial class ConnectorBase
    {
        #region " Abstract members "

        /// <summary>
        /// These are protected, so code outside the hierarchy can reach them only through the
        /// explicit IStreamProvider members below.
        /// </summary>
        protected abstract bool Connect();
        protected abstract void Disconnect();
        protected abstract bool IsConnected { get; }
        protected abstract MediumType MediumType { get; }
        protected abstract void Send(byte[] bytes);
        protected abstract byte[] Send(byte[] bytes, int millisecondsWaitTimeout);
        protected abstract bool SendConfirmed(byte[] bytes);
        protected abstract string GetConnectionString();
        protected abstract bool IsConnectedInternal { get; }

        #endregion

        #region " IStreamProvider "

        /// <summary>
        /// Each explicit member forwards with no checks of its own, so validation and locking
        /// belong in the derived overrides.
        /// </summary>
        bool IStreamProvider.Connect() { return Connect(); }
        void IStreamProvider.Disconnect() { Disconnect(); }
        bool IStreamProvider.IsConnected { get { return IsConnected; } }
        MediumType IStreamProvider.MediumType { get { return MediumType; } }
        void IStreamProvider.Send(byte[] bytes) { Send(bytes); }
        byte[] IStreamProvider.Send(byte[] bytes, int millisecondsWaitTimeout) { return Send(bytes, millisecondsWaitTimeout); }
        bool IStreamProvider.SendConfirmed(byte[] bytes) { return SendConfirmed(bytes); }
        string IStreamProvider.GetConnectionString() { return GetConnectionString(); }
        bool IStreamProvider.IsConnectedInternal { get { return IsConnectedInternal; } }

        #endregion
    }
}
