/*
 * Turns raw incoming bytes into text, collects it in one buffer, cuts out each complete frame
 * between a begin marker and an end marker, and parses it. Each parsed frame goes to the Request,
 * Response or FrameCorrupted event depending on its route direction and whether it carries a
 * state. Byte, frame and corrupted-frame counters are kept in one shared statistics object, which
 * is reported after each change. Sending encodes a frame with the same encoding as receiving,
 * waits on a queue event, and hands the bytes to the StreamOut delegate. Event subscription is
 * lock-free, and FrameException lets subscribers turn off parse exceptions.
 */
using System;
using System.Text;
using Rendatro.Traffic.Core;
using System.Threading;


namespace Rendatro.Traffic
{
	/// <summary>
	/// klasa która odpowiada za obsługę dostarczania pakietów i odbioru w określonej chwili czasu. Obsługuje również wysyłanie pakietów i odbiór pakietów
	/// </summary>
	public class Exchange : ISetResponse
	{

		#region Private Types

		#endregion

		#region Private Fields

		 /// <summary>
		 /// Backing delegates for the public events. They change only through compare-and-swap in
		 /// the accessors and are null while nobody is subscribed, which is why every raiser checks
		 /// for null first.
		 /// </summary>
		 private InBufferLengthLimitEventHandler m_InBufferLengthLimit;
		 private EventHandler<BufferIOEventArgs> m_StreamInOccurred;
		 private EventHandler<BufferIOEventArgs> m_StreamOutOccurred;
		 private EventHandler<BufferChangeEventArgs> m_BufferChanged;
		 private EventHandler<StatisticsEventArgs> m_StatisticsChanged;
		 private FrameCorruptedEventHandler m_FrameCorrupted;
		 private FrameHandlingEventHandler m_FrameHandling;
		 private EventHandler<ResponseEventArg> m_Response;
		 private EventHandler<RequestEventArg> m_Request;

		#endregion

		#region Protected Fields

		/// <summary>
		/// Output delegate: it receives the encoded bytes and returns whether they were written.
		/// Send and InternalStreamOut call it without a null check.
		/// </summary>
		protected StreamIOHandler streamOut;
		/// <summary>
		/// Holds decoded text until a full frame is present. It is read and trimmed under
		/// syncStreamIn by StreamIn and ClearBuffer.
		/// </summary>
		protected StringBuilder buffer = new StringBuilder();
		/// <summary>
		/// One shared instance that is updated in place and passed as-is to each StatisticsChanged
		/// listener, so listeners see later counts too.
		/// </summary>
		protected StatisticsEventArgs statistics = new StatisticsEventArgs();

		#endregion

		#region Private Nested Classes

		#endregion

		#region Protected Events

		#endregion

		#region Private Fields


		/// <summary>
		/// Created signaled, so the first WaitOne returns at once. Being an AutoResetEvent, each
		/// successful wait resets it again.
		/// </summary>
		private AutoResetEvent queueWaiting = new AutoResetEvent(true);
		/// <summary>
		/// The sum is 358, used as milliseconds for the queue wait in InternalStreamOut.
		/// </summary>
		private int queueLifeTime = 100 + 50 + 8 + 100;
		private int defaultResponseTimeout = 1000;
		/// <summary>
		/// Compared against the buffer's character count, not a byte count.
		/// </summary>
		private uint inBufferSizeLimit = 1000000;
		/// <summary>
		/// Guards the buffer so only one thread appends to it, parses it or clears it at a time.
		/// </summary>
		private object syncStreamIn = new object();

		#endregion

		#region Structors

		public Exchange() : this(null)
		{
		}
		public Exchange(StreamIOHandler streamOut)
		{
			this.StreamOut = streamOut;
		}

		#endregion

		#region Public Events

