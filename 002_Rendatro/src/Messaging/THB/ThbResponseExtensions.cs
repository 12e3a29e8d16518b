/*
 * Checks whether a ThbMessage is an OK response to a given command and converts such responses
 * into typed results. Both casts throw InvalidOperationException when the check fails.
 */
using System;

using Rendatro.Messaging.THBR;

namespace Rendatro.Messaging.THB
{
    public static class ThbResponseExtensions
    {
        public static Boolean IsResponseTo(this ThbMessage message, ThbMessageID id)
        {
            // A null message yields false instead of throwing.
            return message != null && message.Direction == RendatroMessage.MessageDirection.Response && message.MessageID == id;
        }
        
        public static Boolean HasResponseStateOk(this ThbMessage message, ThbMessageID id)
        {
            // ResponseState.Value is read only after IsResponseTo has passed; only a state of zero
            // or more counts as OK.
            return message.IsResponseTo(id) && message.ResponseState.Value >= 0;
        }

		#region THB Messages
		/// <summary>
		/// Both casts parse data items 2 to 5 through THBModule; this one wraps the single module
		/// in CurrentSensorsResponse.
		/// </summary>
		public static CurrentSensorsResponse CastAsGetWartosciCzujnikow(this ThbMessage response)
		{
			CheckResponseOK(response, ThbMessageID.GetWartosciCzujnikow);
			return new CurrentSensorsResponse(new THBModule(response));
		}

		public static THBModule CastAsGetKalibracja(this ThbMessage response)
		{
			CheckResponseOK(response, ThbMessageID.GetKalibracja);
			return new THBModule(response);
		}
		#endregion // THB Messages

        public static void CheckResponseOK(ThbMessage response, ThbMessageID require)
        {
            if (!response.HasResponseStateOk(require))
                throw new InvalidOperationException("Nie można pobrać odpowiedzi.");
        }
    }
}
