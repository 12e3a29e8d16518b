/*
 * Runs a background loop that reads raw bytes from a ManagedStream into a buffer created by the
 * TransportProtocol. Packets handed to PacketReceived are turned into TMessage values by the
 * IMessageProvider, which raises MessageReceived or routes errors to Exceptions. Stream, Protocol
 * and MessageProvider must be set before Run, and their setters refuse changes while IsRunning is
 * true. Run validates and opens the stream, creates a fresh buffer and cancellation source, and
 * starts a long-running task; Stop cancels that source and can also close the stream. Send runs on
 * the caller's thread and writes packed messages straight to the stream, apart from the read loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Rendatro.Messaging2.Core;
using Rendatro.Streams;
using Rendatro.Utility;

namespace Rendatro.Messaging2
{
    /// <summary>
    /// Usługa Messaging2 służąca do obsługi magistrali danych 
    /// Stream za pomoca protokołu Protocol.
    /// </summary>
    /// <typeparam name="TMessage">
    /// Typ wiadomości uzyskiwanych z pakietów protokołu.
    /// </typeparam>
    public class MessageService<TMessage>
    {
        /// <summary>
        /// Wyjątek został zarejestrowany.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> Exceptions;

        /// <summary>
        /// Wiadomość została odebrana.
        /// </summary>
        public event MessageFlowEventHandler<TMessage> MessageReceived;

        /// <summary>
        /// Wiadomość została wysłana.
        /// </summary>
        public event MessageFlowEventHandler<TMessage> MessageSent;


        /// <summary>
        /// Stop cancels whatever source this field holds when it is called. Run stores a new source
        /// here before it starts the task.
        /// </summary>
        private CancellationTokenSource m_canceller = new CancellationTokenSource();
        private ManagedStream m_stream;
        private TransportProtocol m_protocol;
        /// <summary>
        /// This is replaced by a new buffer from the protocol on each Run and reset when the loop
        /// starts, so data from an earlier run is not kept.
        /// </summary>
        private TransportBuffer m_buffer;
        private IMessageProvider<TMessage> m_provider;
        private Task m_serviceTask;
        private int m_readTimeout =1000;
        private int m_writeTimeout =1000;

        private readonly object m_lock = new object();
        /// <summary>
        /// The task thread writes this flag and callers read it. It becomes true only when
        /// ServiceProcess starts, not when Run returns.
        /// </summary>
        private volatile bool m_isRunning = false;

        /// <summary>
        /// Leaves the stream, protocol and provider null, so they must be assigned through the
        /// properties before Run.
        /// </summary>
        public MessageService()
        {
        }

        public MessageService(TransportProtocol protocol, ManagedStream stream)
        {
            m_protocol = protocol;
            m_stream = stream;
        }

        /// <summary>
        /// Flow Magistrali danych.
        /// </summary>
        public ManagedStream Stream
        {
            get
            {
                return m_stream;
            }
            set
            {
                if (m_isRunning)
                    throw new InvalidOperationException(
                        "Nie mozna zmienic Stream podczas działającej uslugi.");
                m_stream = value;
            }
        }

        /// <summary>
        /// Protokół pakietów w transmisji.
        /// </summary>
        public TransportProtocol Protocol
        {
            get
            {
                return m_protocol;
            }
            set
            {
                if (m_isRunning)
                    throw new InvalidOperationException(
                        "Nie mozna zmienic Protocol podczas działającej uslugi.");
                m_protocol = value;
            }
        }

        /// <summary>
        /// Konwerter wiadomości Message.
        /// </summary>
        public IMessageProvider<TMessage> MessageProvider
        {
            get
            {
                return m_provider;
            }
            set
            {
                if (m_isRunning)
                    throw new InvalidOperationException(
                        "Nie mozna zmienic MessageProvider podczas działającej uslugi.");
                m_provider = value;
            }
        }

        /// <summary>
        /// Czas oczekiwania na wiadomość.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return m_readTimeout;
            }
            set
            {
                // TimeoutHelper rejects invalid values before they are stored. Unlike the other
                // setters, this one is allowed while the service runs.
                TimeoutHelper.ValidateTimeout(value);
                m_readTimeout = value;
            }
        }

        /// <summary>
        /// Czas oczekiwania na wysłanie danych.
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return m_writeTimeout;
            }
            set
            {
                TimeoutHelper.ValidateTimeout(value);
                m_writeTimeout = value;
            }
        }


        /// <summary>
        /// Sprawdza, czy usługa posiada instancję Stream gotową do użycia.
        /// </summary>
        protected virtual void ValidateStream()
        {
            // Sprawdzenie Stream.
            ManagedStream stream = m_stream;
            // The field is read once into a local, so both checks look at the same instance.
            if (stream == null)
                throw new ArgumentNullException("Stream", "Usługa wymaga instancji Stream.");
            // A closed stream is accepted as long as it can be reopened, because RunService opens
            // it if needed.
            if (!stream.IsOpen && !stream.CanReopen)
                throw new InvalidOperationException("Stream nie może być ponownie uaktywniony.");
        }

        /// <summary>
        /// Sprawdza, czy usługa posiada instancję Protocol.
        /// </summary>
        protected virtual void ValidateProtocol()
        {
            // Sprawdzenie Protocol.
            TransportProtocol protocol = m_protocol;
            if (protocol == null)
                throw new ArgumentNullException("Protocol", "Usługa wymaga instancji Protocol.");
        }

        /// <summary>
        /// Any exception here goes to OnException instead of reaching the buffer. That includes a
        /// null MessageProvider, a conversion failure, or a throwing MessageReceived subscriber.
        /// </summary>
        private void PacketReceived(TransportPacket packet)
        {
            try
            {
                TMessage message = m_provider.MessageFromBinary(
                    // Koncept segmentu eliminuje niepotrzebne kopiowanie tablic.
                    packet.Message.AsSegmentOf(packet));
                OnReceived(packet, message);
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }

        private void OnReceived(TransportPacket packet, TMessage message)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation. The error argument is always null here.
            MessageFlowEventHandler<TMessage> hmsg = MessageReceived;
            if (hmsg == null) return;
            hmsg(this, new MessageFlowEventArgs<TMessage>(packet, message, null));
        }

        private void OnSent(TransportPacket packet, TMessage message)
        {
            MessageFlowEventHandler<TMessage> hmsg = MessageSent;
            if (hmsg == null) return;
            hmsg(this, new MessageFlowEventArgs<TMessage>(packet, message, null));
        }

        private void OnException(Exception ex)
        {
            EventHandler<ExceptionEventArgs> hex = Exceptions;

            // Brak subskrybentów - wyjątek jest pomijany.
            if (hex == null) return;
            hex(this, new ExceptionEventArgs(ex));
        }

        private void ServiceProcess()
        {
            // read_bytes and buffer_ex are local to one run. The 8192-byte array is reused for
            // every read, so AppendValidated must take what it needs before the next Read.
            int read_bytes = 0;
            Exception buffer_ex = null;
            CancellationToken canceller = m_canceller.Token;
            byte[] data_receive = new byte[8192];
            SpinWait wait = new SpinWait();
            // The reset happens on the task thread, before IsRunning becomes true.
            m_buffer.Reset();
            m_isRunning = true;
            // The outer loop restarts the inner loop after an exception, so one failed read does
            // not end the service. Only cancellation or a closed stream ends it.
            while (!canceller.IsCancellationRequested && m_stream.IsOpen)
            {
                try
                {
                    while (!canceller.IsCancellationRequested && m_stream.IsOpen)
                    {
                        // Odczyt wszystkich wygenerowanych danych...
                        if (m_stream.Available < 1)
                        {

                        }
                        else
                        {
                            // Reading happens only when Available reports data, so Read is not
                            // called on an empty stream here.
                            read_bytes = m_stream.Read(data_receive, 0, data_receive.Length);
                            if (read_bytes > 0)
                            {
                                try
                                {
                                    // A buffer error is reported through Exceptions, and the loop
                                    // keeps reading the next chunk.
                                    m_buffer.AppendValidated(data_receive, 0, read_bytes);
                                }
                                catch (Exception InnerEx)
                                {
                                    buffer_ex = InnerEx;
                                    OnException(buffer_ex);
                                }
                            }
                        }
                        // Runs on every pass, with or without data, and yields the thread between
                        // polls of Available.
                        wait.SpinOnce();
                    }
                }
                catch (Exception ex)
                {
                    OnException(ex);
                }
            }
        }

        /// <summary>
        /// Pobiera status bieżący usługi.
        /// </summary>
        public TaskStatus Status
        {
            get
            {
                Task task = m_serviceTask;
                // Before the first Run there is no task, so Created is reported.
                return task != null ? task.Status : TaskStatus.Created;
            }
        }

        /// <summary>
        /// Pobiera true jeśli usługa uruchomiona.
        /// </summary>
        public bool IsRunning
        {
            get { return m_isRunning; }
        }

        public void Run()
        {
            RunService();
        }

        private void RunService()
        {
            // Order matters: the stream is checked and opened before the protocol is checked and
            // the buffer created, so a protocol error can leave the stream opened.
            ValidateStream();
            // Sprawdzenie Stream.
            if (!m_stream.IsOpen)
                m_stream.Open();
            // Sprawdzenie Protocol.
            ValidateProtocol();
            // Tworzenie bufora danych.
            m_buffer = m_protocol.CreateBuffer();
            // PacketReceived is registered as the consumer of the new buffer, which links decoded
            // packets to message conversion.
            m_buffer.RegisterConsumer(PacketReceived);
            // Uruchomienie usługi.
            m_canceller = new CancellationTokenSource();
            // The new source is stored before the task is built, so a Stop that comes after this
            // point cancels the current run. If the token is cancelled before Start, the task
            // never runs and ServiceCompleted still clears the flag.
            m_serviceTask = new Task(ServiceProcess,
                m_canceller.Token,
                TaskCreationOptions.LongRunning);
            // The continuation runs on any completion, including faulted or cancelled, so
            // IsRunning drops back to false unless a newer run has started.
            m_serviceTask.ContinueWith(ServiceCompleted,
                TaskContinuationOptions.ExecuteSynchronously);
            m_serviceTask.Start();
        }

        private void ServiceCompleted(Task t)
        {
            // Only the latest task may clear IsRunning, so an older task that finishes late does
            // not mark a newer run as stopped.
            if (t == m_serviceTask)
                m_isRunning = false;
        }

        /// <summary>
        /// Wszytko, co zostało pobrane z Magistrali znajduje sie w buforze - nadal mozna korzystac z usługi i protokołu do
        ///  przekodowania pozostałych danych
        /// </summary>
        /// <param name="closeStream">Jeśli true, to Magistrala Stream będzie zamknięta, zmienna usługi Stream pozostanie ustawiona</param>
        public virtual void Stop(bool closeStream)
        {
            // The stream is closed before cancelling, so the read loop can end either through
            // IsOpen or through the token.
            if (closeStream)
            {
                ManagedStream stream = m_stream;
                if (stream != null)
                    stream.Close();
            }
            CancellationTokenSource canceller = m_canceller;
            // Stopping a service that is already stopped, or was never run, only checks the
            // existing source and returns.
            if (canceller != null && !canceller.IsCancellationRequested)
            {
                try
                {
                    canceller.Cancel();
                }
                catch
                {
                    // Pomijanie.
                }
            }
        }

        public virtual void Stop()
        {
            Stop(false);
        }

        public void Send(TMessage message)
        {
            // Conversion, packing and the write run in that order on the caller's thread, without
            // checking IsRunning. MessageSent is raised only after Write returns, so a failed
            // write raises no event.
            if (message == null)
                throw new ArgumentNullException("message");
            ArraySegment<byte> segment = m_provider.MessageToBinary(message); ;
            TransportPacket packet = m_protocol.PackMessage(segment.Array);
            m_stream.Write(packet.Buffer, 0, packet.Buffer.Length);
            OnSent(packet, message);
        }

        public void Send(TransportPacket packet, int timeout = 1000)
        {
            // The whole packet buffer is written through the Stream property in one call, and no
            // MessageSent event is raised for it.
            Stream.Write(packet.Buffer, 0, packet.Buffer.Length);
        }

        public void Send(IReadableMessage message, int timeout = 1000)
        {

        }

        public void Exchange(IReadableMessage request, ref IWritableMessage response, 
            int timeout = 1000)
        {
            // Passes the request to the matching Send overload with the same timeout.
            this.Send(request, timeout);
        }

        public void Exchange(TransportPacket request, ref IWritableMessage response, 
            int timeout = 1000)
        {
            // Passes the packet to Send(TransportPacket, int) with the same timeout.
            this.Send(request, timeout);
        }

    }
}
