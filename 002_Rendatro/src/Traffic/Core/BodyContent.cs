#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

#endregion

namespace Rendatro.Traffic.Core
{
  /// <summary>
  /// Raw frame body. The first character is the encoding marker and the rest is the payload.
  /// </summary>
  [DebuggerDisplay("{ToString()}")]
  public class BodyContent : ContentParser, IConverter<BodyContent>
  {
    string content;

    /// <summary>
    /// ContentEncoding from the source of content.
    /// </summary>
    public EncodingType ContentEncoding { get; protected set; }

    public BodyContent()
      : base()
    {
    }

    protected internal BodyContent(string content)
      : base(content)
    {
    }

    /// <summary>
    /// Create content from this instance.
    /// </summary>
    /// <returns>Content from this instance.</returns>
    public override string GetContent()
    {
      return content;
    }

    /// <summary>
    /// Create derived body from this raw body.
    /// </summary>
    /// <param name="baseBody">This raw body instance.</param>
    /// <returns><c>true</c> if set content is valid, otherwise <c>false</c></returns>
    protected virtual bool SetContentDerived(BodyContent baseBody)
    {
      return content != null;
    }

    /// <summary>
    /// Set content in this instance.
    /// </summary>
    /// <param name="content">Content for set.</param>
    /// <returns><c>true</c> if set content is valid, otherwise <c>false</c>.</returns>
    protected internal sealed override bool SetContent(string content)
    {
      // Reset first, so rejected input leaves the encoding Unknown.
      ContentEncoding = EncodingType.Unknown;

      try
      {
        if (content == null)
          throw new FrameException(
            FrameError.ArgumentIsNull,
            "Params can't be null",
            "content");

        // Needs the marker plus at least one payload character.
        if (content.Length < 2)
          throw new FrameException(
            FrameError.OutOfRange,
            "Length of content can't be < 2",
            "content");

        // The marker must lie in the range EncodingNone to EncodingBinaryBase64, that is '0' to
        // '2'.
        if (content[0] < FrameMarkers.EncodingNone.Char || content[0] > FrameMarkers.EncodingBinaryBase64.Char)
          throw new FrameException(
            FrameError.ContentEncoding,
            "Invalid ContentEncoding in content source",
            "content");               
      }
      catch (Exception e)
      {
        // Errors that FrameException.ReThrow does not pass on make the method return false
        // instead.
        if (FrameException.ReThrow(e))
          throw;

        return false;
      }

      ContentEncoding = Utils.FromNumericString<EncodingType>(content[0].ToString());
      this.content = content;
      // Derived bodies parse the payload here. The base version only checks that content was
      // stored.
      return SetContentDerived(this);
    }

    /// <summary>
    /// Converte la classe a un'altra derivata.
    /// </summary>
    /// <typeparam name="TResult">Classe di destinazione.</typeparam>
    /// <returns>Classe convertita.</returns>
    public TResult Cast<TResult>()
      where TResult : BodyContent, new()
    {
      // Returns the same instance when the target is BodyContent or already this instance's type.
      // Otherwise a new TResult parses this body's content, and null means it was rejected.
      if (typeof(TResult).Equals(typeof(BodyContent)))
        return this as TResult;
      else if (typeof(TResult).Equals(this.GetType()))
        return this as TResult;

      TResult buffer = new TResult();

      if (buffer.SetContentDerived(this))
        return buffer;

      return null;
    }

    public TResult TryCast<TResult>()
      where TResult : BodyContent, new()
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

    /// <summary>
    /// Returns null instead of throwing when the text is not a valid body.
    /// </summary>
    public static explicit operator BodyContent(string content)
    {
      BodyContent buffer = new BodyContent();
     
        try
        {
          if (buffer.SetContent(content))
            return buffer;

          return null;
        }
        catch (Exception)
        {
          return null;
        }
    }

    public override string ToString()
    {
      string contentVal = string.Empty;
      try { contentVal = GetContent(); }
      catch { contentVal = string.Empty; }
      return string.Format("[Encoding:{0}; Content:{1}]", ContentEncoding, contentVal);
    }
  }
}
