using System;

namespace Rendatro.Traffic
{
    /// <summary>
    /// Klasa reprezentuje podstawowe dane dla ka¿dej trasy nag³ówka.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public sealed class Route : Core.ContentParser
    {
        private Core.FrameDirection direction;
        /// <summary>
        /// Zwraca lub ustawia trasê ramki w nag³ówku.
        /// </summary>
        public Core.FrameDirection Direction
        {
            get { return this.direction; }
            protected internal set
            {
                try
                {
                    // Only values that Enum.IsDefined accepts for FrameDirection are stored.
                    if (!DirectionIsDefined(value)) throw new FrameException(FrameError.Direction, "Property Direction has incorrect value", "value");

                    this.direction = value;
                }
                catch (Exception ex)
                {
                    // When ReThrow returns false, the invalid value is dropped silently and the
                    // previous direction stays; on a new Route that is the enum's default.
                    if (FrameException.ReThrow(ex)) throw;
                }
            }
        }

        private Int64 address;

        /// <summary>
        /// Zwraca lub ustawia adres trasy.
        /// </summary>
        public Int64 Address
        {
            get { return this.address; }
            // Any long is accepted, including negative values, which GetContent writes with their
            // minus sign.
            protected internal set { this.address = value; }
        }

        internal Route(string content)
        {
            // The bool result is ignored. If parsing fails and the exception is not rethrown, the
            // Route is still created with whatever fields were set.
            this.SetContent(content);
        }
        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Route"/>.
        /// <para>Z automatycznym ustaleniem adresu 0.</para>
        /// </summary>
        /// <param name="direction">Trasa zapytania.</param>
        public Route(Core.FrameDirection direction)
            : this(direction, 0L)
        { }

        /// <summary>
        /// Inicjalizuje now¹ instancjê klasy <see cref="Route"/>.
        /// </summary>
        /// <param name="direction">Trasa zapytania.</param>
        /// <param name="address">Adres trasy.</param>
        public Route(Core.FrameDirection direction, Int64 address)
        {
            this.Direction = direction;
            this.Address = address;
        }

        /// <summary>
        /// Pobiera zawartoœæ. W przypadku wyst¹pienia bl¹du zwraca null.
        /// </summary>
        /// <returns>Wygenerowany ci¹g danych. W przypadku wyst¹pienia bl¹du zwraca null.</returns>
        public override string GetContent()
        {
            // The text is the direction's numeric form followed directly by the address, with no
            // separator. SetContent reads back only one character for the direction, so a round
            // trip works only while that form is a single character. For example, a direction
            // rendered as "1" with address 42 gives "142".
            return Core.Utils.ToNumericString(this.Direction) + this.Address.ToString();
        }
        /// <summary>
        /// Metoda nadpisuj¹ca.
        /// <para>Ustawia zawartoœæ przes³anym ci¹giem danych.</para>
        /// </summary>
        /// <param name="content">Ci¹g otrzymnanych danych.</param>
        /// <returns>Zwraca wartoœæ true, w przypadku powodzenia operacji.</returns>
        protected internal override bool SetContent(string content)
        {
            try
            {
                // Direction is assigned before the address, so if the address fails to parse, the
                // direction has already changed. Null content, empty content, or a single
                // character all end in an exception; with one character, Substring(1) gives "",
                // which Convert.ToInt64 rejects.
                this.Direction = Core.Utils.FromNumericString<Core.FrameDirection>(content[0].ToString());
                this.Address = Convert.ToInt64(content.Substring(1));

                return true;
            }
            catch (Exception ex)
            {
                if (FrameException.ReThrow(ex)) throw;
                return false;
            }
        }

        internal static Route TryCreate(string content)
        {
            // This returns null only when an exception escapes the constructor, that is, when
            // ReThrow lets it through.
            try
            { return new Route(content); }
            catch { return null; }
        }
        /// <summary>
        /// Klonuje obecny obiekt.
        /// </summary>
        /// <returns>Sklonowany obiekt w nowej referencji.</returns>
        public Route Clone()
        {
            return new Route(this.Direction, this.Address);
        }
        /// <summary>
        /// Klonuje obecny obiekt.
        /// </summary>
        /// <param name="direction">Ustawa wartoœæ <see cref="Direction"/> w nowym obiekcie.</param>
        /// <returns>Sklonowany obiekt w nowej referencji.</returns>
        public Route Clone(Core.FrameDirection direction)
        {
            return new Route(direction, this.Address);
        }
        internal Route TryClone(Core.FrameDirection direction)
        {
            try
            { return this.Clone(direction); }
            catch { return null; }
        }

        /// <summary>
        /// Zwraca obiekt w postaci tekstu.
        /// <para>Format tekstu: Direction; Address</para>
        /// </summary>
        /// <returns>Obiekt w postaci tekstu.</returns>
        public override string ToString()
        {
            return string.Format("{0}; {1}", this.Direction, this.Address.ToString());
        }
        /// <summary>
        /// Okreœla, czy dany obiekt jest równy przekazanemu.
        /// </summary>
        /// <param name="r">Porównywany obiekt.</param>
        /// <returns>Wartoœæ true, je¿eli obiekt jest równy podanemu.</returns>
        public bool Equals(Route r)
        {
            if (r == null)
                return false;

            // Equality covers only Direction and Address.
            return (this.Direction == r.Direction && this.Address == r.Address);
        }
        /// <summary>
        /// Przes³oniêta metoda <see cref="Equals(Route)"/>.
        /// </summary>
        /// <param name="obj">Porównywany obiekt.</param>
        /// <returns>Wartoœæ true, je¿eli obiekt jest równy podanemu.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            Route r = obj as Route;
            return Equals(r);
        }
        /// <summary>
        /// Przes³oniêta metoda. Zwraca unikalny kod Hash dla obiektu.
        /// </summary>
        /// <returns>32-bitowy unikalny kod Hash dla obiektu, </returns>
        public override int GetHashCode()
        {
            // The hash is built from the enum name, not its numeric form, followed by the address.
            // Routes with the same direction and address always give the same value.
            return (this.Direction.ToString() + this.Address.ToString()).GetHashCode();
        }
        /// <summary>
        /// Przes³oniêty operator znaku równoœci.
        /// </summary>
        /// <param name="left">Obiekt do porównania.</param>
        /// <param name="right">Obiekt do porównania.</param>
        public static bool operator ==(Route left, Route right)
        {
            // Two null references compare equal; a single null does not.
            if (object.ReferenceEquals(left, right))
            {
                return true;
            }

            if ((object)left == null || (object)right == null)
            {
                return false;
            }

            return left.Equals(right);
        }
        /// <summary>
        /// Przes³oniêty operator znaku nierównoœci.
        /// </summary>
        /// <param name="left">Obiekt do porównania.</param>
        /// <param name="right">Obiekt do porównania.</param>
		public static bool operator !=(Route left, Route right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Sprawdza czy przekazana wartoœæ jest poprawn¹ trasow¹ ramki
        /// </summary>
        public static bool DirectionIsDefined(Core.FrameDirection value)
        {
            // Any exception from Enum.IsDefined is treated as an undefined value.
            try
            { return Enum.IsDefined(typeof(Core.FrameDirection), value); }
            catch { return false; }
        }
    }
}
