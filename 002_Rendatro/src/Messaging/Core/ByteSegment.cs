using System;
using Rendatro.Utility;

namespace Rendatro.Messaging.Core;

/// <summary>
/// Count bytes of Array from Offset. Two segments are equal when their bytes are.
/// </summary>
public struct ByteSegment
{
    public readonly byte[] Array;
    public readonly int Offset;
    public readonly int Count;

    public ByteSegment(byte[] array) : this(array, 0, array == null ? 0 : array.Length)
    {
    }

    public ByteSegment(byte[] array, int offset, int count)
    {
        ExceptionHelper.Validate(array, offset, count, true);
        Array = array;
        Offset = offset;
        Count = count;
    }

    /// <summary>
    /// Compares the Count bytes of this segment with those of other from otherOffset.
    /// </summary>
    public bool Equals(byte[] other, int otherOffset)
    {
        if (other == null || otherOffset < 0 || other.Length - otherOffset < Count) return false;
        for (int i = 0; i < Count; i++)
            if (Array[Offset + i] != other[otherOffset + i]) return false;
        return true;
    }

    public bool Equals(ByteSegment other)
    {
        return Count == other.Count && (Count == 0 || Equals(other.Array, other.Offset));
    }

    public override bool Equals(object obj) { return obj is ByteSegment && Equals((ByteSegment)obj); }

    public override int GetHashCode() { return Offset ^ Count; }

    public override string ToString()
    {
        return Array == null ? string.Empty : Array.CopyBytesInternal(Offset, Count).ToHex();
    }
}
