using System;
using Rendatro.Traffic.Core;
using Rendatro.Traffic;

namespace Rendatro.Traffic.Generic
{
	/// <summary>
	/// Generyczny przyk³ad prostego nag³ówka protoko³u.
	/// <para>Nale¿y przesi¹dk¹ stworzyæ instancje obiektu ³¹cz¹c odpowiedni generyczny obiekt <see cref="Request{THeader}"/> lub <see cref="Response{THeader,TState,TBody}"/>.</para>
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{ToString()}")]
	public class Header<Arg0, Arg1> : Header<Arg0>
		where Arg0 : struct,IComparable, IConvertible
		where Arg1 : struct, IComparable, IConvertible
	{
        /// <summary>
        /// Domyœlny konstruktor.
        /// </summary>
		public Header() : this(default(Arg0), default(Arg1)) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³ania ci¹gu argumentów.
        /// </summary>
        /// <param name="arguments">Ci¹g argumentów oddzielonych znakiem ";" .</param>
        public Header(params string[] arguments) : base(arguments) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        public Header(Arg0 arg0) : this(arg0, default(Arg1)) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego i drugiego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        /// <param name="arg1">Wartoœæ <see cref="Arg1"/></param>
        public Header(Arg0 arg0, Arg1 arg1) : this(arg0, arg1, 0L) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego, drugiego oraz trzeciego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        /// <param name="arg1">Wartoœæ <see cref="Arg1"/></param>
        /// <param name="param">Wartoœæ <see cref="Param"/></param>
        public Header(Arg0 arg0, Arg1 arg1, long param)
        {
            this.Argument0 = arg0;
            this.Argument1 = arg1;
            this.Param = param;
        }

		private Arg1 argument_1;

        /// <summary>
        /// Drugi argument w nag³ówku ramki.
        /// </summary>
		public Arg1 Argument1
		{
			get { return this.argument_1; }
			set  {  this.argument_1 = value;  }
		}

        /// <summary>
        /// Wszystkie argumenty w nag³ówku ramki.
        /// </summary>
        public override string[] Arguments
        {
            get
            {
                // The order here must match the positions the setter reads: Argument0, Argument1,
                // then Param at index 2. The three-argument header moves Param to index 3, so keep
                // getter and setter in step when adding an argument.
                return new string[]
                {
                    Core.Utils.ToNumericString(this.Argument0),
                    Core.Utils.ToNumericString(this.Argument1),
                    this.Param.ToString(),
                };
            }
            protected set
            {
                try
                {
                    // At least three items are required and any beyond the third are ignored. Null
                    // or short arrays raise FrameException, which, like any other failure here, is
                    // rethrown only when FrameException.ReThrow says so.
                    if (value == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Arguments");
                    if (value.Length < 3) throw new FrameException(FrameError.OutOfRange, "Length can't be < 3", "Arguments");

                    // Values are assigned one by one. If a later item fails to parse and the
                    // exception is not rethrown, the earlier arguments keep their new values and
                    // the rest keep their old ones.
                    this.Argument0 = Core.Utils.FromNumericString<Arg0>(value[0]);
                    this.Argument1 = Core.Utils.FromNumericString<Arg1>(value[1]);
                    // Convert.ToInt64 uses the current culture. It throws on text that is not an
                    // integer or lies outside the long range, e.g. "9223372036854775808".
                    this.Param = Convert.ToInt64(value[2]);
                }
                catch (Exception ex)
                {
                    // When ReThrow returns false, the exception is swallowed and the setter
                    // returns without signalling failure.
                    if (FrameException.ReThrow(ex)) throw;
                }
            }
        }

        /// <summary>
        /// Zostaje przes³oniêta metoda. Wyœwietla zawartoœæ obiektu. Wraæa info. o description: Argument0;Argument1;Param lub null.
        /// </summary>
        /// <returns>Ci¹g informacyjny o obiekcie.</returns>
        public override string ToString()
        {
            // This uses each value's own ToString, not Utils.ToNumericString, so the display text
            // need not match the strings in Arguments.
            return string.Format("{0};{1};{2}", this.Argument0, this.Argument1, this.Param);
        }
	}

    /// <summary>
    /// Generyczny przyk³ad prostego nag³ówka protoko³u.
    /// <para>Nale¿y przesi¹dk¹ stworzyæ instancje obiektu ³¹cz¹c odpowiedni generyczny obiekt <see cref="Request{THeader}"/> lub <see cref="Response{THeader,TState,TBody}"/>.</para>
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public class Header<Arg0, Arg1, Arg2> : Header<Arg0, Arg1>
        where Arg0 : struct,IComparable, IConvertible
        where Arg1 : struct, IComparable, IConvertible
        where Arg2 : struct, IComparable, IConvertible
    {
        /// <summary>
        /// Domyœlny konstruktor.
        /// </summary>
        public Header() : this(default(Arg0), default(Arg1), default(Arg2)) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³ania ci¹gu argumentów.
        /// </summary>
        /// <param name="arguments">Ci¹g argumentów oddzielonych znakiem ";" .</param>
        public Header(params string[] arguments) : base(arguments) { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        public Header(Arg0 arg0)
            : this(arg0, default(Arg1), default(Arg2))
        { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego i drugiego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        /// <param name="arg1">Wartoœæ <see cref="Arg1"/></param>
        public Header(Arg0 arg0, Arg1 arg1)
            : this(arg0, arg1, default(Arg2))
        { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego, drugiego oraz trzeciego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        /// <param name="arg1">Wartoœæ <see cref="Arg1"/></param>
        /// <param name="arg2">Wartoœæ <see cref="Arg2"/></param>
        public Header(Arg0 arg0, Arg1 arg1, Arg2 arg2)
            : this(arg0, arg1, arg2, 0L)
        { }
        /// <summary>
        /// Konstruktor nag³ówka z przes³aniem wartoœci pierwszego, drugiego, trzeciego oraz czwartego argumentu.
        /// </summary>
        /// <param name="arg0">Wartoœæ <see cref="Arg0"/></param>
        /// <param name="arg1">Wartoœæ <see cref="Arg1"/></param>
        /// <param name="arg2">Wartoœæ <see cref="Arg2"/></param>
        /// <param name="param">Wartoœæ <see cref="Param"/></param>
        public Header(Arg0 arg0, Arg1 arg1, Arg2 arg2, long param)
        {
            // The implicit base call runs Header<Arg0, Arg1>(), which already assigns defaults and
            // Param 0 through its own constructor chain. These assignments then overwrite those
            // values.
            this.Argument0 = arg0;
            this.Argument1 = arg1;
            this.Argument2 = arg2;
            this.Param = param;
        }

        private Arg2 argument_2;

        /// <summary>
        /// Trzeci argument nag³ówka ramki.
        /// </summary>
        public Arg2 Argument2
        {
            get { return this.argument_2; }
            set { this.argument_2 = value; }
        }
        /// <summary>
        /// Zwraca tablicê wszystkich argumentów.
        /// </summary>
        public override string[] Arguments
        {
            get
            {
                // This has the same layout as the two-argument header with Argument2 inserted, so
                // Param moves to index 3. The setter below must read the same positions.
                return new string[]
                {
                    Core.Utils.ToNumericString(this.Argument0),
                    Core.Utils.ToNumericString(this.Argument1),
                    Core.Utils.ToNumericString(this.Argument2),
                    this.Param.ToString(),
                };
            }
            protected set
            {
                try
                {
                    if (value == null) throw new FrameException(FrameError.ArgumentIsNull, "Params can't be null", "Arguments");
                    // Four items are required and extra items are ignored. Earlier assignments
                    // stay in place if a later one fails and is not rethrown.
                    if (value.Length < 4) throw new FrameException(FrameError.OutOfRange, "Length can't be < 4", "Arguments");

                    this.Argument0 = Core.Utils.FromNumericString<Arg0>(value[0]);
                    this.Argument1 = Core.Utils.FromNumericString<Arg1>(value[1]);
                    this.Argument2 = Core.Utils.FromNumericString<Arg2>(value[2]);
                    this.Param = Convert.ToInt64(value[3]);
                }
                catch (Exception ex)
                {
                    if (FrameException.ReThrow(ex)) throw;
                }
            }
        }
        /// <summary>
        /// Zostaje przes³oniêta metoda. Wyœwietla zawartoœæ obiektu. Wraæa info. o description: Argument0;Argument1;Argument2;Param lub null.
        /// </summary>
        /// <returns>Ci¹g informacyjny o obiekcie.</returns>
        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3}", this.Argument0, this.Argument1, this.Argument2, this.Param);
        }
    }
}
