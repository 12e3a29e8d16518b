/*
 * Declares the delegates and enums used by frame traffic: a corrupted frame report, a frame
 * handling hook, an input buffer limit check and a stream I/O callback. It also holds frame error
 * codes, context states, content encoding, frame direction and response states. A converter
 * interface and a response setter tie frames to their headers, states and bodies.
 */
namespace Rendatro.Traffic {
    using System;
    using System.IO;

    using Rendatro.Traffic.Core;

    public delegate void FrameCorruptedEventHandler(string corrupted, Frame frame);
    /// <summary>
    /// 0-4 match Rendatro.Streaming.FrameError. Code 5 is named Address here and DeviceAddress
    /// there, and 6-13 exist only here.
    /// </summary>
    public enum FrameError : int {
        ArgumentIsNull = 0,
        OutOfRange = 1,
        EndOfFrame = 2,
        Direction = 3,
        CheckSum = 4,
        Address = 5,
        ContentEncoding = 6,
        ResponseState = 7,
        Separator = 8,
        State = 9,
        ReadOnly = 10,
        Base64Formatting = 11,
        HexFormatting = 12,
        Conversion = 13,
    }
    /// <summary>
    /// Because handled is passed by ref, a handler's assignment is visible to the raiser after the
    /// call returns.
    /// </summary>
    public delegate void FrameHandlingEventHandler(Frame frame, ref bool handled);
    /// <summary>
    /// Like handled above, allow comes back to the raiser, which can compare requireLength with
    /// pendingLength before deciding.
    /// </summary>
    public delegate void InBufferLengthLimitEventHandler(int requireLength, int pendingLength, ref bool allow);

    public delegate bool StreamIOHandler(byte[] buffer);

}

namespace Rendatro.Traffic.Core {
    using System;
    using System.IO;

    /// <summary>
    /// ResponseTimeout (3) has the same bits as RequestNoSent | NoResponse (1 | 2), so a bit test
    /// for NoResponse is also true for it.
    /// </summary>
    [Flags()]
    public enum ContextStates :int {
        Unknown = 0,
        RequestNoSent = 1,
        NoResponse = 2,
        ResponseTimeout = 3,
    }
    public enum EncodingType : byte {

        None = (byte)(0),

        BasicBase64 = (byte)(1),

        BinaryBase64 = (byte)(2),
    }

    /// <summary>
    /// Request/Response are 0/1 here and 6/7 in Rendatro.Streaming.FrameDirection. The two enums
    /// must not be cast into one another.
    /// </summary>
    public enum FrameDirection : byte {

        Request = (byte)(0),

        Response = (byte)(1),
    }

    public interface IConverter<BaseType> {

        TResult Cast<TResult>()where TResult: BaseType, new();

        TResult TryCast<TResult>() where TResult : BaseType, new();
    }
    public interface ISetResponse {
        ContextStates SetResponse(long address, Header header, State state);
        ContextStates SetResponse(long address, Header header, State state, BodyContent body);
    }
    /// <summary>
    /// Success is 0 and every failure is negative, so a sign test separates them.
    /// </summary>
    public enum ResponseState : long {

        Success = 0,

        OperationNotExecute = -1,

        HeaderNotSupported = -2,

        InvalidHeader = -3,

        InvalidBody = -4,

        BodyCorrupted = -5,

        BodyRequired = -6,

        /// <summary>
        /// This is int.MinValue, so it still fits an int even though the enum is backed by long.
        /// </summary>
        NoResponse = -2147483648,

    }
}
