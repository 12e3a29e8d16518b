/*
 * Wraps a SerialPort as a connector. The constructor records the settings in a connection string
 * and builds the port, Connect opens the port and starts a background thread that polls for
 * incoming bytes, and Send writes without waiting for a reply. The overload with a wait time
 * resets the shared SyncReceived, writes, and waits for the reading thread to set it with the next
 * block. _isConnected and _readingThread together decide when a reading thread stops.
 * SyncReceived, defined here too, is the one-slot handoff that both connectors use: Reset clears
 * it and its event, and Set stores a block and signals.
 */
using System; 
using Rendatro.Communication.Common;
using Microsoft.VisualBasic.CompilerServices;
using System.IO.Ports;
using System.Runtime;
using System.Threading;


namespace Rendatro.Communication.Common
{
	#pragma warning disable
    /// <summary>
    /// IsConnected reports whether the port is open, while _isConnected only steers the reading
    /// thread.
    /// </summary>
    public class SerialConnector : ConnectorBase
	{
        #region Fields (4) 

		private SerialPort _serial;
        private SyncReceived _syncReceive;
        private bool _isConnected;
        /// <summary>
        /// Holds the settings passed to the constructor, and GetConnectionString returns its
        /// string.
        /// </summary>
        private ConnectionStringBuilder _csb;
        private object lockSend;
        /// <summary>
        /// The current reading thread. A thread that finds another one stored here stops looping.
        /// </summary>
        private Thread _readingThread;
		#pragma warning restore

        #endregion Fields 

        #region Constructors (1) 

        protected internal SerialConnector(IReceiver receiver, string portName, SerialBaudRate baudRate, Parity parity, SerialDataBits dataBits, StopBits stopBits, Handshake handshake)
            : base(receiver)
        {   
                this._syncReceive = new SyncReceived();
            this.lockSend = new object();

            this._csb = new ConnectionStringBuilder(); 
            ConnectionStringBuilder builder = this._csb;
            builder.MediumType = MediumType.Serial;
            builder.SerialPortName = portName;
            builder.SerialBaudRate = baudRate;
            builder.SerialParity = parity;
            builder.SerialDataBits = dataBits;
            builder.SerialStopBits = stopBits;
            builder.SerialHandshake = handshake;
                
             
            // The underlying values of the baud rate and data bits enums are passed as the numeric
            // rate and bit count.
            this._serial = new SerialPort(portName, (int)baudRate, parity, (int)dataBits, stopBits);
            SerialPort port = this._serial;
            port.Handshake = handshake;
            port.ReadBufferSize = 8192;
            port.WriteBufferSize = 8192;
            // Reads and writes wait with no time limit.
            port.ReadTimeout = SerialPort.InfiniteTimeout;
            port.WriteTimeout = SerialPort.InfiniteTimeout;
            port.ReceivedBytesThreshold = 1;

            this._isConnected = false;
            
        }

        #endregion Constructors 

        #region Methods (10) 

        // Private Methods (1) 

        private void ReadingThread()
        {
            var bytesCount = 0;

            // The loop ends on Disconnect. A thread of an earlier connection also ends when Connect
            // has set the flag again, and an error from the port that Disconnect closed ends it.
            try
            {
                do
                {
                    // Polls every 10 ms. When bytes are waiting, it sleeps another 10 ms so more
                    // of the frame can arrive, then reads everything buffered.
                    bytesCount = this._serial.BytesToRead;
                    Thread.Sleep(10);
                    
                    if (bytesCount > 0)
                    {
                        Thread.Sleep(10);
                        // Sized by BytesToRead at this moment. Read may return fewer bytes, so the
                        // array is trimmed to the count it reports, for example 20 buffered and 20
                        // read.
                        var bytes = new byte[this._serial.BytesToRead];
                        bytesCount = this._serial.Read(bytes, 0, bytes.Length);
                        Array.Resize(ref bytes, bytesCount);
                        bytesCount = 0;
                        // The receiver gets the block before Set wakes a waiting sender, the
                        // reverse of the order used on Ethernet.
                        _receiver.Received(bytes);
                        _syncReceive.Set(bytes.Length, bytes);
                    }
                    
                } while (_isConnected && _readingThread == Thread.CurrentThread);
            }
            catch (Exception ex) when (!_isConnected || _readingThread != Thread.CurrentThread)
            {
                // Disconnect closed the port while this thread was using it.
            }
        }

        private void StartReading()
        {
            // A background thread does not keep the process alive.
            Thread th = new Thread(new ThreadStart(this.ReadingThread));
            th.IsBackground = true;
            // The flag and the thread field are set before Start, so the loop condition holds on
            // its first check.
            this._isConnected = true;
            this._readingThread = th;
            th.Start();
            
        }
        // Protected Methods (9) 

