/*
 * Pairs a Task with the TransferDirection it performs, storing both in readonly fields that only
 * the constructor sets.
 */
using Rendatro.Utility;
using System.Threading.Tasks;

namespace Rendatro.Messaging.Y2
{
    public class TransferCompletion
    {
        public readonly Task Task;
        public readonly TransferDirection Operation;

        public TransferCompletion( Task task, TransferDirection operation)
        {
            this.Task = task;
            this.Operation = operation;
        }
    }
}
