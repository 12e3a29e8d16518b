/*
 * Binary body format: a subclass writes its fields with a BinaryWriter that uses
 * Frame.StringEncoding. GetContent puts the EncodingBinaryBase64 marker in front of the Base64
 * text of the written bytes. SetContentDerived accepts only BinaryBase64 sources, strips the
 * marker, decodes the rest and hands a BinaryReader to DoDeserialize. The static helpers convert
 * strings and DateTime values to forms the writer can store.
 */
#region Using Directives

using System;
using System.IO;
using System.Linq;

#endregion

namespace Rendatro.Traffic.Core
{
  public abstract class BinaryBody : BodyContent
  {
    #region Constructors

    public BinaryBody()
      : base()
    {
    }

    #endregion Constructors

    #region Abstract members

    protected abstract void DoSerialize(BinaryWriter writer);
    /// <summary>
    /// Its result becomes the result of SetContentDerived.
    /// </summary>
    protected abstract bool DoDeserialize(BinaryReader reader);

    #endregion Abstract members
    
    /// <summary>
    /// Create derived body from this raw body.
    /// </summary>
    /// <param name="baseBody">This raw body instance.</param>
    /// <returns><c>true</c> if set content is valid, otherwise <c>false</c></returns>
    protected sealed override bool SetContentDerived(BodyContent baseBody)
    {
      string buffer;
      byte[] parsedBuffer;

      try
      {
        if (baseBody.ContentEncoding != EncodingType.BinaryBase64)
          throw new FrameException(
            FrameError.ContentEncoding,
            "BinaryBody class support only BinaryBase64 ContentEncoding.",
            "baseBody");

        buffer = baseBody.GetContent();

        if (buffer == null)
        {
          throw new FrameException(
           FrameError.ArgumentIsNull,
            "Params can't be null",
            "baseBody");
        }

        // Requires at least four characters, counting the marker.
        if (buffer.Length < 4)
        {
          throw new FrameException(
            FrameError.OutOfRange,
            "Length of content can't be < 4",
            "baseBody");
        }

        ContentEncoding = EncodingType.BinaryBase64;

        parsedBuffer = (buffer.Substring(1)).Base64Decode();

        // A null decode result is raised as an error so ReThrow decides between throwing and
        // returning false.
        if (parsedBuffer == null)
          throw new ArgumentNullException("input");
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;

        return false;
      }

      // Deserialization runs outside the try, so its exceptions propagate directly.
      using (MemoryStream stream = new MemoryStream(parsedBuffer))
      using (BinaryReader reader = new BinaryReader(stream, Frame.StringEncoding))
      {
        return DoDeserialize(reader);
      }
    }

    /// <summary>
    /// Create content from this instance.
    /// </summary>
    /// <returns>Content from this instance.</returns>
    public sealed override string GetContent()
    {
      try
      {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream, Frame.StringEncoding))
        {
          DoSerialize(writer);

          // Writing no bytes is treated as an error.
          if (stream.Length < 1)
            throw new FrameException(
              FrameError.OutOfRange,
              "Length of stream can't be 0",
              "GetContent()");

          return FrameMarkers.EncodingBinaryBase64.String + stream.ToArray().Base64Encode();
        }
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;
      }

      return null;
    }

    public static string SerializeString(string value)
    {
      return Utils.StringEnsure(value);
    }

    public static long SerializeDateTime(DateTime value)
    {
      // Ticks are 100-nanosecond units from year 1; DateTimeKind is not stored, so
      // DeserializeDateTime returns Unspecified.
      return value.Ticks;
    }

    /// <summary>
    /// Deserialize the date and time from a long integer that specifies the time value.
    /// </summary>
    /// <returns><c>DateTime</c> value.</returns>
    public static DateTime DeserializeDateTime(long ticks)
    {
      try
      {
        // The valid range runs from 0 to DateTime.MaxValue.Ticks.
        if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
        {
          throw new ArgumentOutOfRangeException("ticks", "ArgumentOutOfRange_DateTimeBadTicks");
        }

        return new DateTime(ticks);
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;
        // Returned when ReThrow keeps the exception; DateTime(0) equals DateTime.MinValue.
        return new DateTime(0);
      }
    }    
  }
}
