using System;
using System.IO;
using System.IO.Ports;

namespace Rendatro.Streams
{
    /// <summary>
    /// Serial stream implementation for ManagedStream
    /// </summary>
    /// <remarks>
    /// Internal class encapsulate SerialPort class. Support "keep open" feature.
    /// </remarks>
    public class SerialStream : ManagedStream
    {
        SerialPort serial;
        Stream serialStream;

        /// <summary>
        /// Gets a value indicating whether this stream can be reopened after close.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can reopen; otherwise, <c>false</c>.
        /// </value>
        public override bool CanReopen { get { return true; } }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <returns></returns>
        public override ManagedStreamSettings GetSettings()
        {
            return GetSerialSettings();
        }

        /// <summary>
        /// Gets the serial port settings
        /// </summary>
        /// <returns></returns>
        public SerialSettings GetSerialSettings()
        {
            // Built from the live port rather than the original settings, so changes made through
            // the SerialPort property are reflected here.
            return new SerialSettings(serial.PortName, serial.BaudRate, serial.Parity, serial.DataBits, serial.StopBits, KeepOpen);
        }
        
        /// <summary>
        /// get object connected to stream provider
        /// </summary>
        public override object Provider
        {
            get
            {
                return serial;
            }
        }

        /// <summary>
        /// Gets the type of the stream provider
        /// </summary>
        public override Type ProviderType
        {
            get { return typeof(SerialPort); }
        }
        
        /// <summary>
        /// Gets the serial port connected to stream
        /// </summary>
        public SerialPort SerialPort
        {
            get
            {
                return serial;
            }
        }

