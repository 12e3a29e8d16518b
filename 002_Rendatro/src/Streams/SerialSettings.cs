/*
 * Holds the serial line parameters for a SerialStream on top of the inherited KeepConnected flag,
 * and supplies property-grid drop-downs for the port name, baud rate and data bits. The
 * parameterless constructor fills in COM1, 9600, no parity, 8 data bits, one stop bit and
 * KeepConnected true. ManagedStreamBuilder.GetString leaves out the last four options when they
 * hold these values, and Parse starts from this constructor, so omitted options read back as these
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Security.Permissions;

using Rendatro.Localization;

namespace Rendatro.Streams
{
    /// <summary>
    /// Provide settings for SerialStream
    /// </summary>
    [DefaultProperty(nameof(PortName))]
    public class SerialSettings : ManagedStreamSettings
    {
        #region [  FIELDS  ]

        /// <summary>
        /// Initializes a new instance of <see cref="SerialSettings"/> class
        /// </summary>
        public SerialSettings()
            : this("COM1", 9600, Parity.None, 8, StopBits.One, true) { }

        /// <summary>
        /// Initializes a new instance of <see cref="SerialSettings"/> class with predefined settings
        /// </summary>
        /// <param name="portName">Name of the port (port number)</param>
        /// <param name="baudRate">The baud rate</param>
        /// <param name="parity">The parity</param>
        /// <param name="dataBits">The number of data bits</param>
        /// <param name="stopBits">The number of stop bits</param>
        /// <param name="keepConnected">
        /// if set to <c>true</c> then serial stream use "keep open" feature
        /// </param>
        public SerialSettings(string portName, int baudRate, Parity parity = Parity.None, int dataBits = 8, StopBits stopBits = StopBits.One, bool keepConnected = true)
        {
            // Values are stored as given with no range checks, so a baud rate or data-bit count
            // outside the drop-down lists can still arrive through this constructor or through
            // Parse.
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.StopBits = stopBits;
            this.DataBits = dataBits;
            this.KeepConnected = keepConnected;
        }

        #endregion
        #region [  PROPERTIES  ]

        /// <summary>
        /// DefaultValue matches the parameterless constructor, so a property grid shows an
        /// unchanged port name as the default and can reset it to COM1; the converter limits
        /// choices to generated COM names.
        /// </summary>
        [LocalizedDescription("Numer (nazwa) portu RS232")]
        [DefaultValue("COM1")]
        [LocalizedCategory("Stream Settings")]
        [LocalizedDisplayName("PortName")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(PortNameConverter))]
        /// <summary>
        /// Actual portname
        /// </summary>
        public string PortName { get; set; }

        [LocalizedDescription("Prędkość transmisji - bitów na sekundę")]
        [DefaultValue(9600)]
        [LocalizedCategory("Stream Settings")]
        [LocalizedDisplayName("BaudRate")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(BaudRateConverter))]
        /// <summary>
        /// Baud rate
        /// </summary>
        public int BaudRate { get; set; }

        [LocalizedDescription("Protokół kontroli parzystości")]
        [LocalizedDisplayName("Parity")]
        [DefaultValue(typeof(Parity), "none")]
        [LocalizedCategory("Stream Settings")]
        [TypeConverter(typeof(LocalizedEnumConverter))]
        /// <summary>
        /// Actual parity
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// The drop-down offers 5 to 8, and 8 is also the value GetString leaves out.
        /// </summary>
        [LocalizedDescription("Bity danych")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [LocalizedDisplayName("DataBits")]
        [DefaultValue(8)]
        [LocalizedCategory("Stream Settings")]
        [TypeConverter(typeof(DataBitsConverter))]
        /// <summary>
        /// Actual number of data bits
        /// </summary>
        public int DataBits { get; set; }

        [LocalizedDescription("Bity stopu")]
        [LocalizedDisplayName("StopBits")]
        [DefaultValue(typeof(StopBits), "one")]
        [LocalizedCategory("Stream Settings")]
        [TypeConverter(typeof(LocalizedEnumConverter))]
        /// <summary>
        /// Actual number of stop bits
        /// </summary>
        public StopBits StopBits { get; set; }

        #endregion

        #region [  TYPECONVERTER  ]

        /// <summary>
        /// Offers COM1 through COM255, built fresh on each call from a counter rather than from the
        /// ports present on the machine. Because the values are exclusive, the grid will not accept
        /// free text.
        /// </summary>
        public class PortNameConverter : StringConverter
        {
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var list = new List<string>();
                for (var i = 1; i < 256; i++)
                    list.Add("COM{0}".FormatEx(i));
                return new TypeConverter.StandardValuesCollection(list);
            }

            public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// The 20 rates are built on the first call and kept in a static field, so every converter
        /// instance shares that one collection afterwards.
        /// </summary>
        [HostProtection(SecurityAction.LinkDemand, SharedState = true)]
        public class BaudRateConverter : Int32Converter
        {
            static volatile StandardValuesCollection values;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                if (values == null)
                {
                    var list = new List<int>(new[] { 110, 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 56000, 57600, 115200 });
                    list.AddRange(new[] { 128000, 153600, 230400, 256000, 460800, 921600 });
                    values = new StandardValuesCollection(list);
                }
                return values;
            }

            public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        
        /// <summary>
        /// Uses the same caching as the baud-rate list, here holding the four allowed data-bit
        /// counts.
        /// </summary>
        [HostProtection(SecurityAction.LinkDemand, SharedState = true)]
        public class DataBitsConverter : Int32Converter
        {
            static volatile StandardValuesCollection values;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                if (values == null)
                {
                    values = new StandardValuesCollection(new[] { 5, 6, 7, 8 });
                }
                return values;
            }

            public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        #endregion
    }
}
