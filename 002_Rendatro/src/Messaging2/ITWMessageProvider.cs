/*
 * R3 message provider that pairs requests with responses. Two messages match only when they point
 * in opposite directions, both carry data with the same first element, and IsMatchCore accepts the
 * request's command.
 */
using Rendatro.Messaging2.Core;
using Rendatro.Utility;
using System;

namespace Rendatro.Messaging2
{
    /// <summary>
    /// Provider łączący komunikaty między sobą.
    /// </summary>
    public class ITWMessageProvider : R3MessageProvider
    {
        public override bool MessageSupportMatching
        {
            get { return true;  }
        }


        public override bool IsMatch(R3Message leftMessage, R3Message rightMessage)
        {
            // The base call runs ExceptionHelper.ValidateNulls on both messages, and its false
            // result is discarded.
            base.IsMatch(leftMessage, rightMessage);

            if (leftMessage.Direction == rightMessage.Direction)
                return false;

            if (leftMessage.Data.Count < 1 || rightMessage.Data.Count < 1)
                return false;

            if (!leftMessage.Data[0].Equals(rightMessage.Data[0]))
                return false;

            // The request is always passed first to IsMatchCore, whichever argument it arrived in.
            if (leftMessage.Direction == R3Message.MessageDirection.Request)
                return IsMatchCore(leftMessage, rightMessage);

            return IsMatchCore(rightMessage, leftMessage);
        }


        private static bool IsMatchCore(R3Message mReq, R3Message mRes)
        {
            Boolean matched = false;

            // Any exception while reading the request's command at Data[1] makes the pair
            // unmatched.
            try {
                string cmd = mReq.Data[1];

                switch (cmd)
                {
                    case "":
                        break;
                }
            }
            catch (Exception) 
            {
                return false;
            }

            // No command currently sets matched, so every pair gives false.
            return matched;
        }
    }
}
