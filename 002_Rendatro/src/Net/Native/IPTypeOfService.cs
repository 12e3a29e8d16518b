namespace Rendatro.Net.Native
{

    /// <summary summary="IP TOS - Quality of Service Facilities">
    /// </summary>
    public struct IPTypeOfService
    {
        /// <summary>
        /// Raw TOS octet exactly as it sits in the IP header. The bit numbers in the summaries
        /// count from the most significant bit, so bit 0 is 0x80.
        /// </summary>
        private byte val;

        public IPTypeOfService(byte value)
        {
            val = value;
        }

        /// <summary summary="Bits 0-2: Precedence.">
        /// </summary>
        public ToSPrecedence Precedence
        {
            // The value is returned unshifted, so the enum values must sit in the top three bits
            // (0x20, 0x40 ... 0xE0) rather than 0 to 7.
            get { return (ToSPrecedence)(byte)(val & 0xE0); }
            set { val = (byte)((val & 0x1F) | ((byte)value & 0xE0)); }
        }

        /// <summary summary="Bit 3: Delay.">
        /// </summary>
        public ToSDelayLevel Delay
        {
            // The enum members are 0 or 1, shifted to and from bit 0x10.
            get { return (ToSDelayLevel)(byte)((val >> 4) & 1); }
            set { var b = val & 0xEF; val = (byte) (b | (((byte) value & 1) << 4)); }
        }

        /// <summary summary="Bit 4: Throughput.">
        /// </summary>
        public ToSLevel Throughput
        {
            get { return (ToSLevel)(byte)((val >> 3) & 1); }
            set { var b = val & 0xF7; val = (byte)(b | (((byte)value & 1) << 3)); }
        }

        /// <summary summary="Bit 5: Relibility.">
        /// </summary>
        public ToSLevel Relibility
        {
            get { return (ToSLevel)(byte)((val >> 2) & 1); }
            set { var b = val & 0xFB; val = (byte)(b | (((byte)value & 1) << 2)); }
        }

        /// <summary>
        /// Conversions in both directions let IPHeader store and read this struct as a single
        /// header octet.
        /// </summary>
        public static implicit operator byte(IPTypeOfService tos)
        { return tos.val; }

        public static implicit operator IPTypeOfService(byte tos)
        { return new IPTypeOfService(tos); }
    }

}
