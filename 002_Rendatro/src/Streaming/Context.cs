/*
 * Pairs one request frame with its reply. The sender calls WaitForResponse, which blocks on a
 * ManualResetEvent for up to Timeout milliseconds, while the receiving side calls SetResponse or
 * SetReturn, each of which sets the event. ContextState records whether a reply arrived, the wait
 * timed out or some other result was set, and the two timestamps give the round-trip time.
 * Context<TResponse> stores the reply as a TResponse that wraps the received frame.
 */
using System;
using System.Threading;

namespace Rendatro.Streaming
{
    public abstract class ContextBase
    {
        /// <summary>
        /// Zlecenie
        /// </summary>
        public readonly RendatroFrame Request;

        public ContextBase(RendatroFrame request)
        {
            Request = request;
        }

        protected ContextState state = ContextState.Unknown;

        public void SetReturn(ContextState state)
        {
            this.state = state;
            // Also sets the event, so a waiting caller returns true with whatever state was passed
            // in.
            wait.Set();
        }

        /// <summary>
        /// Timeout w milisekundach
        /// </summary>
        protected int timeout = 500;

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Obsluga wykonania
        /// </summary>
        protected ManualResetEvent wait = new ManualResetEvent(false);

        public DateTime RequestTime { get; set; }
        public DateTime ResponseTime { get; protected set; }

        public TimeSpan TimeoutResult
        {
            // Example: RequestTime at tick 1,000,000 and ResponseTime at tick 2,200,000 give
            // 1,200,000 ticks, which is 120 ms.
            get { return TimeSpan.FromTicks(ResponseTime.Ticks - RequestTime.Ticks); }
        }

        public bool WaitForResponse()
        {
            // RequestTime is taken when the wait starts, so TimeoutResult measures from here, not
            // from the moment the request was sent.
            RequestTime = DateTime.Now;

            // The event is never reset in this class, so once it has been set, every later wait
            // returns true at once.
            bool waitResult = wait.WaitOne(timeout, false);

            if (!waitResult)
            {
                state = ContextState.RespondTimeout;
                ResponseTime = DateTime.Now;
            }

            return waitResult;
        }

        public ContextState ContextState
        {
            get { return state; }
        }

        public abstract bool SetResponse(RendatroFrame baseFrame);
    }

    public class Context<TResponse> : ContextBase where TResponse : ResponseBase
    {
        protected TResponse response;

        public Context(RendatroFrame request)
            : base(request)
        {
            ;
        }

        public override bool SetResponse(RendatroFrame baseFrame)
        {            
            try
            {
                response = default(TResponse);

                // TResponse needs a public parameterless constructor; without one CreateInstance
                // throws, SetResponse returns false, and the event is still set.
                TResponse result = Activator.CreateInstance<TResponse>();
                result.Base = baseFrame;
                response = result;

                state = ContextState.RespondExist;
                ResponseTime = DateTime.Now;

                return true;
            }
            catch (Exception) { return false; }
            finally { wait.Set(); }         
        }

        public bool IsResponseOK() 
        {
            if (response == null) return false;

            // False when no reply is stored or when the stored frame is not a response.
            IResponseState responseState = response.Base.AsResponse;
            return responseState != null && responseState.IsOK;
        }

        public TResponse Response
        {
            get { return response; }
        }
    }
}
