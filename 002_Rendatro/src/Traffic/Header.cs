using System;
using System.Linq;
using Rendatro.Traffic.Core;
using System.Diagnostics;
using System.Globalization;

namespace Rendatro.Traffic
{
    /// <summary>
    /// Header info
    /// </summary>
    /// <remarks>Basically this is nothing more than a wrapper class around 'string[]'.
    /// It's simple but usefull for storing header within 'Frame'.</remarks>
    [DebuggerDisplay("{ToString()}")]
    public class Header : ContentParser,
        IConverter<Header>
    {
        #region Privates...

        /// <summary>
        /// Stays null until content or arguments are assigned, so the parameterless constructor
        /// leaves a header with no arguments, and getters must allow for null.
        /// </summary>
        string[] arguments;

        #endregion

        #region Constructors...

        /// <summary>
        /// <see cref="Header"/> instance
        /// </summary>
        public Header() : base() { }

        /// <summary>
        /// <see cref="Header"/> instance assigned with 'content'
        /// </summary>
        /// <param name="content"><see cref="String"/> to be parsed and assigned to instance</param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException"/>
        protected internal Header(string content) { SetContent(content); }

        /// <summary>
        /// <see cref="Header"/> instance assigned with 'arguments'
        /// </summary>
        /// <param name="arguments"><see cref="String"/> arguments</param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException"/>
        public Header(params string[] arguments) { Arguments = arguments; }

        #endregion

        #region Public members...

        /// <summary>
        /// <see cref="String"/> collection of arguments placed in header in consecutive order.
        /// </summary>
        /// <exception cref="Rendatro.Traffic.Core.FrameException"/>
        public virtual string[] Arguments 
        {
            get { return arguments; }
            protected set
            {
                try
                {
                    // If FrameException.ReThrow swallows either of these errors, the previous
                    // arguments are kept unchanged.
                    if (value == null)
                        throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Arguments");

                    if (value.Length < 1)
                        throw new FrameException(FrameError.OutOfRange, "Length can't 0", "Arguments");

                    arguments = value;
                }
                catch (Exception e) { if (FrameException.ReThrow(e)) throw; }
            }
        }

        /// <summary>
        /// Indexer of headers arguments
        /// </summary>
        /// <param name="index">Index of argument, starting from 0</param>
        /// <exception cref="IndexOutOfRangeException"/>
        public string this[int index] { get { return Arguments[index]; } }

        /// <summary>
        /// The number of arguments in header.
        /// </summary>
        public int ArgumentsCount { get { var args = Arguments; return (args == null) ? 0 : args.Length; } }

        /// <summary>
        /// Determines if all header arguments are numeric.
        /// </summary>
        /// <remarks>First checks if arguments aren't null like 'Arguments != null', and for length greater than 0 (zero).</remarks>
        public bool IsArgumentsNumeric
        {
            get
            {
                var args = Arguments;
                if (args == null || args.Length < 1) return false;

                foreach (var item in args)
                {
                    // NumberStyles.Integer allows surrounding white space and a leading sign, but
                    // not decimals or group separators; values outside the long range also count
                    // as non-numeric.
                    try { long.Parse(item, NumberStyles.Integer); }
                    catch { return false; }
                }

                return true;
            }
        }

        #endregion

        #region Overrides, and Interfaces Methods...

        /// <summary>
        /// Converts arguments of header concatenated with <see cref="FrameMarkers.Separator"/> to string.
        /// </summary>
        /// <returns><see cref="String"/> representation of Arguments.</returns>
        /// <exception cref="Rendatro.Traffic.Core.FrameException"/>
        public sealed override string GetContent()
        {
            try
            {
                var params_ = Arguments;

                if (params_ == null)
                    throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "GetArguments()");

                if (params_.Length < 1)
                    throw new FrameException(FrameError.OutOfRange, "Length can't be 0", "GetArguments()");

                return Utils.JoinEx(params_, FrameMarkers.Separator.String);
            }
            catch (Exception e) { if (FrameException.ReThrow(e)) throw; return default(string); }
        }

