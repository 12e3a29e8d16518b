/*
 * Waits for a device database reply and stores it as a DatabaseResponse, so a frame that is not a
 * response is rejected instead of being wrapped as the generic Context would do. The wait is
 * released in every case, and ResponseState reports EX_NULL until a response has been stored.
 */
using System;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{
    public class DatabaseContext : Context<DatabaseResponse>
    {
        public DatabaseContext(RendatroFrame request) : base(request)
        {
            ;
        }

        public sealed override bool SetResponse(RendatroFrame baseFrame)
        {
            try
            {
                // Cleared first, so a frame that the constructor rejects leaves no earlier
                // response behind.
                response = null;

                response = new DatabaseResponse(baseFrame);

                state = ContextState.RespondExist;
                ResponseTime = DateTime.Now;

                return true;
            }
            catch (Exception) { return false; }
            finally { wait.Set(); }
        }

        public DatabaseResponseState ResponseState
        {
            get
            {
                if (response == null) return DatabaseResponseState.EX_NULL;
                return Response.State;
            }
        }
    }
}
