#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

#endregion

namespace Rendatro.Traffic.Core
{
  /// <summary>
  /// Whole frame: BeginOfFrame, route, EndOfRoute, header, EndOfHeader, optional body plus
  /// EndOfBody, optional state, a two-hex-character XOR checksum, and EndOfFrame.
  /// </summary>
  [DebuggerDisplay("FrameContent = {ToString()}")]
  public sealed class Frame : ContentParser, IDisposable
  {
    #region Fields Definition

    /// <summary>
    /// Encoding to convert string to byte.
    /// </summary>
    public static readonly Encoding StringEncoding = Encoding.UTF8;

    #endregion Fields Definition

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <remarks>
    /// To create new instance use static methods.
    /// </remarks>
    internal Frame()
      : base()
    {
    }

    #endregion Constructors

    #region Properties

    public Route Route { get; private set; }

    public Header Header { get; private set; }

    public BodyContent Body { get; private set; }

    public State State { get; private set; }

    #endregion Properties

    #region Create Methods

    public static Frame Create<THeader>(Route route, THeader header)
      where THeader : Header, new()
    {
      Frame buffer = new Frame();

      buffer.InternalInitialize(route, header, null, null);

      return buffer;
    }

    public static Frame Create<THeader, TBody>(Route route, THeader header, TBody body)
      where THeader : Header, new()
      where TBody : BodyContent, new()
    {
      Frame buffer = new Frame();

      buffer.InternalInitialize(route, header, body, null);

      return buffer;
    }

    public static Frame Create<THeader, TBody, TState>(Route route, THeader header, TBody body, TState state)
      where THeader : Header, new()
      where TBody : BodyContent, new()
      where TState : State, new()
    {
      Frame buffer = new Frame();

      buffer.InternalInitialize(route, header, body, state);

      return buffer;
    }
    #endregion Create Methods

    internal void InternalInitialize(Route route, Header header, BodyContent body, State state)
    {
      this.Route = route;

      // Null arguments leave the matching property unchanged.
      if (header != null)
        this.Header = header.Cast<Header>();

      if (body != null)
        Body = body;

      if (state != null)
        this.State = state;
    }

    internal void InternalInitialize(ContentParser route, ContentParser header, ContentParser body, ContentParser state)
    {
      if (route != null)
        this.Route = (Route)route;

      if (header != null)
        this.Header = (Header)header;

      if (body != null)
        Body = new BodyContent((string)body);

      if (state != null)
        this.State = (State)state;
    }

    /// <summary>
    /// Create Frame concrete instance from string.
    /// </summary>
    /// <param name="fullFrame">FullFrame as array of bytes.</param>
    /// <returns>New concrete <c>Frame</c> instance.</returns>
    /// <remarks>
    /// Method set implicated <c>State</c> (<c>null</c> for <c>Request</c> frame) and <c>Body</c> (<c>null</c> for frame without body).
    /// </remarks>
    public static Frame Create(byte[] fullFrame)
    {
      // The bytes are decoded as UTF-8 before parsing.
      return Create(Frame.StringEncoding.GetString(fullFrame));
    }
    
    /// <summary>
    /// Create Frame concrete instance from string.
    /// </summary>
    /// <param name="fullFrame">FullFrame as string.</param>
    /// <returns>New concrete <c>Frame</c> instance.</returns>
    /// <remarks>
    /// Method set implicated <c>State</c> (<c>null</c> for <c>Request</c> frame) and <c>Body</c> (<c>null</c> for frame without body).
    /// </remarks>
    public static Frame Create(string fullFrame)
    {
      // Returns null when the text fails the format or checksum check, or cannot be parsed.
      Frame buffer = new Frame();

      if (!buffer.SetContent(fullFrame))
        return null;

      return buffer;
    }

    public static bool CheckFrameContentFormatting(string fullFrame)
    {
      try
      {
        #region Check Arguments

        if (string.IsNullOrEmpty(fullFrame))
          throw new FrameException(
            FrameError.ArgumentIsNull,
            "Params can't be null",
            "fullFrame");

        if (!fullFrame.StartsWith(FrameMarkers.BeginOfFrame.String))
          throw new FrameException(
            FrameError.Direction,
            "fullFrame has incorrect BeginOfFrame mark.",
            "fullFrame");

        if (!fullFrame.EndsWith(FrameMarkers.EndOfFrame.String))
          throw new FrameException(
            FrameError.Direction,
            "fullFrame has incorrect EndOfFrame mark.",
            "fullFrame");
        #endregion Check Arguments

        #region Check Chcek Sum
        // The checksum is the two characters just before EndOfFrame.
        byte bytePriorValue = Utils.GetByte(fullFrame.Substring(fullFrame.Length - 3, 2));
        byte byteCalculateValue;

        // Markers are below 0x80, so the last three characters are three UTF-8 bytes. Length - 3
        // therefore covers every byte before the checksum. Example: bytes 01 41 02 42 03 XOR to
        // 0x03.
        byte[] frameBytes = StringEncoding.GetBytes(fullFrame);
        byteCalculateValue = Utils.ComputeXOR(frameBytes, 0, frameBytes.Length - 3);

        if (bytePriorValue != byteCalculateValue)
          throw new FrameException(
            FrameError.CheckSum,
            "CheckSum is not equal",
            "fullFrame");
        #endregion Check Chcek Sum

        return true;
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;
      }

      return false;
    }

