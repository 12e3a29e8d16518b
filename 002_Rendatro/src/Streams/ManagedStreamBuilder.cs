/*
 * Builds managed streams from settings objects or from a communication string of the form
 * provider//required,key=value, and turns settings back into that string. The builder keeps one
 * TCP and one serial settings object side by side. Setting Provider picks which of them becomes
 * Current, so switching back and forth keeps each one's values. SetSettings stores a settings
 * object in its matching slot and selects that provider; CreateManagedStream then builds a
 * TcpStream or SerialStream from Current. Parse runs the nested Deserializer to split the string,
 * then copies the required and optional parts onto fresh settings objects whose constructor
 * defaults cover any option left out.
 */
using System;
using System.ComponentModel;

using Rendatro.Localization;

namespace Rendatro.Streams
{
    /// <summary>
    /// This helper class allows build specific managed stream, provide serialization and deserialization communication string
    /// </summary>
    [LocalizedCategory("Stream Settings")]
    [LocalizedDisplayName("Stream Settings")]
    [LocalizedDescription("Setting values for ManagedStream")]
    [TypeConverter(typeof(Design.UnsortedConverter))]
    [DefaultProperty(nameof(Provider))]
    public class ManagedStreamBuilder
    {
        #region [  FIELDS  ]

        /// <summary>
        /// Starts at None without going through the Provider setter, so Current stays null and
        /// CreateManagedStream returns null until a provider is chosen or settings are set.
        /// </summary>
        ManagedStreamProvider _provider = ManagedStreamProvider.None;
        /// <summary>
        /// Both slots start with default settings objects, so choosing a provider before any
        /// SetSettings call gives defaults rather than null.
        /// </summary>
        ManagedStreamSettings _tcp = new TcpSettings();
        ManagedStreamSettings _rs232 = new SerialSettings();

        #endregion
        #region [  CONSTRUCTION  ]

        /// <summary>
        /// Initializes a new instance of <see cref="ManagedStreamBuilder"/> class
        /// </summary>
        public ManagedStreamBuilder() { }