		public event InBufferLengthLimitEventHandler InBufferLengthLimit
		{
			// Lock-free subscribe. It reads the current delegate, builds a combined one, and swaps
			// it in only if the field still holds the value it read. If another thread changed the
			// field in between, CompareExchange returns that newer value and the loop retries with
			// it.
			add
			{
				InBufferLengthLimitEventHandler originalValue;
				InBufferLengthLimitEventHandler compareValue;
				originalValue = m_InBufferLengthLimit;
				do
				{
					compareValue = originalValue;
					InBufferLengthLimitEventHandler newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_InBufferLengthLimit, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			// Same retry loop as add. When the last handler is removed, delegate subtraction
			// leaves the field null.
			remove
			{
				InBufferLengthLimitEventHandler originalValue;
				InBufferLengthLimitEventHandler compareValue;
				originalValue = m_InBufferLengthLimit;
				do
				{
					compareValue = originalValue;
					InBufferLengthLimitEventHandler newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_InBufferLengthLimit, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<BufferIOEventArgs> StreamInOccurred
		{
			add
			{
				EventHandler<BufferIOEventArgs> originalValue;
				EventHandler<BufferIOEventArgs> compareValue;
				originalValue = m_StreamInOccurred;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferIOEventArgs> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_StreamInOccurred, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<BufferIOEventArgs> originalValue;
				EventHandler<BufferIOEventArgs> compareValue;
				originalValue = m_StreamInOccurred;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferIOEventArgs> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_StreamInOccurred, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<BufferIOEventArgs> StreamOutOccurred
		{
			add
			{
				EventHandler<BufferIOEventArgs> originalValue;
				EventHandler<BufferIOEventArgs> compareValue;
				originalValue = m_StreamOutOccurred;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferIOEventArgs> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_StreamOutOccurred, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<BufferIOEventArgs> originalValue;
				EventHandler<BufferIOEventArgs> compareValue;
				originalValue = m_StreamOutOccurred;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferIOEventArgs> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_StreamOutOccurred, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<BufferChangeEventArgs> BufferChanged
		{
			add
			{
				EventHandler<BufferChangeEventArgs> originalValue;
				EventHandler<BufferChangeEventArgs> compareValue;
				originalValue = m_BufferChanged;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferChangeEventArgs> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_BufferChanged, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<BufferChangeEventArgs> originalValue;
				EventHandler<BufferChangeEventArgs> compareValue;
				originalValue = m_BufferChanged;
				do
				{
					compareValue = originalValue;
					EventHandler<BufferChangeEventArgs> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_BufferChanged, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<StatisticsEventArgs> StatisticsChanged
		{
			add
			{
				EventHandler<StatisticsEventArgs> originalValue;
				EventHandler<StatisticsEventArgs> compareValue;
				originalValue = m_StatisticsChanged;
				do
				{
					compareValue = originalValue;
					EventHandler<StatisticsEventArgs> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_StatisticsChanged, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<StatisticsEventArgs> originalValue;
				EventHandler<StatisticsEventArgs> compareValue;
				originalValue = m_StatisticsChanged;
				do
				{
					compareValue = originalValue;
					EventHandler<StatisticsEventArgs> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_StatisticsChanged, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event FrameCorruptedEventHandler FrameCorrupted
		{
			add
			{
				FrameCorruptedEventHandler originalValue;
				FrameCorruptedEventHandler compareValue;
				originalValue = m_FrameCorrupted;
				do
				{
					compareValue = originalValue;
					FrameCorruptedEventHandler newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_FrameCorrupted, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				FrameCorruptedEventHandler originalValue;
				FrameCorruptedEventHandler compareValue;
				originalValue = m_FrameCorrupted;
				do
				{
					compareValue = originalValue;
					FrameCorruptedEventHandler newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_FrameCorrupted, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event FrameHandlingEventHandler FrameHandling
		{
			add
			{
				FrameHandlingEventHandler originalValue;
				FrameHandlingEventHandler compareValue;
				originalValue = m_FrameHandling;
				do
				{
					compareValue = originalValue;
					FrameHandlingEventHandler newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_FrameHandling, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				FrameHandlingEventHandler originalValue;
				FrameHandlingEventHandler compareValue;
				originalValue = m_FrameHandling;
				do
				{
					compareValue = originalValue;
					FrameHandlingEventHandler newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_FrameHandling, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<ResponseEventArg> Response
		{
			add
			{
				EventHandler<ResponseEventArg> originalValue;
				EventHandler<ResponseEventArg> compareValue;
				originalValue = m_Response;
				do
				{
					compareValue = originalValue;
					EventHandler<ResponseEventArg> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_Response, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<ResponseEventArg> originalValue;
				EventHandler<ResponseEventArg> compareValue;
				originalValue = m_Response;
				do
				{
					compareValue = originalValue;
					EventHandler<ResponseEventArg> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_Response, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}
		public event EventHandler<RequestEventArg> Request
		{
			add
			{
				EventHandler<RequestEventArg> originalValue;
				EventHandler<RequestEventArg> compareValue;
				originalValue = m_Request;
				do
				{
					compareValue = originalValue;
					EventHandler<RequestEventArg> newValue = compareValue + value;
					originalValue = Interlocked.CompareExchange(ref m_Request, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
			remove
			{
				EventHandler<RequestEventArg> originalValue;
				EventHandler<RequestEventArg> compareValue;
				originalValue = m_Request;
				do
				{
					compareValue = originalValue;
					EventHandler<RequestEventArg> newValue = compareValue - value;
					originalValue = Interlocked.CompareExchange(ref m_Request, newValue, compareValue);
				} while (!(originalValue == compareValue));
			}
		}

		#endregion

		#region Properties

		public StreamIOHandler StreamOut
		{
			get { return streamOut; }
			set { streamOut = value; }
		}

		public StatisticsEventArgs Statistics
		{
			get { return statistics; }
		}

		public int InBufferLength
		{
			get { return this.buffer.Length; }

		}

		public uint InBufferSizeLimit
		{
			get { return inBufferSizeLimit; }
			set { inBufferSizeLimit = value; }
		}

		public int QueueLifeTime
		{
			get { return queueLifeTime; }
			set
			{
                // Any negative value becomes -1, which WaitOne treats as an infinite wait.
                if (value < 0) value = -1;
				queueLifeTime = value;
			}
		}
        public int DefaultResponseTimeout
        {
            get { return defaultResponseTimeout; }
            set
            {
                // Values below 1 become 0. For example, -5 is stored as 0.
                if (value < 1) value = 0;
                defaultResponseTimeout = value;
            }
        }


		#endregion

		#region Public Methods
		/// <summary>
		/// metoda która wstawia do bufora wejściowego pakiet danych przychodzących. Teoretycznie wszystkie dane ze streamu powinny
		/// w ten sposób być przekazywane do buffora
		/// </summary>
		/// <param name="buffer">tablica bajtów do przepakietowania</param>
		public bool StreamIn(byte[] buffer)
		{
            // The whole decode-and-parse pass runs under the lock, so chunks from different
            // threads are never interleaved in the buffer.
            lock (syncStreamIn)
            {
                // Null or empty input returns false before any statistics or events, so it is not
                // counted as input.
                if (buffer == null || buffer.Length < 1)
                {
                    return false;
                }

                // Bytes are counted and reported before decoding, even if the buffer limit later
                // discards them.
                this.OnStreamInOccurred(buffer);

                // Each chunk is decoded on its own with Frame.StringEncoding, and its text is
                // appended to the buffer.
                this.InternalStreamInProcess(Rendatro.Traffic.Core.Frame.StringEncoding.GetString(buffer));

                return true;
            }

		}

		private void InternalStreamInProcess(string data)
		{
            // Saved so BufferChanged can report the length from before the append.
            int bufferLengthOld = this.buffer.Length;
            // Example: with the default limit of 1000000, a buffer of 999990 characters plus 20
            // new ones needs 1000010, which is over the limit. Handlers are then asked whether to
            // allow it.
            if (this.buffer.Length + data.Length > this.InBufferSizeLimit)
            {
                // Without subscribers, or when no handler sets handled, both the pending buffer
                // and the new data are thrown away.
                if (!OnInBufferLengthLimit_Allow(this.buffer.Length + data.Length, this.buffer.Length))
                {
                    ClearBuffer();
                    return;
                }
               
            }
            try
            {
                this.buffer.Append(data);
            }
            catch
            {
                // If the append throws, the old contents are dropped and the append is tried once
                // more on an empty buffer.
                this.ClearBuffer();
                try
                {
                    this.buffer.Append(data);
                }
                catch
                {
                    // If the second append also fails, the data is lost with no event raised.
                    return;
                } 
            }
            
			OnBufferChanged(bufferLengthOld);
            // Each pass takes out at most one frame and then looks again, so one chunk can yield
            // several frames or none.
            while (true)
            {
                if (this.buffer.Length == 0) return;

                bufferLengthOld = this.buffer.Length;
                // The buffer is copied to a string to search for markers; removals are done on the
                // builder itself.
                string bufferData = this.buffer.ToString();
                int beginIndex = bufferData.IndexOf(FrameMarkers.BeginOfFrame.Char);
                // Without a begin marker nothing in the buffer can start a frame, so everything,
                // including any end markers, is discarded.
                if (beginIndex < 0)
                {
                    // skoro nie mamy znaku  'stx' to nie ma się czego spodziewać po danych w buforze! i na pewno nie będzie można ich przetworzyć
					ClearBuffer();
                    break; // danych tak czy siak nie da się przetworzyć więc czyścimy
                }

                int endIndex = bufferData.IndexOf(FrameMarkers.EndOfFrame.Char);
                // A begin marker with no end yet means a partial frame, so the text stays in the
                // buffer for the next chunk.
                if (endIndex < 0)
                {
                    break;
                }

                // Example, with S as the begin marker and E as the end marker: the buffer "aESbcE"
                // gives begin 2 and end 1. Removing 2 characters leaves "SbcE". The next pass gets
                // begin 0 and end 3, and the frame "SbcE" is cut out.
                if (endIndex < beginIndex)
                {
                    this.buffer.Remove(0, beginIndex);
					OnBufferChanged(bufferLengthOld);
                    continue;
                }

                // The frame text includes both markers.
                string frame = this.buffer.ToString(beginIndex, endIndex - beginIndex + 1);
                // Removes everything up to and including the end marker, so any text before the
                // begin marker is dropped as well.
                this.buffer.Remove(0, endIndex + 1);
				OnBufferChanged(bufferLengthOld);

                // Runs while the lock is still held, so frame handlers work on the thread that
                // called StreamIn.
                this.InternalFrameInProcess(frame);

            }
		}

		private void InternalFrameInProcess(string frameData)
		{
            // If Frame.Create throws, frame stays null. ReThrow only runs the ThrowingException
            // handlers and returns a flag, so the text is then reported as corrupted.
            Frame frame = null;
            try
            {
                frame = Frame.Create(frameData);
            }
            catch (Exception ex)
            {
               FrameException.ReThrow(ex);
            }
            if (frame == null) 
            {
                // frameData is corrupted
                OnFrameCorrupted(frameData, null); 
                return;
                
            };


            try
            {
                // If the increment throws, the counter restarts at 0.
                this.Statistics.InputFrames += 1;
            }
            catch
            {
                this.Statistics.InputFrames = 0;
            }

            OnStatisticsChanged();

            // When any FrameHandling subscriber claims the frame, it is disposed here and never
            // reaches Request or Response.
            if (OnFrameHandling_Handled(frame))
            {
                frame.Dispose();
                return;
            }

            // A request must carry no state and a response must carry one. Any other mix, such as
            // a request with a state, falls through to FrameCorrupted.
            if (frame.Route.Direction == FrameDirection.Request & frame.State == null)
            {
                this.InternalRequestInProcess(frame);
            }

            else if (frame.Route.Direction == FrameDirection.Response & !(frame.State == null))
            {
                this.InternalResponseInProcess(frame);
            }

            else 
            {
                // frameData is corrupted
                OnFrameCorrupted(frameData, frame);

            };


		}

	   private void InternalRequestInProcess(Frame frame)
		{
            this.OnRequest(frame);
		}

		private void InternalResponseInProcess(Frame frame)
		{
            this.OnResponse(frame);
		}



		/// <summary>
		/// Returns false only for a null frame. Otherwise it returns what the one-argument
		/// InternalStreamOut returns, which is always true.
		/// </summary>
		public bool Send(Frame frame)
		{
			if (frame == null) return false;
			var coder = Frame.StringEncoding;
			byte[] data = coder.GetBytes(frame.GetContent());
            return InternalStreamOut(data);
		}


        protected internal bool InternalStreamOut(byte[] buffer)
        {
            // Uses defaultResponseTimeout as the timeout argument and ignores the ContextStates
            // result.
            InternalStreamOut(buffer, this.defaultResponseTimeout);
            return true;
        }

        protected internal ContextStates InternalStreamOut(byte[] buffer, int timeout)
        {
            if (buffer == null || buffer.Length < 1)
            {
                // dane nie zostały wysłane
            }

            // Output bytes and one output frame are counted before the queue wait and before the
            // StreamOut delegate runs.
            this.OnStreamOutOccurred(buffer);



            if (streamOut == null)
            {
                // nie widzę sensu ówczesnego wychodzenia, obsługa wysłania danych powinna to dobrze sprawdzić
            }

            // The result of the wait is not checked, so sending goes on whether or not the event
            // was signaled within QueueLifeTime.
            if (!queueWaiting.WaitOne(this.QueueLifeTime, false))
            {
                // obsługa timeout-u ?
            }

            if (!StreamOut(buffer))
            {
            }

            // Always reports Unknown, whatever the delegate returned.
            return ContextStates.Unknown;

        }


		#endregion

		#region ISetResponse Members

		/// <summary>
		/// Returns Unknown without using its arguments; the four-argument overload below does the
		/// same.
		/// </summary>
		public ContextStates SetResponse(long address, Header header, State state)
		{
			return ContextStates.Unknown;
		}

		public ContextStates SetResponse(long address, Header header, State state, Core.BodyContent body)
		{
			return ContextStates.Unknown;
		}
		#endregion

		#region Protected Methods


		protected virtual void OnStreamInOccurred(byte[] newData)
		{
            try
            {
                // Counts bytes using LongLength. If the addition throws, the total restarts at 0.
                this.Statistics.InputBytes += newData.LongLength;
            }
            catch
            {
                this.Statistics.InputBytes = 0;
            }

            OnStatisticsChanged();

            // Listeners get the raw, undecoded bytes.
            if (m_StreamInOccurred != null) m_StreamInOccurred(this, new BufferIOEventArgs(newData));
		}

		protected virtual void OnStreamOutOccurred(byte[] outData)
		{

            try
            {
                // Each call to this method counts as one output frame as well as its bytes.
                this.statistics.OutputBytes += outData.LongLength;
            }
            catch
            {
                Statistics.OutputBytes = 0;
            }
            try
            {
                this.statistics.OutputFrames += 1;
            }
            catch
            {
                Statistics.OutputFrames = 0;
            }
            
            this.OnStatisticsChanged();
			
            if (m_StreamOutOccurred != null) m_StreamOutOccurred(this, new BufferIOEventArgs(outData));
		}

		protected virtual bool OnInBufferLengthLimit_Allow(Int32 requiredLength, Int32 pendingLength)
        {
            // With no subscribers it returns false, which makes the caller clear the buffer.
            if (m_InBufferLengthLimit == null) return false;
            bool isHandled = false;
            bool forceBufferClear = false;
            // Handlers run one by one and share the ref flag, so each sees what the previous one
            // left. Once any handler sets it, the result stays true. Example: A sets true, B
            // resets it to false, and the method still returns true.
            foreach (InBufferLengthLimitEventHandler handler in m_InBufferLengthLimit.GetInvocationList())
            {
                handler(requiredLength, pendingLength, ref isHandled);
                if (isHandled) forceBufferClear = true;
            }

            return forceBufferClear;

		}

		/// <summary>
		/// Same rule as the buffer-limit check. Any handler that sets handled makes the result
		/// true, and with no subscribers the result is false.
		/// </summary>
		protected virtual bool OnFrameHandling_Handled(Frame frame)
		{
            if (m_FrameHandling == null) return false;
            bool handled = false;
            bool forceFrameDispose = false;
            foreach (FrameHandlingEventHandler handler in m_FrameHandling.GetInvocationList())
            {
                handler(frame, ref handled);
                if (handled) forceFrameDispose = true;
            }

            return forceFrameDispose;
		}

		protected virtual void OnStatisticsChanged()
		{
            if (m_StatisticsChanged == null) return;
            // Passes the shared statistics object itself, not a copy.
            m_StatisticsChanged(this, Statistics);

		}

		protected virtual void OnBufferChanged(Int32 oldLength)
		{
            if (m_BufferChanged == null) return;
            // No event when the length is unchanged, such as clearing a buffer that is already
            // empty.
            if (oldLength == this.buffer.Length) return;
            m_BufferChanged(this, new BufferChangeEventArgs(oldLength, buffer.Length));

		}

		protected virtual void OnFrameCorrupted(string corrupted, Frame frame)
		{
            // Subscribers get the raw frame text, plus the parsed frame when parsing succeeded, or
            // null when it did not.
            if (m_FrameCorrupted != null) m_FrameCorrupted(corrupted, frame);

            // Counted after the handlers run, and counted whether or not anyone is subscribed.
            this.statistics.InputCorruptedFrames += 1;
            this.OnStatisticsChanged();
		}

		protected virtual void OnRequest(Frame frame)
		{
            if (m_Request == null) return;
            // Passes this exchange as the last argument, along with the frame's route, header and
            // body.
            m_Request(this, new RequestEventArg(frame.Route, frame.Header, frame.Body, this));
		}

		protected virtual void OnResponse(Frame frame)
		{
            if (m_Response == null) return;
            // Responses carry the frame's state in place of the exchange.
            m_Response(this, new ResponseEventArg(frame.Route, frame.Header, frame.Body, frame.State));
		}

		#endregion
		#region Public Methods
		/// <summary>
		/// Length is captured and the change raised inside the lock, as StreamIn does, so another
		/// thread appending cannot change the lengths listeners are given.
		/// </summary>
		public virtual void ClearBuffer()
		{
            lock (syncStreamIn)
            {
				int oldLength=this.buffer.Length;
                // Setting Length to 0 empties the existing builder rather than creating a new one.
                this.buffer.Length = 0;

				OnBufferChanged(oldLength);
            }
		}
		#endregion
	}

    /// <summary>
    /// Base exception type for all Frame exceptions. Enables the ability to stop throwing of certian exceptions.
    /// </summary>
    public class FrameException : ArgumentException
    {
        #region Throw Settings & Handling

        /// <summary>
        /// Handlers set handled to true to stop a frame exception from being thrown.
        /// </summary>
        public delegate void FrameExceptionHandler(Exception ex, ref bool handled);

        public static event FrameExceptionHandler ThrowingException;
        static FrameException()
        {
            // Throwing starts enabled for every type that uses FrameException.
            EnabledThrowing = true;
        }

        protected static bool OnThrowHandled(Exception ex)
        {
            // Same shared ref-flag rule as the Exchange hooks: any handler that sets the flag
            // makes the result true.
            if (ThrowingException == null) return false;
            bool isHandled = false;
            bool forceThrowSuppress = false;
            foreach (FrameExceptionHandler handler in ThrowingException.GetInvocationList())
            {
                handler(ex, ref isHandled);
                if (isHandled) forceThrowSuppress = true;
            }

            return forceThrowSuppress;
        }

        /// <summary>
        /// The debugger does not step into this method.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static bool ReThrow(Exception ex)
        {
            // The non-short-circuit & means the handlers always run, even when EnabledThrowing is
            // false. The result is true only if throwing is enabled and no handler suppressed it.
            return EnabledThrowing & !OnThrowHandled(ex);
        }
        /// <summary>
        /// Enable or disable Frame exceptions.
        /// </summary>
        public static bool EnabledThrowing { get; set; }

        #endregion

        /// <summary>
        /// The error which occured to throw this exception. Use this to determine which section of parsing the error occured in.
        /// </summary>
        public FrameError Error { get { return error; } }
        /// <summary>
        /// Every constructor overwrites this value with its own error argument.
        /// </summary>
        private FrameError error = FrameError.ArgumentIsNull;

        /// <summary>
        /// Create a new Frame exception of the specified error type.
        /// </summary>
        /// <param name="error"></param>
        public FrameException(FrameError error)
        {
            this.error = error;
        }
        /// <summary>
        /// Create a new Frame exception of the specified error type, with the specified message.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        public FrameException(FrameError error, string message) : base(message)
        {
            this.error = error;
        }
        /// <summary>
        /// Create a new Frame exception of the specified error type, with the specified message and parameterName.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        /// <param name="paramName"></param>
        public FrameException(FrameError error, string message, string paramName) : base(message, paramName)
        {
            this.error = error;
        }
        /// <summary>
        /// Create a new Frame exception of the specified error type, with the specified message, paramterName, and innerException.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        /// <param name="paramName"></param>
        /// <param name="innerException"></param>
        public FrameException(FrameError error, string message, string paramName, Exception innerException)
            : base(message, paramName, innerException)
        {
            this.error = error;
        }
    }
}
