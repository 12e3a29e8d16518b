/*
 * Event data that carries one byte array to handlers.
 */
using System;

namespace Rendatro.Traffic.Core
{
  public class BufferIOEventArgs : EventArgs
  {
    public readonly byte[] Buffer;

    internal BufferIOEventArgs(byte[] buffer)
    {
      Buffer = buffer;
    }
  }
}