        /// <summary>
        /// Initializes a new instance of <see cref="ManagedStreamBuilder"/> class with predefined settings
        /// </summary>
        /// <param name="settings">The settings</param>
        public ManagedStreamBuilder(ManagedStreamSettings settings)
        {
            // A null or unsupported settings object leaves the builder at provider None; the false
            // result is not reported to the caller.
            SetSettings(settings);
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="ManagedStreamBuilder"/> class with predefined settings
        /// </summary>
        /// <param name="settings">The settings</param>
        public ManagedStreamBuilder(string settings)
        {
            // A string that cannot be parsed, or that names provider None, leaves the builder at
            // None without throwing, because this path goes through TryParse.
            SetSettings(settings);
        }
        
        #endregion
        #region [  METHODS  ]

        /// <summary>
        /// Set settings from string
        /// </summary>
        /// <param name="settings">String settings object</param>
        /// <returns></returns>
        public bool SetSettings(string settings)
        {
            // Strings this check rejects return false without being parsed.
            if (settings.IsNullOrEmpty())
                return false;

            // TryParse returns null both for parse failures and for provider None, and the object
            // overload turns that null into false. On success, the matching slot is replaced and
            // Provider switches to it.
            return SetSettings(TryParse(settings));
        }
        
        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <returns></returns>
        public string GetSettings()
        {
            // Writes the required values and only those options that differ from their defaults;
            // for example, a default serial Current gives RS232//COM1:9600, and with no provider
            // the result is None.
            return GetString(Current, false);
        }

        /// <summary>
        /// Set settings based on <see cref="ManagedStreamSettings"/> object
        /// </summary>
        /// <param name="settings">The managed stream settings object to configure</param>
        /// <returns>
        ///   <c>true</c> when configured, otherwise <c>false</c>
        /// </returns>
        public bool SetSettings(ManagedStreamSettings settings)
        {
            // Null returns false and leaves Provider and both stored slots unchanged.
            if (settings.IsNull())
                return false;

            // The type is compared exactly, so a subclass of TcpSettings or SerialSettings falls
            // through to false.
            if (typeof(TcpSettings).Equals(settings.GetType()))
            {
                // The caller's object itself is stored, so later changes the caller makes to it
                // show up in Current.
                _tcp = settings;
                // Provider is set after the slot is replaced so that the setter picks up the new
                // object as Current.
                Provider = ManagedStreamProvider.TCP;
                return true;
            }

            if (typeof(SerialSettings).Equals(settings.GetType()))
            {
                _rs232 = settings;
                Provider = ManagedStreamProvider.RS232;
                return true;
            }

            return false;
        }

        #endregion
        #region [  PROPERTIES  ]

        /// <summary>
        /// The setter records the provider and points Current at the stored slot for it. None, or
        /// any value outside the switch, forces None and a null Current. RefreshProperties.All
        /// makes a property grid reload the other properties, so the displayed Current follows the
        /// choice.
        /// </summary>
        [LocalizedDisplayName("Provider")]
        [LocalizedCategory("Stream Settings")]
        [LocalizedDescription("Select type of Provider")]
        /// <summary>
        /// Gets or sets the type of communication provider
        /// </summary>
        [DefaultValue(typeof(ManagedStreamProvider), "none")]
        [RefreshProperties(RefreshProperties.All)]
        public ManagedStreamProvider Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;

                switch (value)
                {
                    case ManagedStreamProvider.TCP:
                        Current = _tcp;
                        break;
                    case ManagedStreamProvider.RS232:
                        Current = _rs232;
                        break;
                    case ManagedStreamProvider.None:
                        _provider = ManagedStreamProvider.None;
                        Current = null;
                        break;
                    default:
                        // Undefined enum values, such as a cast integer, are normalised to None
                        // here.
                        _provider = ManagedStreamProvider.None;
                        Current = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the current settings object
        /// </summary>
        public ManagedStreamSettings Current { get; private set; }

        #endregion  
        #region [  METHODS  ]

        /// <summary>
        /// Creates the managed stream.
        /// </summary>
        /// <returns></returns>
        public ManagedStream CreateManagedStream()
        {
            // Returns null when no provider is selected.
            return CreateManagedStream(Current);
        }

        #endregion
        #region [  OVERRIDES  ]

        /// <summary>
        /// Returns a String that represents the current ManagedStreamBuilder.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetString(Current);
        }

        /// <summary>
        /// Returns a String that represents the current ManagedStreamBuilder.
        /// </summary>
        /// <param name="joinOptionals">If true adds all variables</param>
        /// <returns></returns>
        public string ToString(bool joinOptionals = false)
        {
            return GetString(Current, joinOptionals);
        }

        /// <summary>
        /// A null builder throws here, whereas GetString(null) returns None.
        /// </summary>
        public static implicit operator string(ManagedStreamBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));

            return GetString(builder.Current);
        }

        #endregion
        #region [  STATIC METHODS  ]

        /// <summary>
        /// Creates the managed stream.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public static ManagedStream CreateManagedStream(ManagedStreamSettings settings)
        {
            if (settings.IsNull())
                return null;

            // Uses the same exact type match as SetSettings; each call builds a new stream around
            // the given settings object.
            if (typeof(TcpSettings).Equals(settings.GetType()))
            {
                return new TcpStream((TcpSettings)settings);
            }

            if (typeof(SerialSettings).Equals(settings.GetType()))
            {
                return new SerialStream((SerialSettings)settings);
            }

            return null;
        }
        
        /// <summary>
        /// Creates the managed stream.
        /// </summary>
        /// <param name="stringSettings">The string settings.</param>
        /// <returns></returns>
        public static ManagedStream CreateManagedStream(string stringSettings)
        {
            // Unlike SetSettings(string), a malformed string throws here, because Parse raises
            // InvalidCastException; a string naming provider None returns null.
            var settings = Parse(stringSettings);

            if (settings.IsNull())
                return null;

            if (typeof(TcpSettings).Equals(settings.GetType()))
            {
                return new TcpStream((TcpSettings)settings);
            }

            if (typeof(SerialSettings).Equals(settings.GetType()))
            {
                return new SerialStream((SerialSettings)settings);
            }

            return null;
        }
        
