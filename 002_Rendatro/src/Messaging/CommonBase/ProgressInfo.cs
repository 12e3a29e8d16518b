/*
 * Immutable snapshot of one table transfer's progress: direction, table, a Value out of Max, and
 * any exception raised, with HasError telling whether one was set.
 */
using System;

namespace Rendatro.Messaging.CommonBase
{
    public class ProgressInfo
    {
        public readonly int TableID;
        public readonly TransferDirection Direction;

        /// <summary>
        /// Value is read against Max; for example Value 30 with Max 120 is a quarter done.
        /// </summary>
        public readonly int Max;
        public readonly int Value;
        public readonly Exception Exception;

        public ProgressInfo(TransferDirection direction, int tableID, int max, int value, Exception exception)
        {
            Direction = direction;
            TableID = tableID;
            Max = max;
            Value = value;
            Exception = exception;
        }

        /// <summary>
        /// When true, inner Exception was set with a value.
        /// </summary>
        public bool HasError { get { return Exception != null; } }
    }
}
