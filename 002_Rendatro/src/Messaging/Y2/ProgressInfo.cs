/*
 * Holds an immutable snapshot of one transfer step: which table, which direction, how far (Value
 * out of Max) and any exception raised. HasError is true exactly when that exception is not null.
 */
using System;

namespace Rendatro.Messaging.Y2
{
    public class ProgressInfo
    {
        public readonly DB.TableID TableID;
        public readonly TransferDirection Direction;
        public readonly int Max;
        public readonly int Value;
        public readonly Exception Exception;

        public ProgressInfo(
            TransferDirection direction,
            DB.TableID tableID, 
            int max, 
            int value, 
            Exception exception)
        {
            this.Direction = direction;
            this.TableID = tableID;
            this.Max = max;
            this.Value = value;
            this.Exception = exception;
        }
        
        public bool HasError => this.Exception != null;
    }
}
