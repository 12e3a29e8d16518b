/*
 * Builds THB requests: cached queries for sensor values and calibration, addressed to 0xff, and a
 * new calibration write on each call.
 */
using System;

namespace Rendatro.Messaging.THB
{
    public static class ThbRequestFactory
    {
        /// <summary>
        /// Lazy creates one instance on first use, and every later call returns that same object,
        /// so all callers share it.
        /// </summary>
        private static readonly Lazy<ThbMessage> _GetWartosciCzujnikow = new Lazy<ThbMessage>(() => ThbMessage.CreateRequest(ThbCommands.GetWartosciCzujnikow, (Byte)0xff));
        public static ThbMessage GetWartosciCzujnikow
        {
            get { return _GetWartosciCzujnikow.Value; }
        }

        private static readonly Lazy<ThbMessage> _GetKalibracja = new Lazy<ThbMessage>(() => ThbMessage.CreateRequest(ThbCommands.GetKalibracja, (Byte)0xff));
        public static ThbMessage GetKalibracja
        {
            get { return _GetKalibracja.Value; }
        }

        /// <summary>
        /// Values pass through ToStringInvariant, matching the invariant parsing on the reply side,
        /// and the params constructor sets the address to 0xff.
        /// </summary>
        public static ThbMessage SetKalibracja(Double T1_water, Double T2_air, Double humidity, Double pressure)
        {
            return new ThbMessage(ThbCommands.SetKalibracja,
             T1_water.ToStringInvariant(),
             T2_air.ToStringInvariant(),
             humidity.ToStringInvariant(),
             pressure.ToStringInvariant());
        }
    }
}