    /// <summary>
    /// Create string header from this object.
    /// </summary>
    /// <returns>Create string header from this object.</returns>
    public static string GetContent(Frame frame)
    {
      if (frame == null)
        return null;

      return InternalGetContent(frame.Route, frame.Header, frame.Body, frame.State);
    }

    /// <summary>
    /// Create content from this instance.
    /// </summary>
    /// <returns>Content from this instance.</returns>
    public override string GetContent()
    {
      return InternalGetContent(this.Route, this.Header, this.Body, this.State);
    }

    internal static string InternalGetContent(ContentParser route, ContentParser header, ContentParser body, ContentParser state)
    {
      // A frame needs at least a route and a header. Without either, no text is produced.
      if (route == null || header == null)
        return null;

      StringBuilder buffer = new StringBuilder();

      buffer.Append(FrameMarkers.BeginOfFrame.Char);
      buffer.Append((string)route);
      buffer.Append(FrameMarkers.EndOfRoute.Char);
      buffer.Append((string)header);
      buffer.Append(FrameMarkers.EndOfHeader.Char);

      if (body != null)
        buffer.Append((string)body + FrameMarkers.EndOfBody.String);

      if (state != null)
        buffer.Append((string)state);

      // The XOR covers everything appended so far, from BeginOfFrame to the end of the state.
      buffer.Append(Utils.ToHex(Utils.ComputeXOR(StringEncoding.GetBytes(buffer.ToString()))));
      buffer.Append(FrameMarkers.EndOfFrame.Char);

      return buffer.ToString();
    }

    /// <summary>
    /// Set content in this instance.
    /// </summary>
    /// <param name="content">Content for set.</param>
    /// <returns></returns>
    protected internal override bool SetContent(string content)
    {
      if (!CheckFrameContentFormatting(content))
        return false;

      // BeginOfFrame is skipped and empty pieces are kept, so an empty body still takes its own
      // piece and the last piece is the empty one after EndOfFrame. No marker separates the
      // state from the checksum, so they stay in one piece.
      string[] parsedContent = content.Substring(1).Split(new char[] {
        FrameMarkers.BeginOfFrame.Char,
        FrameMarkers.EndOfRoute.Char,
        FrameMarkers.EndOfHeader.Char,
        FrameMarkers.EndOfBody.Char,
        FrameMarkers.EndOfFrame.Char}, StringSplitOptions.None);

      try
      {
        #region Parse

        Route = Rendatro.Traffic.Route.TryCreate(parsedContent[0]);
        Header = new Header(parsedContent[1]);

        // Body text is present only when an EndOfBody marker is, and it is then the third piece.
        if (content.IndexOf(FrameMarkers.EndOfBody.Char) >= 0)
          Body = new BodyContent(parsedContent[2]);
        else
          Body = null;

        if (Route.Direction != FrameDirection.Request)
        {
          // Responses only. The piece before EndOfFrame is the state followed by the two checksum
          // characters, so a length of 2 or less means no state.
          string buffer = parsedContent[parsedContent.Length - 2];

          if (buffer.Length > 2)
            State = Rendatro.Traffic.Core.State.TryCreate(buffer.Substring(0, buffer.Length - 2));
          else
          {
            State = null;
            throw new FrameException(
              FrameError.ResponseState,
              "content of frame missing ResponseState",
              "content");
          }
        }

        #endregion Parse

        return true;
      }
      catch (Exception e)
      {
        if (FrameException.ReThrow(e))
          throw;

        // A frame that fails to parse is cleared, so no partial parts remain.
        Dispose();

        return false;
      }
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
      return string.Format("{0}", GetContent());
    }

    #region Dispose

    /// <summary>
    /// Release all used resources.
    /// </summary>
    public void Dispose( )
    {
      Route = null;
      Header = null;
      Body = null;
      State = null;
    }
    #endregion Dispose
  }
}
