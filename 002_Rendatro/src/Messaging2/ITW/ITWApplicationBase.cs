/*
 * ResponseEventArgs carries an R3Message and a typed result in read-only fields, and
 * ITWApplicationBase has no members.
 */
using System;

namespace Rendatro.Messaging2.ITW
{
    public class ResponseEventArgs<TResult> : EventArgs
    {
        public readonly R3Message Message;
        public readonly TResult Result;
    }

    public class ITWApplicationBase
    {
        
    }
}