        /// <summary>
        /// Return communication string from managed stream settings
        /// </summary>
        /// <param name="settings">Settings object</param>
        /// <param name="joinOptionals">If true adds all optional variables</param>
        /// <returns>String represented specific managed steam settings</returns>
        public static string GetString(ManagedStreamSettings settings, bool joinOptionals = false)
        {
            // Null settings serialize as None, which Parse reads back as null settings.
            if (settings.IsNull())
                return ManagedStreamProvider.None.ToString();

            var b = new System.Text.StringBuilder();
            var t = settings.GetType();

            if (t.Equals(typeof(TcpSettings)))
            {
                // Example: Host server, Port 502, KeepConnected true and KeepAlive false gives
                // TCP//server:502,KeepAlive=False. A flag that is true is left out unless
                // joinOptionals is set.
                b.Append(ManagedStreamProvider.TCP.ToString() + "//");
                var set = (TcpSettings)settings;
                b.AppendFormat("{0}:{1}", set.Host, set.Port);
                if (joinOptionals || !set.KeepConnected) b.AppendFormat(",KeepConnected={0}", set.KeepConnected);
                if (joinOptionals || !set.KeepAlive) b.AppendFormat(",KeepAlive={0}", set.KeepAlive);
            }

            if (t.Equals(typeof(SerialSettings)))
            {
                b.Append(ManagedStreamProvider.RS232.ToString() + "//");
                var set = (SerialSettings)settings;
                b.AppendFormat("{0}:{1}", set.PortName, set.BaudRate);
                // Only no parity, 8 data bits, one stop bit and KeepConnected true are left out,
                // and these match the SerialSettings defaults that Parse starts from; for example,
                // COM3 at 19200 with even parity gives RS232//COM3:19200,Parity=Even.
                if (joinOptionals || set.Parity != System.IO.Ports.Parity.None) b.AppendFormat(",Parity={0}", set.Parity);
                if (joinOptionals || set.DataBits != 8) b.AppendFormat(",DataBits={0}", set.DataBits);
                if (joinOptionals || set.StopBits != System.IO.Ports.StopBits.One) b.AppendFormat(",StopBits={0}", set.StopBits);
                if (joinOptionals || !set.KeepConnected) b.AppendFormat(",KeepConnected={0}", set.KeepConnected);
            }

            // A settings type other than these two gives an empty string.
            return b.ToString();
        }
        
        /// <summary>
        /// Parses the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException">Invalid communication string</exception>
        public static ManagedStreamSettings Parse(string settings)
        {
            // The Deserializer catches its own errors, such as a null string or a missing //
            // separator, and each one is rethrown here as InvalidCastException with the original
            // as the inner exception.
            var d = new Deserializer(settings);

            if (d.HasException)
                throw new InvalidCastException("Invalid communication string", d.Exception);

            // False when no key=value pair was kept, in which case the constructor defaults stay
            // as they are.
            var hasOptionals = d.Optionals.LengthEx() > 0;

            switch (d.Provider)
            {
                case ManagedStreamProvider.TCP:
                    var tcpSettings = new TcpSettings();
                    // Only the first two colon-separated parts are read. A string with no port
                    // part throws IndexOutOfRangeException here rather than InvalidCastException.
                    tcpSettings.Host = d.Required[0];
                    tcpSettings.Port = d.Required[1].ConvertTo<int>();

                    if (!hasOptionals)
                        return tcpSettings;

                    // Keys match case-insensitively through the dictionary's comparer, so
                    // keepalive=false also applies; unknown keys are ignored.
                    if (d.Optionals.ContainsKey("KeepAlive")) tcpSettings.KeepAlive = d.Optionals["KeepAlive"].ConvertTo<bool>();
                    if (d.Optionals.ContainsKey("KeepConnected")) tcpSettings.KeepConnected = d.Optionals["KeepConnected"].ConvertTo<bool>();

                    return tcpSettings;

                case ManagedStreamProvider.RS232:
                    var portSettings = new SerialSettings();
                    portSettings.PortName = d.Required[0];
                    portSettings.BaudRate = d.Required[1].ConvertTo<int>();

                    if (!hasOptionals)
                        return portSettings;

                    if (d.Optionals.ContainsKey("DataBits")) portSettings.DataBits = d.Optionals["DataBits"].ConvertTo<int>();
                    if (d.Optionals.ContainsKey("Parity")) portSettings.Parity = d.Optionals["Parity"].ConvertTo<System.IO.Ports.Parity>();
                    if (d.Optionals.ContainsKey("StopBits")) portSettings.StopBits = d.Optionals["StopBits"].ConvertTo<System.IO.Ports.StopBits>();
                    if (d.Optionals.ContainsKey("KeepConnected")) portSettings.KeepConnected = d.Optionals["KeepConnected"].ConvertTo<bool>();

                    return portSettings;
                
                case ManagedStreamProvider.None:
                    break;

                default:
                    break;
            }

            // Provider None yields null settings, not an exception.
            return null;
        }

