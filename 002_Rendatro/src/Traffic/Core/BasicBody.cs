/*
 * Text body format: a subclass supplies its fields as a string array, and the content is one
 * encoding marker character followed by those fields joined with the Separator marker. When
 * UseBase64Encoding is set, the joined text is Base64-encoded as a whole. SetContentDerived
 * reverses this from a raw BodyContent: it drops the first character, decodes if the source was
 * BasicBase64, splits on the separator and hands the pieces to SetArguments. Errors go through
 * FrameException.ReThrow, which decides whether they propagate or become a null or false result.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;


#endregion

namespace Rendatro.Traffic.Core
{
  [DebuggerDisplay("{ToString()}")]
  public abstract class BasicBody : BodyContent, IConverter<BasicBody>
  {
    /// <summary>
    /// Kept in step with ContentEncoding by the UseBase64Encoding setter.
    /// </summary>
    bool useBase64Encoding;

    #region Abstract members

    /// <summary>
    /// Its return value becomes the result of SetContentDerived.
    /// </summary>
    protected abstract bool SetArguments(string[] arguments);
    protected abstract string[] GetArguments();

    #endregion Abstract members

    #region Constructors

    public BasicBody()
      : base()
    {

    }

    #endregion Constructors

    public bool UseBase64Encoding
    {
      get
      {
        return useBase64Encoding;
      }
      set
      {
        useBase64Encoding = value;
        ContentEncoding = value ? EncodingType.BasicBase64 : EncodingType.None;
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
        string[] arguments = GetArguments();

        if (arguments == null)
          throw new FrameException(
            FrameError.ArgumentIsNull,
            "Params can't be null",
            "GetArguments()");

        // An empty array is refused; a single field gives just the marker and that value.
        if (arguments.Length < 1)
          throw new FrameException(
            FrameError.OutOfRange,
            "Length can't be 0",
            "GetArguments()");

        // For example {"a","b"} joins to "a" + tab + "b", and without Base64 the marker '0' is put
        // in front.
        string buffer = Utils.JoinEx(arguments, FrameMarkers.Separator.String);

        if (UseBase64Encoding)
        {
          return FrameMarkers.EncodingBasicBase64.String + buffer.Base64Encode();
        }
        else
        {
          return FrameMarkers.EncodingNone.String + buffer;
        }
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;
      }

      // Reached only when ReThrow lets the exception go.
      return null;
    }

    /// <summary>
    /// Create derived body from this raw body.
    /// </summary>
    /// <param name="baseBody">This raw body instance.</param>
    /// <returns><c>true</c> if set content is valid, otherwise <c>false</c></returns>
    protected sealed override bool SetContentDerived(BodyContent baseBody)
    {
      string buffer;
      string[] parsedBuffer;

      try
      {
        // Binary bodies can't be read as separated text fields.
        if (baseBody.ContentEncoding == EncodingType.BinaryBase64)
          throw new FrameException(
            FrameError.ContentEncoding,
            "Body class not support BinaryBase64 ContentEncoding.",
            "baseBody");

        buffer = baseBody.GetContent();

        if (buffer == null)
          throw new FrameException(
            FrameError.ArgumentIsNull,
            "Params can't be null",
            "baseBody");

        // Requires at least the marker and one character after it.
        if (buffer.Length < 2)
          throw new FrameException(
            FrameError.OutOfRange,
            "Length of content can't be < 2",
            "baseBody");

        // Also sets ContentEncoding, so this instance keeps the source's encoding.
        UseBase64Encoding = (baseBody.ContentEncoding == EncodingType.BasicBase64);

        buffer = buffer.Substring(1);

        if (UseBase64Encoding)
          buffer = buffer.Base64DecodeString();

        parsedBuffer = Utils.SplitEx(buffer, FrameMarkers.Separator.Char);
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;

        return false;
      }

      // Called outside the try, so exceptions from SetArguments are not filtered by ReThrow.
      return SetArguments(parsedBuffer);
    }

    /// <summary>
    /// Any exception in Cast gives null.
    /// </summary>
    public TResult TryCast<TResult>()
      where TResult : BasicBody, new()
    {
      try
      {
        return Cast<TResult>();
      }
      catch
      {
        return null;
      }
    }

    public override string ToString()
    {
      string[] args = null;
      try { args = GetArguments(); }
      catch { }

      if (args == null)
        args = new string[0];

      // For example encoding None and fields {"a","b"} give "None; a|b".
      return string.Format("{0}; {1}", ContentEncoding, string.Join("|", args));
    }
  }
}
