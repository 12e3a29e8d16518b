/*
 * Event data carrying a length before and after a change.
 */
using System;

namespace Rendatro.Traffic.Core
{
  public class BufferChangeEventArgs : EventArgs
  {
    public readonly int OldLength;
    public readonly int NewLength;

    internal BufferChangeEventArgs(int oldLength, int newLength)
    {
      OldLength = oldLength;
      NewLength = newLength;
    }
  }
}
