/*
 * Holds the settings for either a serial or an Ethernet connection and converts them to and from a
 * semicolon-separated text form. The first field names the medium. Serial strings carry six more
 * fields: port name, baud rate, parity, data bits, stop bits and handshake. Ethernet strings carry
 * host and port. GetConnectionString builds the text from the private fields and TryCastString
 * reads text back into them, so Parse, IsValid and the string constructor all depend on both
 * methods using the same field order. The attributed properties and PortNameConverter support
 * property-grid editing, where each change refreshes the computed ConnectionString.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using Microsoft.VisualBasic.CompilerServices;
using Rendatro.Communication.Localization;

namespace Rendatro.Communication {
    /// <summary>Provides a simple way to create and manage the contents of connection strings used by the Serial and Ethernet comunication port classes.</summary>
    [Serializable()]
    [DefaultProperty("ConnectionString")]
    public class ConnectionStringBuilder {
        #region " Methods "

        #region " Constructors "
            /// <summary>Initializes a new instance of the ConnectionStringBuilder class.</summary>
            public ConnectionStringBuilder() {
                // Every constructor first writes the same defaults: 9600 baud, 8 data bits, no
                // parity, one stop bit, no handshake, COM1, port 4001 and the local machine name.
                // Fields of the medium not in use therefore still hold usable values if MediumType
                // is switched later.
                _MediumType = MediumType.None;
                _EthernetHost = Environment.MachineName;
                _EthernetPort = 4001;
                _SerialPortName = "COM1";
                _SerialBaudRate = SerialBaudRate.BR_9600;
                _SerialParity = Parity.None;
                _SerialDataBits = SerialDataBits.DB_8;
                _SerialStopBits = StopBits.One;
                _SerialHandshake = Handshake.None;
            }
            /// <summary>Initializes a new instance of the ConnectionStringBuilder class using the supplied Medium connection string.</summary>
            /// <param name="connectionString">The basis for the object's internal connection string that is represented by the ConnectionStringBuilder.</param>
            public ConnectionStringBuilder(string connectionString) {
                _MediumType = MediumType.None;
                _EthernetHost = Environment.MachineName;
                _EthernetPort = 4001;
                _SerialPortName = "COM1";
                _SerialBaudRate = SerialBaudRate.BR_9600;
                _SerialParity = Parity.None;
                _SerialDataBits = SerialDataBits.DB_8;
                _SerialStopBits = StopBits.One;
                _SerialHandshake = Handshake.None;
                // The parse result is discarded. On a null, empty or malformed string the instance
                // keeps the defaults above, with two exceptions: fields assigned before a failing
                // token keep their parsed values, and an unparsable first token leaves MediumType
                // at None.
                TryCastString(connectionString);
            }
            /// <summary>Initializes a new instance of the ConnectionStringBuilder class using the supplied Ethernet medium connection string.</summary>
            /// <param name="host">The name of the computer to which you intend to connect.</param>
            /// <param name="port">Ethernet port number to which you intend to connect.</param>
            public ConnectionStringBuilder(string host, int port) {
                _MediumType = MediumType.None;
                _EthernetHost = Environment.MachineName;
                _EthernetPort = 4001;
                _SerialPortName = "COM1";
                _SerialBaudRate = SerialBaudRate.BR_9600;
                _SerialParity = Parity.None;
                _SerialDataBits = SerialDataBits.DB_8;
                _SerialStopBits = StopBits.One;
                _SerialHandshake = Handshake.None;
                // Values go through the public setters, including the virtual MediumType, so a
                // derived override of that property is invoked before the derived constructor body
                // has run.
                MediumType = MediumType.Ethernet;
                EthernetHost = host;
                EthernetPort = port;
            }
            /// <summary>Initializes a new instance of the ConnectionStringBuilder class using the supplied serial medium connection string.</summary>
            /// <param name="portName">
            /// Port name.
            /// </param>
            /// <param name="baudRate">
            /// Baud rate of communication.
            /// </param>
            /// <param name="parity">
            /// Parity.
            /// </param>
            /// <param name="dataBits">
            /// Number of data bits.
            /// </param>
            /// <param name="stopBits">
            /// Number of stop bits.
            /// </param>
            public ConnectionStringBuilder(string portName, SerialBaudRate baudRate, Parity parity, SerialDataBits dataBits, StopBits stopBits) {
                _MediumType = MediumType.None;
                _EthernetHost = Environment.MachineName;
                _EthernetPort = 4001;
                _SerialPortName = "COM1";
                _SerialBaudRate = SerialBaudRate.BR_9600;
                _SerialParity = Parity.None;
                _SerialDataBits = SerialDataBits.DB_8;
                _SerialStopBits = StopBits.One;
                _SerialHandshake = Handshake.None;
                // Handshake is not a parameter, so it is set explicitly to None, the same as the
                // default written above.
                MediumType = MediumType.Serial;
                SerialBaudRate = baudRate;
                SerialDataBits = dataBits;
                SerialHandshake = Handshake.None;
                SerialParity = parity;
                SerialPortName = portName;
                SerialStopBits = stopBits;
            }
        #endregion " Constructors "
            
        #region " Public Static Methods "
            /// <summary>Creates Ethernet medium connection string.</summary>
            /// <param name="host">The name of the computer to which you intend to connect.</param>
            /// <param name="port">Ethernet port number to which you intend to connect.</param>
            public static ConnectionStringBuilder Create(string host, int port) {
                // Shorthand for the matching constructor; no validation is done, so a null host or
                // any int port is stored as given.
                return new ConnectionStringBuilder(host, port);
            }
            /// <summary>Creates Serial medium connection string.</summary>
            /// <param name="portName">
            /// Port name.
            /// </param>
            /// <param name="baudRate">
            /// Baud rate of communication.
            /// </param>
            /// <param name="parity">
            /// Parity.
            /// </param>
            /// <param name="dataBits">
            /// Number of data bits.
            /// </param>
            /// <param name="stopBits">
            /// Number of stop bits.
            /// </param>
            public static ConnectionStringBuilder Create(string portName, SerialBaudRate baudRate, Parity parity, SerialDataBits dataBits, StopBits stopBits) {
                return new ConnectionStringBuilder(portName, baudRate, parity, dataBits, stopBits);
            }
            /// <summary>Creates ConnectionStringBuilder from medium connection string.</summary>
            /// <param name="connectionString">The basis for the object's internal connection string that is represented by the ConnectionStringBuilder.</param>
            public static ConnectionStringBuilder Parse(string connectionString) {
                // This builds a default instance and then parses, which gives the same result as
                // the string constructor. A malformed string yields an instance rather than an
                // exception, so call IsValid first when a failure must be detected.
                ConnectionStringBuilder conStr = new ConnectionStringBuilder();
                conStr.TryCastString(connectionString);
                return conStr;
            }
            /// <summary>Tryies to verify connection string.</summary>
            /// <param name="connectionString">The basis for the object's internal connection string that is represented by the ConnectionStringBuilder.</param>
            public static bool IsValid(string connectionString) {
                // Parses into a throwaway instance of this base class, so overrides of
                // TryCastString in derived types are not used here.
                ConnectionStringBuilder conStr = new ConnectionStringBuilder();
                return conStr.TryCastString(connectionString);
            }
            /// <summary>Tries to verify current connection string.</summary>
            public virtual bool IsValid() {
                // Round-trips the current state through its text form. Example: EthernetHost "a;b"
                // with port 4001 serializes to "Ethernet;a;b;4001". Its third field "b" fails
                // int.Parse, so the result is false even though each property holds a value.
                return IsValid(GetConnectionString());
            }
        #endregion " Public Static Methods "

        #region " Protected Methods "
            /// <summary>Updates the ConnectionStringBuilder instance with the connection information in the supplied connection string.</summary>
            /// <param name="connectionString">The connection string that provides the data source.</param>
            /// <returns>Returns True if connection string is valid, otherwise False.</returns>
            protected internal virtual bool TryCastString(string connectionString) {
                string[] args;
                // Null or empty input is rejected before Split is reached.
                if (string.IsNullOrEmpty(connectionString)) {
                    return false;
                }
                args = connectionString.Split(';');
                if (args.Length < 0) {
                    return false;
                }
                try {
                    // Enum.Parse is case-sensitive here and accepts the member name written by
                    // GetConnectionString as well as a numeric string. Conversions.ToInteger turns
                    // the boxed enum into an int before the cast. An unknown name throws, which
                    // resets the medium to None and returns false.
                    _MediumType = (MediumType)Conversions.ToInteger(Enum.Parse(typeof(MediumType), args[0]));
                }
                catch (Exception ex) {
                    _MediumType = MediumType.None;
                    return false;
                }
                try {
                    // Any parsed value other than None, Serial or Ethernet, such as an undefined
                    // numeric token, falls to default and returns false while _MediumType keeps
                    // that value.
                    switch (_MediumType) {
                        case MediumType.None:
                            // None needs no further fields, and any tokens after the first are
                            // ignored.
                            return true;
                        case MediumType.Serial:
                            // Seven tokens are required: the medium plus six serial fields, and
                            // extra tokens are ignored. Example:
                            // "Serial;COM3;BR_9600;Even;DB_8;One;None" splits into exactly seven.
                            if (args.Length < 7) {
                                return false;
                            }
                            // Fields are assigned one at a time. If a later token fails to parse,
                            // the exception is caught below and the earlier fields keep their new
                            // values.
                            _SerialPortName = args[1];
                            _SerialBaudRate = (SerialBaudRate)Conversions.ToInteger(Enum.Parse(typeof(SerialBaudRate), args[2]));
                            _SerialParity = (Parity)Conversions.ToInteger(Enum.Parse(typeof(Parity), args[3]));
                            _SerialDataBits = (SerialDataBits)Conversions.ToInteger(Enum.Parse(typeof(SerialDataBits), args[4]));
                            _SerialStopBits = (StopBits)Conversions.ToInteger(Enum.Parse(typeof(StopBits), args[5]));
                            _SerialHandshake = (Handshake)Conversions.ToInteger(Enum.Parse(typeof(Handshake), args[6]));
                            return true;
                        case MediumType.Ethernet:
                            if (args.Length < 3) {
                                return false;
                            }
                            _EthernetHost = args[1];
                            // A non-numeric or out-of-range port token throws after the host has
                            // already been replaced, and the catch below turns that into false. A
                            // parsed number is not checked against any port range.
                            _EthernetPort = int.Parse(args[2]);
                            return true;
                        default:
                            return false;
                    }
                }
                catch (Exception ex) {
                    return false;
                }
            }
            /// <summary>
            /// Produces the exact field order TryCastString expects, and enums format as their
            /// member names, so the output parses back. Example: Ethernet with host "host1" and
            /// port 4001 gives "Ethernet;host1;4001". Fields of the inactive medium are left out of
            /// the text but kept in memory.
            /// </summary>
            protected virtual string GetConnectionString() {
                switch (_MediumType) {
                    case MediumType.None:
                        return MediumType.None.ToString();
                    case MediumType.Serial:
                        return string.Format("{0};{1};{2};{3};{4};{5};{6}", MediumType.Serial.ToString(), _SerialPortName, _SerialBaudRate, _SerialParity, _SerialDataBits, _SerialStopBits, _SerialHandshake);
                    case MediumType.Ethernet:
                        return string.Format("{0};{1};{2}", MediumType.Ethernet.ToString(), _EthernetHost, _EthernetPort.ToString());
                    default:
                        // Reached only for a MediumType outside the three named cases, such as an
                        // undefined numeric value stored by TryCastString or by the setter.
                        return string.Empty;
                }
            }
        #endregion " Protected Methods "

        /// <summary>
        /// Returns the same text as ConnectionString, so the result can be passed to Parse or to
        /// the string constructor.
        /// </summary>
        public override string ToString()
        {
            return ConnectionString;
        }
        #endregion " Methods "
                
        #region " Properties "
        /// <summary>
        /// Read-only and recomputed on every get. Text is loaded only through Parse, the string
        /// constructor or TryCastString. The DefaultValue "None" matches what a builder with
        /// MediumType None returns.
        /// </summary>
        [Browsable(true)]
        [DisplayNameEx("Attr.DisplayName.ConnectionString")]
        [DescriptionEx("Attr.Description.ConnectionString")]
        [CategoryEx("Attr.Category.Settings")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue("None"), NotifyParentProperty(true)]
        public string ConnectionString {
            get {
                return GetConnectionString();
            }
        }

        #region " Public Properties "
        /// <summary>
        /// Selects which of the fields below GetConnectionString writes and TryCastString reads;
        /// the other medium's fields stay in memory unchanged.
        /// </summary>
        private MediumType _MediumType;
        private string _EthernetHost;
        private int _EthernetPort;
        private string _SerialPortName;
        private SerialBaudRate _SerialBaudRate;
        private Parity _SerialParity;
        private SerialDataBits _SerialDataBits;
        private StopBits _SerialStopBits;
        private Handshake _SerialHandshake;

        const string C_MAIN= "Attr.Category.Settings";
        const string C_RS = "Attr.Category.RS232";
        const string C_TCP = "Attr.Category.TCP";
        const string N = "Attr.DisplayName.";
        const string D = "Attr.Description.";
        
        /// <summary>
        /// RefreshProperties.All, here and on the other properties, makes a property grid re-read
        /// every value after an edit, including ConnectionString. The setter does no validation.
        /// </summary>
        [DisplayNameEx("Attr.DisplayName.MediumType")]
        [DescriptionEx("Attr.Description.MediumType")]
        [CategoryEx("Attr.Category.Settings")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(MediumType), "None"), NotifyParentProperty(true)]
        public virtual MediumType MediumType {
            get { return _MediumType; }
            set { _MediumType = value; }
        }

        /// <summary>
        /// Stored as given. A value containing ';' shifts the fields of the text form, because
        /// TryCastString splits on that character.
        /// </summary>
        [DisplayNameEx("Attr.DisplayName.EthernetHost")]
        [DescriptionEx("Attr.Description.EthernetHost")]
        [CategoryEx("Attr.Category.TCP")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue("127.0.0.1"), NotifyParentProperty(true)]
        public string EthernetHost {
            get { return _EthernetHost; }
            set { _EthernetHost = value; }
        }
        
        [DisplayNameEx("Attr.DisplayName.EthernetPort")]
        [DescriptionEx("Attr.Description.EthernetPort")]
        [CategoryEx("Attr.Category.TCP")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(4001), NotifyParentProperty(true)]
        public int EthernetPort {
            get { return _EthernetPort; }
            set { _EthernetPort = value; }
        }

        /// <summary>
        /// PortNameConverter gives this property a fixed drop-down of COM port names in a property
        /// grid.
        /// </summary>
        [TypeConverter(typeof(PortNameConverter))]
        [DisplayNameEx("Attr.DisplayName.SerialPortName")]
        [DescriptionEx("Attr.Description.SerialPortName")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue("COM1"), NotifyParentProperty(true)]
        public string SerialPortName {
            get { return _SerialPortName; }
            set { _SerialPortName = value; }
        }

        [DisplayNameEx("Attr.DisplayName.SerialBaudRate")]
        [DescriptionEx("Attr.Description.SerialBaudRate")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(SerialBaudRate), "BR_9600"), NotifyParentProperty(true)]
        public SerialBaudRate SerialBaudRate {
            get { return _SerialBaudRate; }
            set { _SerialBaudRate = value; }
        }

        [DisplayNameEx("Attr.DisplayName.SerialParity")]
        [DescriptionEx("Attr.Description.SerialParity")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Parity), "None"), NotifyParentProperty(true)]
        public Parity SerialParity {
            get { return _SerialParity; }
            set { _SerialParity = value; }
        }

        [DisplayNameEx("Attr.DisplayName.SerialDataBits")]
        [DescriptionEx("Attr.Description.SerialDataBits")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(SerialDataBits), "DB_8"), NotifyParentProperty(true)]
        public SerialDataBits SerialDataBits {
            get { return _SerialDataBits; }
            set { _SerialDataBits = value; }
        }

        [DisplayNameEx("Attr.DisplayName.SerialStopBits")]
        [DescriptionEx("Attr.Description.SerialStopBits")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(StopBits), "One"), NotifyParentProperty(true)]
        public StopBits SerialStopBits {
            get { return _SerialStopBits; }
            set { _SerialStopBits = value; }
        }

        [DisplayNameEx("Attr.DisplayName.SerialHandshake")]
        [DescriptionEx("Attr.Description.SerialHandshake")]
        [CategoryEx("Attr.Category.RS232")]
        [Bindable(true), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Handshake), "None"), NotifyParentProperty(true)]
        public virtual Handshake SerialHandshake {
            get { return _SerialHandshake; }
            set { _SerialHandshake = value; }
        }
        #endregion " Public Properties "

        #endregion " Properties "
                
        #region " Internal Classes "
            /// <summary>
            /// Lists COM1 to COM254 regardless of which ports exist on the machine. Because
            /// GetStandardValuesExclusive returns true, a property grid offers only these names,
            /// though code can still assign any string.
            /// </summary>
            protected internal sealed class PortNameConverter : System.ComponentModel.StringConverter {
                public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
                    return true;
                }
                public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
                    System.Collections.ArrayList list = new System.Collections.ArrayList();

                    int i;
                    // Both loop bounds are inclusive, which gives 254 names.
                    for (i = 1; i <= 254; i++) {
                        list.Add(string.Format("COM{0}", i.ToString()));
                    }
                    return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
                }
                public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context) {
                    return true;
                }
            }
        #endregion

    }
}