        /// <summary>
        /// Sets up <see cref="Header"/> with arguments splitted and assigned based on 'content' from concatenation with <see cref="FrameMarkers.Separator"/>.
        /// </summary>
        /// <param name="content"><see cref="String"/> to be parsed and stored to Header</param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException"/>
        protected internal sealed override bool SetContent(string content)
        {
            // The arguments are cleared first, so a failed parse leaves the header empty rather
            // than holding stale arguments, and the check at the end shows whether the setter
            // accepted the split result.
            arguments = null;
            string[] args = null;
            
            try
            {
                if (content == null)
                    throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "content");

                // At least two characters are required; shorter content is rejected before
                // splitting.
                if (content.Length < 2)
                    throw new FrameException(FrameError.OutOfRange, "Length can't be < 2", "content");

                // split string arguments by separator
                args = Utils.SplitEx(content, FrameMarkers.Separator.Char);
            }
            catch (Exception e) { if (FrameException.ReThrow(e)) throw; return false; }

            // try setup header with arguments
            Arguments = args;
            // This is false when the setter rejected the split result without rethrowing.
            return (arguments != null);
        }

        /// <summary>
        /// Casts instance to specified <typeparamref name="TResult"/> type.
        /// </summary>
        /// <typeparam name="TResult">Type imports from <see cref="Header"/></typeparam>
        /// <returns>Cast object.</returns>
        public TResult Cast<TResult>() where TResult : Header, new()
        {
            // can be directly casted with 'as'
            if (typeof(TResult).Equals(typeof(Header))) return this as TResult;
            
            // return as target type
            if (typeof(TResult).Equals(GetType())) return this as TResult;

            // create header of target type
            var header_ = new TResult();

            // inject arguments
            header_.Arguments = this.Arguments;

            // returns new header with content of this header
            return header_;
        }

        /// <summary>
        /// Try casts instance to specified <typeparamref name="TResult"/> type.
        /// </summary>
        /// <typeparam name="TResult">Type imports from <see cref="Header"/></typeparam>
        /// <returns>Cast object on success or null on failure.</returns>
        public TResult TryCast<TResult>() where TResult : Header, new()
        {
            // Any failure while casting, including a rejected argument set on the target type,
            // gives null.
            try { return Cast<TResult>(); }
            catch { return default(TResult); }
        }

        internal static Header TryCreate(string content) 
        { 
            // Gives null instead of throwing when the content can't be parsed.
            try { return new Header(content); }
            catch { return null; }
        }

        #region Equality Members...

        /// <summary>
        /// Returns true if objects are equal, otherwise false
        /// </summary>
        /// <param name="h"><see cref="Header"/> object to be compared with</param>
        public bool Equals(Header h)
        {
            if (h == default(Header)) return false;
            // Equality compares the arguments that make up the content, so headers of different
            // types with the same content are equal, e.g. Header("1","2") and a typed header with
            // code 1 and parameter 2.
            return (Arguments ?? new string[0]).SequenceEqual(h.Arguments ?? new string[0]);
        }

        /// <summary>
        /// Returns true if objects are equal, otherwise false
        /// </summary>
        /// <param name="obj"><see cref="Header"/> object to be compared with</param>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // A non-Header object becomes null here and compares unequal.
            var h = (obj as Header);
            return Equals(h);
        }

        /// <summary>
        /// Returns a hash code for this instance based on <see cref="Rendatro.Traffic.Core.ContentParser.GetContent"/>.
        /// </summary>
        public sealed override int GetHashCode()
        {
            string content;
            // A header whose content can't be produced, such as one with no arguments, hashes to
            // 0, so all such headers compare equal.
            try { content = GetContent(); }
            catch { return default(int); }

            return content.GetHashCode();
        }

        public static bool operator ==(Header a, Header b)
        {
            // This covers two nulls. The casts on the next line avoid calling this operator again.
            if (object.ReferenceEquals(a, b)) return true;
            if ((object)a == null || (object)b == null) return false;

            return a.Equals(b);
        }

        public static bool operator !=(Header a, Header b)
        {
            return !(a == b);
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the current arguments
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string[] params_ = null;
            // Any failure of the getter gives an empty string, so ToString never throws from here.
            try { params_ = Arguments; } catch { return string.Empty; }
            if (params_ == null) params_ = new string[] { };
            // The ';' here is fixed and ignores FrameMarkers.Separator, so this text is for
            // display and need not match GetContent.
            return string.Format("{0}", string.Join(";", params_));
        }
        #endregion
    }
}