        /// <summary>
        /// Try parse string.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public static ManagedStreamSettings TryParse(string settings)
        {
            // Every exception from Parse, including the unwrapped index error for a missing port,
            // becomes a null result.
            try
            {
                return Parse(settings);
            }
            catch
            {
                // ignored
            }

            return null;
        }

        #endregion
        #region [  NESTED STRUCT  ]

        /// <summary>
        /// Splits a communication string into provider, required parts and optional key=value
        /// pairs, and stores any failure in Exception instead of throwing. Required and Optionals
        /// stay null when the provider is None, and Optionals also stays null when there are no
        /// optional parts.
        /// </summary>
        internal class Deserializer
        {
            #region [  FIELDS  ]

            public string[] Required;
            public System.Collections.Generic.Dictionary<string, string> Optionals;
            public Exception Exception;

            #endregion
            #region [  CONSTRUCTION  ]

            /// <summary>
            /// Initializes a new instance of <see cref="Deserializer"/> class with predefined settings
            /// </summary>
            /// <param name="settings">The settings</param>
            public Deserializer(string settings)
            {
                try
                {
                    // Either // or \\ separates the provider from the rest; for example,
                    // RS232//COM3:19200;Parity=Even gives provider RS232, required parts COM3 and
                    // 19200, and the optional pair Parity=Even.
                    var baseSplit = settings.Split(new[] { @"//", @"\\" });
                    this.Provider = Rendatro.Utility.EnumConvert<ManagedStreamProvider>.ToEnum(baseSplit[0].Trim());
                    if (this.Provider == ManagedStreamProvider.None) return;
                    // Commas and semicolons both separate parts; the first part holds the
                    // colon-separated required values.
                    var split = baseSplit[1].Split(new[] { @",", ";" });
                    
                    var required = split[0].Split(":");
                    this.Required = new string[required.Length];
                    for (var i = 0; i < this.Required.Length; i++)
                    {
                        this.Required[i] = required[i].Trim();
                    }

                    if (split.Length == 1) return;

                    this.Optionals = new System.Collections.Generic.Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    for (var i = 1; i < split.Length; i++)
                    {
                        var opt = split[i].Split("=");
                        // Parts without = are skipped. When a part has more than one =, the text
                        // after the second one is dropped, so a=b=c stores key a with value b.
                        if (opt.LengthEx() < 2)
                        {
                            continue;
                        }

                        // A key repeated in the string makes Add throw; the catch turns that into
                        // Exception, and Parse then turns it into InvalidCastException.
                        this.Optionals.Add(opt[0].Trim(), opt[1].Trim());
                    }
                }
                catch (Exception ex)
                {
                    this.Exception = ex;
                }
            } 

            #endregion
            #region [  PROPERTIES  ]

            /// <summary>
            /// Gets or sets the <see cref="ManagedStreamProvider"/>
            /// </summary>
            public ManagedStreamProvider Provider { get; private set; }

            /// <summary>
            /// Gets a value indicating whether this instance has exception.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance has exception; otherwise, <c>false</c>.
            /// </value>
            public bool HasException => this.Exception != null;

            #endregion
        }
        #endregion

    }
}
