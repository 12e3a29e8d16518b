/*
 * Defines the tab-separated THB command prefixes and maps a message's data string back to a
 * ThbMessageID by prefix.
 */
using System;

namespace Rendatro.Messaging.THB
{
    public static class ThbCommands
    {
		public const String GetWartosciCzujnikow = "4\t0";
		public const String GetKalibracja = "4\t1";
		public const String SetKalibracja = "4\t2";
        
        public static ThbMessageID GetMessageID(String message)
        {
			// Unmatched strings yield -1, which ThbExchange skips as a negative ID.
			if (message.StartsWith(GetKalibracja))
				return ThbMessageID.GetKalibracja;
			else if (message.StartsWith(SetKalibracja))
				return ThbMessageID.SetKalibracja;
			else if (message.StartsWith(GetWartosciCzujnikow))
				return ThbMessageID.GetWartosciCzujnikow;

			// Something went wrong
			return (ThbMessageID)(-1);
        }
    }
}
