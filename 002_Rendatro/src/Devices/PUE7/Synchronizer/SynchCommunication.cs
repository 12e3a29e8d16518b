/*
 * Wraps a RendatroFrame reply in SynchResponse, which reads the command group, command, optional
 * parameter and response state from the frame. SynchContext, built from the request frame, gets
 * the reply through SetResponse and hands its state to waiting callers.
 */
using System;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Synchronizer
{
    public class SynchResponse : ResponseBase
    {
        public SynchResponse()
        {
        }

        /// <summary>
        /// Rejects request frames; only a frame whose AsResponse is set becomes Base.
        /// </summary>
        public SynchResponse(RendatroFrame response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            if (response.AsResponse == null)
                throw new FrameException(FrameError.Direction, "require response frame");

            Base = response;
        }

        // args
        public CommandGroup GroupCommand
        {
            get
            {
                // int.Parse throws when the field is not numeric, so non-numeric frames fail when
                // this is read, not when the response is built.
                return (CommandGroup)int.Parse(Base.Fields[0]);
            }
        }
        public SynchCommand Command
        {
            get
            {
                return (SynchCommand)int.Parse(Base.Fields[1]);
            }
        }
        public string Param
        {
            get
            {
                // With exactly three fields Param is null; with any other count of three or more,
                // field 2 is returned.
                if (Base.Fields.Length == 3)
                    return null;
                return Base.Fields[2];
            }
        }

        public SynchResponseState State
        {
            get
            {
                return (SynchResponseState)Base.AsResponse.Value;
            }
        }


        public override string ToString()
        {
            return String.Format("SynchResponse {0}; {1}", this.Command, this.State);
        }
    }
    public class SynchContext : Context<SynchResponse>
    {
        public SynchContext(RendatroFrame request)
            : base(request)
        {
        }

        public sealed override bool SetResponse(RendatroFrame baseFrame)
        {
            try
            {
                // Cleared first so that a frame that fails to parse leaves no earlier response
                // behind.
                response = null;
                response = new SynchResponse(baseFrame);

                state = ContextState.RespondExist;
                this.ResponseTime = DateTime.Now;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Signalled in finally, so a thread waiting on this context is released even when
                // the frame was rejected.
                wait.Set();
            }
        }

        public SynchResponseState ResponseState
        {
            get
            {
                // EX_NULL means no valid response has been stored, whether none arrived or the
                // frame failed to parse.
                if (response == null)
                    return SynchResponseState.EX_NULL;
                return Response.State;
            }
        }
    }
}