        #region [  COSTRUCTOR  ]

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialStream"/> class.
        /// </summary>
        public SerialStream() : this(new SerialSettings()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialStream"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public SerialStream(SerialSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            this.KeepOpen = settings.KeepConnected;
            this.serial = new SerialPort(settings.PortName, settings.BaudRate, settings.Parity, settings.DataBits, settings.StopBits);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SerialStream"/> class.
        /// </summary>
        /// <param name="serial">The serial port.</param>
        /// <param name="keepConnected">if set to <c>true</c> [keep connected].</param>
        public SerialStream(SerialPort serial, bool keepConnected = true)
        {
            // The given port is adopted as is and is not opened here. OpenCore opens it later;
            // a port the caller has already opened gives its BaseStream at once.
            if (serial == null)
                throw new ArgumentNullException("serial");

            this.KeepOpen = keepConnected;
            this.serial = serial;
            if (serial.IsOpen)
                serialStream = serial.BaseStream;
        }

        #endregion

        #region [  SERIAL SETUP METHODS  ]
        
        /// <summary>
        /// Close serial port and stream
        /// </summary>
        protected override void CloseCore()
        {
            // Closing an already closed port raises no state changes. The SerialPort object itself
            // is kept, which is what allows the same instance to be opened again.
            if (serial.IsOpen)
            {
                UpdateState(CommunicationState.Closing, null);
                serial.Close();
                // serialStream is cleared because SerialPort.BaseStream is tied to the open
                // session. Read, Write and Flush check IsOpen before they touch it.
                serialStream = null;
                UpdateState(CommunicationState.Closed, null);
            }
        }

        /// <summary>
        /// Open serial port
        /// </summary>
        protected override void OpenCore()
        {
            // Any exception from the pre-open step or from Open marks the stream Faulted and is
            // rethrown. The caller still sees the original error.
            UpdateState(CommunicationState.Opening);
            try
            {
                SerialPortFixer.Execute(serial.PortName);
                serial.Open();
                // BaseStream exists only while the port is open, so it is captured after Open
                // succeeds.
                serialStream = serial.BaseStream;
                UpdateState(CommunicationState.Opened);
            }
            catch (Exception ex)
            {
                UpdateState(CommunicationState.Faulted, ex);
                throw;
            }
        }
        
        #endregion

        #region [  SERIAL METHODS  ]
        /// <summary>
        /// Gets or sets a value in milliseconds to wait before stream timeout when 
        /// reading and after when writing.
        /// </summary>
        public override int ReadTimeout
        {
            get
            {
                return serial.ReadTimeout;
            }
            set
            {
                // Values are in milliseconds and go straight to SerialPort, whose default is
                // SerialPort.InfiniteTimeout (-1).
                serial.ReadTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets a value in milliseconds to wait before stream timeout when writing.
        /// </summary>
        public override int WriteTimeout
        {
            get
            {
                return serial.WriteTimeout;
            }
            set
            {
                serial.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Flushes this instance.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Port not open</exception>
        public override void Flush()
        {
            if (!serial.IsOpen)
            {
                throw new ObjectDisposedException("Port not open");
            }

            // The base stream flush may return at once (Mono's does nothing), so the driver's
            // output buffer is waited on until every written byte has gone, within WriteTimeout.
            serialStream.Flush();
            var watch = new Rendatro.Utility.TimeoutWatch(serial.WriteTimeout);
            while (serial.BytesToWrite > 0)
            {
                if (watch.Elapsed)
                    throw new TimeoutException("Serial output not sent within WriteTimeout");
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Begins the read.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return base.BeginRead(buffer, offset, count, callback, state);
        }

        /// <summary>
        /// Ends the read.
        /// </summary>
        /// <param name="asyncResult">The async result.</param>
        /// <returns></returns>
        public override int EndRead(IAsyncResult asyncResult)
        {
            return base.EndRead(asyncResult);
        }

        /// <summary>
        /// Gets the available byte to read.
        /// </summary>
        public override int Available
        {
            get { return serial.BytesToRead; }
        }

        /// <summary>
        /// Reads a sequence of bytes from the stream and advances the position within the stream
        /// by the number of bytes read.
        /// </summary>
        /// <param name="buffer"> 
        /// An array of bytes. When this method returns, the buffer contains the specified byte array
        /// with the values between offset and (offset + count - 1) replaced by the bytes read from
        /// the current source.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in buffer at which to begin storing the data read from the
        /// current stream.
        /// </param>
        /// <param name="count">
        /// The maximum number of bytes to be read from the current stream.
        /// </param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes
        /// requested if that many bytes are not currently available, or zero (0) if the end of the
        /// stream has been reached.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The sum of offset and count is larger than the buffer length.
        /// </exception>
        /// <exception cref="ArgumentException">Buffer is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Offset or count is negative.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="ObjectDisposedException">Port not open</exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!serial.IsOpen)
            {
                throw new ObjectDisposedException("Port not open");
            }

            int read = 0;

            try
            {
                // This reads through SerialPort.Read, while Write goes through BaseStream.
                read = serial.Read(buffer, offset, count);

                // Observers are told only about bytes actually read. A zero-length result raises
                // no event.
                if (read > 0) OnDataRead(buffer, offset, read);

                return read;
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                UpdateState(CommunicationState.Faulted, ex);
                throw;
            }
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within
        /// this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">
        /// An array of bytes. This method copies count bytes from buffer to the current stream.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in buffer at which to begin copying bytes to the current stream.
        /// </param>
        /// <param name="count">
        /// The number of bytes to be written to the current stream.
        /// </param>
        /// <exception cref="ArgumentException">
        /// The sum of offset and count is greater than the buffer length.
        /// </exception>
        /// <exception cref="ArgumentNullException">Buffer is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Offset or count is negative.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="ObjectDisposedException">Port not open</exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!serial.IsOpen)
            {
                throw new ObjectDisposedException("Port not open");
            }

            // Bytes still queued from earlier writes are kept and go out first. Because there is
            // no timeout exemption here, a write timeout faults the stream.
            try
            {
                serialStream.Write(buffer, offset, count);
                OnDataWrite(buffer, offset, count);
            }
            catch (Exception ex)
            {
                UpdateState(CommunicationState.Faulted, ex);
                throw;
            }
        }

        #endregion
    }
}
