/*
 * Holds one frame as a byte array with three segments over that same array: the begin mark, the
 * message body and the end mark. The constructor checks the ranges and verifies that the array
 * starts and ends with the marks of its MessageEnvelopment. Equality compares segment offsets and
 * bytes, and the hash mixes the array's own hash with those offsets and counts.
 */
using System;
using System.Diagnostics;
using System.IO;
using Rendatro.Utility;

namespace Rendatro.Messaging.Core;

public sealed class Envelope
{
    internal MessageEnvelopment envelopment;

    public readonly byte[] Content;
    public readonly ByteSegment Begin;
    public readonly ByteSegment End;
    public readonly ByteSegment Message;

    /// <summary>
    /// Example: 10 bytes of content, a 2-byte begin mark and a 1-byte end mark, with the message at
    /// offset 2 and count 7, pass because 2 + 7 + 1 = 10, and End then covers index 9.
    /// </summary>
    [DebuggerHidden]
    internal Envelope(MessageEnvelopment envelopment, byte[] content, int messageOffset, int messageCount)
    {
        if (envelopment == null) throw new ArgumentNullException("envelopment");
        if (content == null) throw new ArgumentNullException("content");

        if (content.Length < envelopment.Marks.End.Count) throw new ArgumentException("content.Length < envelopment.Marks.End.Count");
        if (messageOffset < 0) throw new ArgumentOutOfRangeException("messageOffset", "messageOffset < 0");
        if (messageCount < 0) throw new ArgumentOutOfRangeException("messageCount", "messageCount < 0");
        // The message may stop before the end mark, so unused bytes between the two pass this
        // check; for example, offset 2 and count 5 in 10 bytes gives 8.
        if (messageOffset + messageCount + envelopment.Marks.End.Count > content.Length)
            throw new ArgumentOutOfRangeException("messageOffset or/and messageCount", "messageOffset + messageCount + envelopment.Marks.End.Count > Content.Length");


        this.envelopment = envelopment;
        this.Content = content;
        this.Begin = new ByteSegment(Content, 0, envelopment.Marks.Begin.Count);
        this.End = new ByteSegment(Content, Content.Length - envelopment.Marks.End.Count, envelopment.Marks.End.Count);
        this.Message = new ByteSegment(Content, messageOffset, messageCount);

        // The marks are compared only after the segments are built, so content with the wrong
        // leading or trailing bytes throws InvalidDataException rather than an argument exception.
        if (!this.Begin.Equals(envelopment.Marks._begin, 0)) throw new InvalidDataException("Begin of content is not compatible");
        if (!this.End.Equals(envelopment.Marks._end, 0)) throw new InvalidDataException("End of content is not compatible");
    }

    public Envelope Clone()
    {
        // The clone is given the same Content array and runs the constructor's checks again, so
        // changes to those bytes show through both envelopes.
        return new Envelope(envelopment, this.Content, this.Message.Offset, this.Message.Count);
    }

    public MessageEnvelopment GetEnvelopment()
    {
        return this.envelopment;
    }

    public override bool Equals(object obj) { return obj is Envelope && this.Equals((Envelope)obj); }

    [DebuggerHidden]
    public bool Equals(Envelope obj)
    {
        if (obj.IsNull()) return false;
        else
        {
            // Offsets are compared as well as bytes, so two envelopes with equal bytes but the
            // message at a different position are not equal.
            return this.Begin.Offset == obj.Begin.Offset && this.End.Offset == obj.End.Offset && this.Message.Offset == obj.Message.Offset
                && this.Begin.Equals(obj.Begin) && this.End.Equals(obj.End) && this.Message.Equals(obj.Message);
        }
    }
    [DebuggerHidden]
    public static bool operator ==(Envelope a, Envelope b) { return Equals(a, b); }
    [DebuggerHidden]
    public static bool Equals(Envelope a, Envelope b)
    {
        // The object casts stop these null checks from calling the overloaded == again; two nulls
        // count as equal.
        if ((object)a == null) return (object)b == null;
        else if ((object)b == null) return false;

        return a.Equals(b);
    }

    [DebuggerHidden]
    public static bool operator !=(Envelope a, Envelope b) { return !(a == b); }

    public override int GetHashCode()
    {
        if (this.Content != null)
        {
            return Content.GetHashCode()
                                         ^ Begin.Offset ^ Begin.Count
                                         ^ End.Offset ^ End.Count
                                         ^ Message.Offset ^ Message.Count
                                         ;
        }

        return 0;
    }

    public static explicit operator byte[](Envelope envelope)
    {
        if (envelope == null) throw new ArgumentNullException("envelope");
        // Returns the envelope's own array, not a copy, so writes through the result change the
        // envelope's segments too.
        return envelope.Content;
    }

    public override string ToString()
    {
        return string.Format("byte[{0}] => {1} + {2} + {3}"
                             , this.Content.Length
                             , this.Begin.ToString()
                             , this.Message.ToString()
                             , this.End.ToString());
    }
}
