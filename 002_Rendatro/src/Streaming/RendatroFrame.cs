/*
 * Builds and parses text frames laid out as a direction character, a two-character hex address,
 * each field followed by a tab, a two-character checksum, then CR LF. The public constructor and
 * Create(direction, ...) assemble that text in FinalizeFrame and keep its UTF-8 bytes.
 * Create(string) and Create(byte[]) check length, ending, direction and checksum, then split out
 * the fields. FrameException reports which check failed through its FrameError. Response frames
 * also serve as IResponseState, whose value is parsed from the last field the first time
 * AsResponse is read.
 */
using Rendatro.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Rendatro.Streaming
{
    public class FrameException : ArgumentException
    {
        public FrameError Error { get { return error; } }
        FrameError error = FrameError.ArgumentIsNull;

        public FrameException(FrameError error) { this.error = error; }
        public FrameException(FrameError error, string message) : base(message) { this.error = error; }
        public FrameException(FrameError error, string message, string paramName) : base(message, paramName) { this.error = error; }
        public FrameException(FrameError error, string message, string paramName, Exception innerException) : base(message, paramName, innerException) { this.error = error; }
    }

    public class RendatroFrame : IFrameContent, IResponseState
    {
        /// <summary>
        /// UTF-8, not ASCII, so non-ASCII field text takes several bytes and is
        /// included in the checksum as such.
        /// </summary>
        public static readonly Encoding ContentEncoding = Encoding.UTF8;
        public const string SEPARATOR = "\t";
        public const string EndOfFrame = "\r\n";

        protected FrameDirection direction;
        protected byte address;
        protected List<string> fields = null;
        /// <summary>
        /// Set to the computed checksum by FinalizeFrame or by Create(string).
        /// </summary>
        protected byte checkSum = 0;
        /// <summary>
        /// The exact bytes of the whole frame, CR LF included. It stays null for a frame made by
        /// the protected constructor until Create fills it.
        /// </summary>
        protected byte[] contentBytes = null;
    
        /// <summary>
        /// int.MinValue means not parsed yet; AsResponse fills it from the last field.
        /// </summary>
        protected int responseState;

        public readonly IFrameContent Content;

        protected RendatroFrame()
        {
            this.Content=this;
            responseState=int.MinValue;
        }

        /// <summary>
        /// The frame text is built right away, so direction, address and fields are fixed from here
        /// on.
        /// </summary>
        public RendatroFrame(FrameDirection direction, byte address, params string[] fields)
            :this()
        {
            if (fields == null)
                throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "fields");

            this.direction = direction;
            this.address = address;

            //fields
            this.fields = new List<string>();
            if (fields != null && fields.Length > 0)
            {
                this.fields.AddRange(fields);
            }

            //finalize
            this.contentBytes = FinalizeFrame(this);
        }

        public virtual FrameDirection Direction { get { return this.direction; } }
        public byte Address { get { return this.address; } }
        /// <summary>
        /// Returns a new array on each call, so changes to it do not reach the frame.
        /// </summary>
        public string[] Fields { get { return this.fields.ToArray(); } }
        public byte CheckSum { get { return this.checkSum; } }

        string IFrameContent.AsString
        {
            get
            {
                if (contentBytes == null) { throw new FrameException(FrameError.ArgumentIsNull, null, "contentBytes"); }
                return ContentEncoding.GetString(this.contentBytes);
            }
        }

        byte[] IFrameContent.AsBinary
        {
            get
            {
                if (contentBytes == null) { throw new FrameException(FrameError.ArgumentIsNull, null, "contentBytes"); }
                // Returns a copy, so callers cannot alter the bytes the frame holds.
                return (byte[])this.contentBytes.Clone();
            }
        }

        public static RendatroFrame Create(FrameDirection direction, byte address, params string[] fields)
        {
            if (fields == null)
                throw new FrameException(FrameError.ArgumentIsNull, "can't be bull", "fields");

            return new RendatroFrame(direction, address, fields);
        }

        /// <summary>
        /// Example: fields "5" and "1" give the direction character, the address in hex, "5\t1\t",
        /// the checksum and "\r\n". The checksum covers everything before it.
        /// </summary>
        private  static byte[] FinalizeFrame(RendatroFrame frame)
        {
            string frameContent = ((char)(byte)frame.direction).ToString();
            frameContent += frame.address.ToHex();
            foreach (string field in frame.fields)
            {
                // A null field still writes its separator, so Create(string) returns it as an
                // empty string.
                if (field == null)
                {
                    frameContent += RendatroFrame.SEPARATOR;
                    continue;
                }
                
                frameContent += field + RendatroFrame.SEPARATOR;
            }
            
            // Only true when there are no fields, leaving just the header. Such a frame is 8
            // characters long, under the 9 that Create(string) accepts.
            if (!frameContent.EndsWith(RendatroFrame.SEPARATOR))
                frameContent += RendatroFrame.SEPARATOR;

            byte[] contentEncoded = RendatroFrame.ContentEncoding.GetBytes(frameContent);

            // The checksum is computed over the UTF-8 bytes rather than the characters, then
            // appended as text, and the whole text is encoded again.
            frame.checkSum = Rendatro.Utility.MiscUtil.ComputeXOR(contentEncoded);
            frameContent += frame.checkSum.ToHex() + RendatroFrame.EndOfFrame;

            contentEncoded = ContentEncoding.GetBytes(frameContent);

            return contentEncoded;                        
        }
        /// <summary>
        /// Only null or empty input gives null; other bad content still throws FrameException from
        /// Create.
        /// </summary>
        public static RendatroFrame TryCreate(byte[] content)
        {
            try
            {
                if (content==null || content.Length<1)
                return null;
                return Create(ContentEncoding.GetString(content));
            }
            catch { throw; }
        }

        public static RendatroFrame TryCreate(string content)
        {
            try
            {
                if (content == null || content.Length < 1)
                    return null;
                return Create(content);
            }
            catch { throw; }
        }

        public static RendatroFrame Create(byte[] content)
        {
            if (content == null)
                throw new FrameException(FrameError.ArgumentIsNull, null, "content");
            // Encoding.UTF8 replaces invalid byte sequences when decoding, so such input is
            // re-encoded into different bytes and normally fails the checksum.
            return Create(ContentEncoding.GetString(content));
        }

        public static RendatroFrame Create(string content)
        {
            if (content == null)
                throw new FrameException(FrameError.ArgumentIsNull, null, "content");

            // Nine characters covers the 3-character header, one field character, a tab, the
            // 2-character checksum and CR LF.
            if (content.Length < 9)
                throw new FrameException(FrameError.OutOfRange, "content.Length is too short", "content");

            if (!content.EndsWith(RendatroFrame.EndOfFrame))
                throw new FrameException(FrameError.EndOfFrame, "content has incorrect EndOfFrame", "content");

            byte[] contentBytes = ContentEncoding.GetBytes(content);
            // The first byte must lie between the Request and Response values of FrameDirection.
            if (contentBytes[0] < (byte)FrameDirection.Request || contentBytes[0] > (byte)FrameDirection.Response)
                throw new FrameException(FrameError.Direction, "content has incorrect Direction", "content");

            // The last 4 bytes are the two checksum characters and CR LF. In a valid frame these
            // are ASCII, so counting from the end in bytes or in characters reaches the same
            // place.
            byte checkSumComputed = Rendatro.Utility.MiscUtil.ComputeXOR(contentBytes, 0, contentBytes.Length - 4);
            byte checkSum = 0;
            try
            {
                checkSum = content.Substring(content.Length - 4, 2).GetByte();
            }
            catch (Exception innerDcod)
            {
                throw new FrameException(FrameError.CheckSum, "Source CheckSum is corrupted", "content", innerDcod);
            }

            if (checkSumComputed != checkSum)
                throw new FrameException(FrameError.CheckSum, "CheckSum is not equal");


            byte ADDR = 0;
            try
            {
                ADDR = content.Substring(1, 2).GetByte();
            }
            catch (Exception innerDcod)
            {
                throw new FrameException(FrameError.DeviceAddress, "content has incorrect Address", null, innerDcod);
            }

            // Length - 8 drops the 3-character header, the final tab, the checksum and CR LF.
            // Example: direction D, address "0A", fields 5, 1, 0 and checksum cc give a
            // 13-character frame; Substring(3, 5) is "5\t1\t0", which splits into 5, 1, 0. A tab
            // inside a field would split it in two.
            string[] fields = content.Substring(3, content.Length - 8).Split(new string[] { RendatroFrame.SEPARATOR }, StringSplitOptions.None);

            RendatroFrame frame = new RendatroFrame();
            frame.direction = (FrameDirection)contentBytes[0];
            frame.address = ADDR;
            frame.fields = new List<string>(fields);

            // Stores the computed value, which has just been checked to equal the received one.
            frame.checkSum = checkSumComputed;
            frame.contentBytes = contentBytes;

            return frame;
        }


        /// <summary>
        /// Requests give null. For responses the last field is parsed once. If it is not an
        /// integer, null is returned and the parse is tried again on the next read. Example: last
        /// field "0" gives Value 0 and IsOK true, while "-1" gives IsOK false.
        /// </summary>
        public IResponseState AsResponse
        {
            get 
            { 
                if (direction == FrameDirection.Request)
                {
                    return null;
                }
                else
                {
                    if (responseState == int.MinValue)
                    {
                        try { this.responseState = int.Parse(fields[fields.Count - 1]); }
                        catch { return null; }
                    }

                    return this;
                }
            }
        }

        int IResponseState.Value { get { return this.responseState; } }
        bool IResponseState.IsOK { get { return this.responseState > -1; } }
        ResponseState IResponseState.State { get { return (ResponseState)this.responseState; } }
    } 
}
