/*
 * Holds the begin and end marks of a frame: the begin mark may be empty, but an empty end mark is
 * rejected. The constructor refuses identical marks and any pair where one mark occurs inside the
 * other, since EnvelopeBuffer finds frames by searching for the end mark and then checks for the
 * begin mark at the frame start. Equality and hashing go by the bytes of both marks, and
 * GetBeginMark and GetEndMark return copies made by CloneInternal.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Rendatro.Utility;

namespace Rendatro.Messaging.Core;

public sealed class EnvelopeMarks
{
    /// <summary>
    /// Envelope and EnvelopeBuffer read these raw arrays directly, and the public Begin and End
    /// collections are built from the same arrays.
    /// </summary>
    internal byte[] _begin;
    internal byte[] _end;
    public readonly ReadOnlyCollection<byte> Begin;
    public readonly ReadOnlyCollection<byte> End;

    public byte[] GetBeginMark()
    {
        return _begin.CloneInternal();
    }

    public byte[] GetEndMark()
    {
        return _end.CloneInternal();
    }

    public EnvelopeMarks(byte[] begin, byte[] end)
    {
        if (end == null) throw new ArgumentNullException("end");
        if (end.Length == 0) throw new ArgumentException("end marker can't be empty");

        int i;
        byte[] shorter;
        byte[] longer;
        int lastStart;
        int j;
        byte[] cloneInternal;

        _end = cloneInternal = end.CloneInternal();
        End = cloneInternal.AsReadOnly();

        // When begin has no items, it is stored as an empty array and no overlap test with the end
        // mark is needed.
        if (!begin.HasItems())
        {
            _begin = cloneInternal = new byte[0];
            Begin = cloneInternal.AsReadOnly();
        }
        else
        {
            _begin = cloneInternal = begin.CloneInternal();
            Begin = cloneInternal.AsReadOnly();
            if (_begin.Length == _end.Length)
            {
                // Equal-length marks that differ in any byte return early, because neither can
                // contain the other; marks with every byte equal throw.
                for (i = 0; i < _begin.Length; i++) if (_begin[i] != _end[i]) return;
                throw new ArgumentException("The merkers are the same");
            }
            // Every start position 0..lastStart of longer is tested for a full match of shorter.
            shorter = _begin;
            longer = _end;
            if (_begin.Length > _end.Length)
            {
                shorter = _end;
                longer = _begin;
            }
            // Example: begin {1,2} and end {0,1,2,3} give lastStart 2, and at i = 1 every byte of
            // begin matches, so the constructor throws.
            lastStart = longer.Length - shorter.Length;
            for (i = 0; i <= lastStart; i++)
            {
                for (j = 0; j < shorter.Length; j++)
                {
                    if (shorter[j] != longer[i + j]) break;
                }
                // j reaches shorter.Length only when the inner loop never broke, which means a
                // full match starting at position i.
                if (j == shorter.Length) throw new ArgumentException("Jeden z markerow zawiera sie w drugim !");
            }
        }
    }

    public EnvelopeMarks Clone()
    {
        // Passes the internal arrays back through the constructor, so the new instance is
        // validated again.
        return new EnvelopeMarks(_begin, _end);
    }

    public override bool Equals(object obj) { return obj is EnvelopeMarks && Equals((EnvelopeMarks)obj); }

    public bool Equals(EnvelopeMarks obj)
    {
        if (obj.IsNull()) return false;
        else if (_begin.Length != obj._begin.Length || _end.Length != obj._end.Length) return false;
        else
        {
            int i;
            for (i = 0; i < _end.Length; i++)
            {
                if (_end[i] != obj._end[i]) return false;
            }
            // A constructed instance always has a non-empty end mark, so for such instances this
            // guard never skips the begin comparison.
            if (_end.Length > 0)
            {
                for (i = 0; i < _begin.Length; i++)
                {
                    if (_begin[i] != obj._begin[i]) return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Built from the hex text and length of both marks, so instances that Equals finds equal give
    /// the same hash.
    /// </summary>
    public override int GetHashCode() { return _begin.ToHex().GetHashCode() ^ _begin.Length ^ _end.ToHex().GetHashCode() ^ _end.Length; }

    public override string ToString()
    {
        return new StringBuilder().AppendFormat("[{0};{1}]", _begin.ToHex(), _end.ToHex()).ToString();
    }

    /// <summary>
    /// Gives the constructor's verdict as a boolean. It returns false for an empty end mark, for
    /// identical marks, or when one mark is contained in the other. Otherwise it returns true,
    /// including when the begin mark is empty.
    /// </summary>
    private static bool IsSupportedMarks(byte[] beginMark, byte[] endMark)
    {
        int begin, end;
        begin = beginMark.LengthEx();
        end = endMark.LengthEx();

        if (end == 0) return false;
        else if (begin == 0) return true;
        else
        {
            int i, j;
            if (begin == end)
            {
                for (i = 0; i < begin; i++) if (beginMark[i] != endMark[i]) return true;
                return false;
            }
            else
            {
                byte[] a, b;
                a = beginMark;
                b = endMark;

                if (begin > end)
                {
                    a = endMark;
                    b = beginMark;
                }
                j = b.Length - a.Length;

                for (i = 0; i <= j; i++)
                {
                    int z;
                    for (z = 0; z < a.Length; z++)
                    {
                        if (a[z] != b[i + z]) break;
                    }
                    if (z == a.Length) return false;
                }
                return true;
            }
        }
    }
}
