using System;
using System.Threading;
using Rendatro.Utility;

namespace Rendatro.Messaging
{
    /// <summary>
    /// Zawiera informację o wyniku odbioru wiadomości.
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    public class MessageReceiving<TResult>
    {
        /// <summary>
        /// Set exactly once, by SetCompleted; every completion check reads this event.
        /// </summary>
        private volatile ManualResetEventSlim _completionEvent;
        private TResult _result;
        private volatile ExchangingStatus _status = ExchangingStatus.Created;
        private DateTime? _completionTime;
        private Exception _exception;
        private Timer _maxTimeout;
        Action _completionCallback;

        internal MessageReceiving(Action completionCallback = null)
        {
            _completionCallback = completionCallback;
            _completionEvent = new ManualResetEventSlim();
        }

        internal bool WaitMaxTimeout(int millisecondsTimeout)
        {
            TimeoutHelper.ValidateTimeout(millisecondsTimeout);

            // Nothing is started if the operation has already finished or the timeout is zero or
            // negative (including -1); the return value says whether a timer was armed.
            if (_completionEvent.IsSet || millisecondsTimeout <= 0)
                return false;

            // Re-arming replaces any earlier timer.
            if (_maxTimeout != null)
            {
                _maxTimeout.Dispose();
            }

            if(_status == ExchangingStatus.Created)
                _status = ExchangingStatus.WaitingForCompletion;

            // The timer is created stopped and then started, so the _maxTimeout field is assigned
            // before the callback can run.
            _maxTimeout = new Timer(MaxTimeoutCallback, null, -1, -1);
            _maxTimeout.Change(millisecondsTimeout, -1);

            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread; it has no effect if the operation has already completed.
        /// </summary>
        private void MaxTimeoutCallback(object state)
        {
            SetCompleted(ExchangingStatus.TimedOut);
        }

        /// <summary>
        /// Oczekuje bez ograniczenia czasu na zakończenie odbioru wiadomości.
        /// </summary>
        /// <returns></returns>
        public ExchangingStatus Wait()
        {
            return Wait(-1);
        }

        /// <summary>
        /// Oczekuje na zakończenie odbioru wiadomości przez podany czas.
        /// </summary>
        /// <param name="millisecondsTimeout">Czas w milisekundach</param>
        /// <returns></returns>
        public ExchangingStatus Wait(int millisecondsTimeout)
        {
            if (_completionEvent.IsSet)
                return _status;

            TimeoutHelper.ValidateTimeout(millisecondsTimeout);
            // The return value is ignored; the event is checked again because completion can race
            // with the end of the wait.
            bool hasSignaled = _completionEvent.Wait(millisecondsTimeout, default(CancellationToken));

            if (_completionEvent.IsSet)
                return _status;
            else
            {
                // A caller's wait running out ends the whole operation as TimedOut, not just this
                // wait.
                SetCompleted(ExchangingStatus.TimedOut);
                return _status;
            }
        }

        /// <summary>
        /// Zwraca wynik odebrania wiadomości.
        /// </summary>
        public TResult Result
        {
            get
            {
                if (_completionEvent.IsSet)
                    return this._result;

                // Blocks with no time limit until completion.
                this.Wait();
                return this._result;
            }
        }

        /// <summary>
        /// Zwraca status operacji.
        /// </summary>
        public ExchangingStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli operacja odbioru zakończyła się.
        /// </summary>
        public bool IsCompleted
        {
            get { return _completionEvent.IsSet; }
        }

        /// <summary>
        /// Zwraca czas zakończenia operacji. Jeśli nie podjęto operacji, zwracana jest wartość null.
        /// </summary>
        public DateTime? CompletionTime
        {
            get
            {
                return _completionTime;
            }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli operacja odbioru zakończyłą się tym, że czas operacji przekroczył maksymalny czas oczekiwania.
        /// </summary>
        public bool IsTimedOut
        {
            get { return _status == ExchangingStatus.TimedOut; }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli operacja zakończyła się tym, że urządzenie poinformowało o niepowodzeniu werfykcji wiadomości.
        /// </summary>
        public bool IsFaulted
        {
            get { return _status == ExchangingStatus.Faulted; }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli operacja odbioru została anulowana, gdyż poprzedzająca operacja zapisu zakończyłą się błędem.
        /// </summary>
        public bool IsCanceled
        {
            get { return _status == ExchangingStatus.Canceled; }
        }

        /// <summary>
        /// Zwraca okreslenie błędu odbioru, z którym zakończyła się operacja (odpowiednia gdy <see cref="IsFaulted"/> ustawione jest jako <value>true</value>.
        /// </summary>
        public AggregateException Exception
        {
            get
            {
                AggregateException result = null;

                // A new wrapper is built on every read.
                if (_exception != null)
                    result = new AggregateException(_exception);

                return result;
            }
        }

        internal bool TrySetResult(TResult result)
        {
            // The result is stored before completion is attempted; if the operation has already
            // completed, the value is overwritten but the status is not changed.
            _result = result;
            SetCompleted(ExchangingStatus.CompletedSuccessfully);

            return _status == ExchangingStatus.CompletedSuccessfully;
        }

        internal bool TrySetCanceled()
        {
            SetCompleted(ExchangingStatus.Canceled);
            return _status == ExchangingStatus.Canceled;
        }

        internal bool TrySetTimedOut()
        {
            SetCompleted(ExchangingStatus.TimedOut);
            return _status == ExchangingStatus.TimedOut;
        }

        internal bool TrySetException(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // The exception is stored only if this call is the one that completes the operation.
            if (!_completionEvent.IsSet)
                SetCompleted(ExchangingStatus.Faulted, exception);

            return _status == ExchangingStatus.Faulted;
        }

        private void SetCompleted(ExchangingStatus status, Exception exception = null)
        {
            // Any pending timeout is stopped on every completion attempt, including a repeated
            // one.
            if (_maxTimeout != null)
                _maxTimeout.Dispose();

            lock (_completionEvent)
            {
                // Only the first completion counts; later calls change neither the status nor the
                // time.
                if (_completionEvent.IsSet)
                    return;

                _status = status;
                _exception = exception;
                _completionTime = DateTime.Now;
                // Status, exception and time are set before the event is signalled, so a waiter
                // that wakes up sees their final values.
                _completionEvent.Set();
            }

            if (_completionCallback == null)
                return;

            // Runs on the thread that completed the operation, which may be the timer thread.
            _completionCallback();
        }
    }
}
