/*
 * Pairs the Task of a transfer with its direction, so handlers can inspect its status or exception
 * and know which way data moved.
 */
using Rendatro.Asynchrony;
using System.Threading.Tasks;

namespace Rendatro.Messaging.CommonBase
{
    public class TransferCompletion
    {
        public readonly Task Task;
        public readonly TransferDirection Operation;

        public TransferCompletion(Task task, TransferDirection operation)
        {
            Task = task;
            Operation = operation;
        }
    }
}
