/*
 * Single-byte control values that delimit frame text, plus the characters that mark how a body is
 * encoded. Each Marker holds its value as a byte, a char, a one-character string and a hex form,
 * so callers use whichever fits. DirectionRequest and EncodingNone share 48, and DirectionResponse
 * and EncodingBasicBase64 share 49.
 */
#region Using Directives

using System;

#endregion

namespace Rendatro.Traffic.Core
{
  public static class FrameMarkers
  {
    public static readonly Marker BeginOfFrame = new Marker(1/*0x01*/);

    public static readonly Marker EndOfRoute = new Marker(2/*0x02*/);

    public static readonly Marker EndOfHeader = new Marker(3/*0x03*/);

    public static readonly Marker EndOfBody = new Marker(4/*0x04*/);

    public static readonly Marker EndOfFrame = new Marker(5/*0x05*/);

    public static readonly Marker Separator = new Marker(9/*0x09*/);

    public static readonly Marker DirectionRequest = new Marker(48/*0x30*/);

    public static readonly Marker DirectionResponse = new Marker(49/*0x31*/);

    /// <summary>
    /// BodyContent.SetContent accepts a first character from EncodingNone through
    /// EncodingBinaryBase64, so these three values must stay consecutive.
    /// </summary>
    public static readonly Marker EncodingNone = new Marker(48/*0x30*/);

    public static readonly Marker EncodingBasicBase64 = new Marker(49/*0x31*/);

    public static readonly Marker EncodingBinaryBase64 = new Marker(50/*0x32*/);
    
    public class Marker
    {
      public readonly byte Byte;
      public readonly char Char;
      public readonly string String;
      public readonly string Hex2;
      
      public Marker(byte value)
      {
        this.Byte = value;
        this.Char = (char)value;
        this.String = this.Char.ToString();
        this.Hex2 = this.Byte.ToHex();
      }
    }
  }
}
