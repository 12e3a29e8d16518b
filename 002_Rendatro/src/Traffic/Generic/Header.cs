using System;
using Rendatro.Traffic.Core;
using System.Diagnostics;

namespace Rendatro.Traffic.Generic
{
    /// <summary>
    /// Header with numeric arguments consists of 'command code' <see cref="Arg0"/> and <see cref="Int64.MinValue"/> to <see cref="Int64.MaxValue"/> as 'parameter'.
    /// </summary>
    /// <typeparam name="Arg0">The numeric type of 'command code'.</typeparam>
    [DebuggerDisplay("{ToString()}")]
    public class Header<Arg0> : Header
        where Arg0 : struct, IComparable, IConvertible
    {
        #region Privates...

        /// <summary>
        /// These two fields are the only state. The base arguments field is never written by this
        /// type.
        /// </summary>
        Arg0 argument_0;
        long param;

        #endregion

        #region Constructors...

        /// <summary>
        /// <see cref="Header{Arg0}"/> instance.
        /// </summary>
        public Header() : this(default(Arg0), 0) { }
        
        /// <summary>
        /// <see cref="Header{Arg0}"/> instance.
        /// </summary>
        /// <param name="arguments"><see cref="String"/> arguments</param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException" />
        public Header(params string[] arguments) : base(arguments) { }

        /// <summary>
        /// Initializes <see cref="Header{Arg0}"/> instance with 'arg0'.
        /// </summary>
        /// <param name="arg0">Value of <see cref="Arg0"/></param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException" />
        public Header(Arg0 arg0) : this(arg0, 0) { }

        /// <summary>
        /// Initializes <see cref="Header{Arg0}"/> instance with 'arg0' and 'param'.
        /// </summary>
        /// <param name="arg0">Numeric command code.</param>
        /// <param name="param">Numeric parameter assigned to 'command code'.</param>
        /// <exception cref="Rendatro.Traffic.Core.FrameException" />
        public Header(Arg0 arg0, Int64 param) { Argument0 = arg0; Param = param; }

        #endregion

        #region Public members...

        /// <summary>
        /// Argument of header that represents 'command code'.
        /// </summary>
        public Arg0 Argument0 { get { return argument_0; } set { argument_0 = value; } }

        /// <summary>
        /// Parameter assigned to second argument.
        /// </summary>
        public Int64 Param { get { return param; } set { param = value; } }
        
        /// <summary>
        /// <see cref="String"/> collection of numeric arguments placed in header.
        /// </summary>
        /// <remarks>Set method of <see cref="Arguments"/> is used to initialize <see cref="Header{Arg0}"/> with instance based on <see cref="String"/> collection. It is not recommended to use it directly.</remarks>
        public override string[] Arguments 
        {
            // A new two-element array is built on each call, so changing the returned array
            // doesn't change the header.
            get { return new string[] { Utils.ToNumericString<Arg0>(Argument0), Param.ToString() }; }
            protected set
            {
                try
                {
                    if (value == null)
                        throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Arguments");
                    
                    // Only the first two elements are used; any further elements are ignored.
                    if (value.Length < 2)
                        throw new FrameException(FrameError.OutOfRange, "Length can't be < 2", "Arguments");

                    Argument0 = (Arg0)Utils.FromNumericString<Arg0>(value[0]);
                    // If this line throws after the line above succeeded and the error is
                    // swallowed, Argument0 is already updated while Param keeps its old value.
                    Param = Convert.ToInt64(value[1]);
                }
                catch (Exception e) { if (FrameException.ReThrow(e)) throw; }
            }
        }

        #endregion

        #region Overrides, and Interfaces Methods...

        public override string ToString()
        {
            // Argument0 is formatted with its own ToString here, not Utils.ToNumericString as in
            // Arguments, so this text may differ from the serialized content.
            return string.Format("{0};{1}", Argument0, Param);
        }
        #endregion
    }
}
