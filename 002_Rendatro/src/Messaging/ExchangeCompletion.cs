using System;
using Rendatro.Utility;

namespace Rendatro.Messaging
{
    /// <summary>
    /// Określa stan wyniku wysłania i odebrania wiadomości
    /// </summary>
    /// <typeparam name="TMessage"></typeparam>
    public class ExchangeCompletion<TMessage>
    {
        /// <summary>
        /// Obiekt zawierający rezultat operacji zapisu wiadomości do urządzenia.
        /// </summary>
        public readonly MessageSending<TMessage> SendingResults;

        /// <summary>
        /// Obiekt zawierający wynik operacji odbioru wiadomości od urządzenia.
        /// </summary>
        public readonly MessageReceiving<TMessage> ReceivingResults;
        /// <summary>
        /// Milliseconds to wait for a reply, counted only once sending has succeeded.
        /// </summary>
        private int maxRecvTimeout;

        internal ExchangeCompletion(TMessage messageToSend, int maxRecvTimeout)
        {
            this.maxRecvTimeout = maxRecvTimeout;

            // The callback ties the two phases together: a failed send cancels the receive, and a
            // successful send starts the receive timeout.
            SendingResults = new MessageSending<TMessage>(messageToSend, SendingCompletedCallback);
            ReceivingResults = new MessageReceiving<TMessage>();
        }

        /// <summary>
        /// Zwraca czas nadawania i odbioru wiadomości.
        /// </summary>
        public TimeSpan CompletionTime
        {
            get
            {
                // Both times are needed; until then the value is InfiniteTimeSpan, not zero.
                if (SendingResults.CompletionTime != null && ReceivingResults.CompletionTime != null)
                    return ((DateTime)ReceivingResults.CompletionTime).Subtract((DateTime)SendingResults.CompletionTime);
                else
                    return TimeoutHelper.InfiniteTimeSpan;
            }
        }

        void SendingCompletedCallback()
        {
            if (SendingResults.Status != ExchangingStatus.CompletedSuccessfully)
            {
                // A reply cannot follow a failed send, so waiting for one would be pointless.
                ReceivingResults.TrySetCanceled();
            }
            else
                ReceivingResults.WaitMaxTimeout(maxRecvTimeout);
        }

        /// <summary>
        /// Zwraca wartość true, jeśli wszystkie operacje zakończyły się.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return SendingResults.IsCompleted && ReceivingResults.IsCompleted;
            }
        }

        /// <summary>
        /// Zwraca wartość true, jeśli wszystke operacje zakończyły się powodzeniem.
        /// </summary>
        public bool IsCompletedSuccessfully
        {
            get
            {
                return SendingResults.Status == ExchangingStatus.CompletedSuccessfully && ReceivingResults.Status == ExchangingStatus.CompletedSuccessfully;
            }
        }

        /// <summary>
        /// Próbuje pobrać odpowiedź od urządzenia.
        /// </summary>
        /// <returns>Odpowiedź od urządzenia</returns>
        public TMessage TryGetResponse()
        {
            // -1 waits with no time limit.
            return TryGetResponse(-1);
        }

        /// <summary>
        /// Próbuje pobrać odpowiedź od urządzenia.
        /// </summary>
        /// <param name="millisecondsTimeout">Czas oczekiwania</param>
        /// <returns>Odpowiedź od urządzenia</returns>
        public TMessage TryGetResponse(int millisecondsTimeout)
        {
            // If this wait runs out, Wait marks the receive as TimedOut, so Result below is the
            // default value.
            ReceivingResults.Wait(millisecondsTimeout);
            return ReceivingResults.Result;
        }
    }
}