        protected override bool Connect()
        {
            // An open port counts as connected, and no second reading thread is started.
            if (this._serial.IsOpen)
                return true;
            else
            {
                try
                {
                    this._serial.Open();
                    StartReading();
                    this._receiver.SetConnectionState(ConnectionState.Connected);
                    return true;
                }
                catch (Exception ex)
                {
                    // A failed Open reports Disconnected and passes the exception on to the
                    // receiver.
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);
                    this._receiver.OnException(ex);
                    return false;
                }

            }
        }

        protected override void Disconnect()
        {
            if (!this._serial.IsOpen)
            {
                return;
            }
            else
            {
                // Cleared before Close, so the reading thread's loop condition and catch filter
                // see the link as down.
                this._isConnected = false;
                this._serial.Close();
                this._receiver.SetConnectionState(ConnectionState.Disconnected);
            }
        }

        protected override bool IsConnected
        {
            get
            {
                return _serial.IsOpen;
            }
        }

        protected override MediumType MediumType
        {
            get
            {
                return MediumType.Serial;
            }
        }

        protected override void Send(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 1)
            {
                return;
            }
            else
            {
                lock(lockSend)
                {
                    if (this._serial.IsOpen)
                    {
                        try
                        {
							// Output that has not been sent yet is discarded, and any break state
							// is cleared, before each write.
							this._serial.DiscardOutBuffer();
                            this._serial.BreakState = (false);
                            this._serial.Write(bytes, 0, bytes.Length);
                        }
                        catch (Exception ex)
                        {
                            this._receiver.OnException(ex);
                        }
                    }
                }

            }
        }
  
        /// <summary>
        /// Null or empty input is written as nothing by the inner Send, but the wait still runs.
        /// </summary>
        protected override byte[] Send(byte[] bytes, int millisecondsWaitTimeout)
        {

            if (!_serial.IsOpen)
                return null;

            lock(lockSend)
            {

                // Reset before sending, so a reply that comes back at once is kept.
                _syncReceive.Reset();

                Send(bytes);

                if (millisecondsWaitTimeout < 1)
                {
                    return null;
                }

                // If no block arrives within the wait time, null is returned without calling
                // RespondTimeout.
                if (_syncReceive.WaitHandle.WaitOne(millisecondsWaitTimeout, false))
                {
                    if (_syncReceive.Count > 0)
                    {
                        return _syncReceive.bytes;
                    }
                    else
                    {
                        // A signal with Count 0 is reported to the receiver as a respond timeout.
                        this._receiver.RespondTimeout();
                        return null;
                    }

                }
                else
                    return null;
            }
        }
        
        protected override string GetConnectionString()
        {
            return _csb.ConnectionString;
        }

        /// <summary>
        /// Indicates if connector is created by listener
        /// </summary>
        public override bool IsCreatedByListener
        {
            get { return false; }
        }

        #region moje
        protected override bool IsConnectedInternal
        {
            get
            {
                // Same as IsConnected: the port's open state, with no probe.
                return IsConnected;
            }
        }

        protected override bool SendConfirmed(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 1)
            {
                return false;
            }
            else
            {
                lock(lockSend)
                {
                    if (this._serial.IsOpen)
                    {
                        try
                        {
                            // Same steps as Send, but returns whether Write finished without
                            // throwing.
                            this._serial.DiscardOutBuffer();
                            this._serial.BreakState = (false);
                            this._serial.Write(bytes, 0, bytes.Length);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            this._receiver.OnException(ex);
                            return false;
                        }
                    }
                    return false;
                }

            }
        }
        #endregion
        #endregion Methods 
    }



    /// <summary>
    /// Represents a received data alert.
    /// </summary>
    public class SyncReceived
    {
        #region Fields (3) 

        /// <summary>
        /// Indicates how many bytes have been received.
        /// </summary>
        public int Count;

        /// <summary>
        /// Received bytes.
        /// </summary>
        public byte[] bytes;

        /// <summary>
        /// Alert event.
        /// </summary>
        public readonly System.Threading.ManualResetEvent WaitHandle;

        #endregion Fields 

        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Resets the event and clears received data property values.
        /// </summary>
        public void Reset()
        {
            // The data is cleared before the event is reset, so a later Set wakes waiters on new
            // values only.
            Count = 0;
            bytes = null;
            WaitHandle.Reset();
        }

        /// <summary>
        /// Sets the event and sets received data property values.
        /// </summary>
        /// <param name="count">Count</param>
        /// <param name="bytes">Received bytes</param>
        public void Set(int count, byte[] bytes)
        {
            // The data is stored before the event is signalled, so a thread woken by WaitOne reads
            // the new Count and bytes.
            Count = count;
            this.bytes = bytes;
            WaitHandle.Set();
        }

        #endregion Methods 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of SyncReceived.
        /// </summary>
        public SyncReceived()
        {
            // A manual-reset event stays signalled until Reset, so a WaitOne that starts after Set
            // returns at once.
            WaitHandle = new System.Threading.ManualResetEvent(false);
            Count = 0;
            bytes = null;
        }

        #endregion Constructors 
    }
}
