namespace Rendatro.Streams
{
    using Rendatro.Localization;
    using System.ComponentModel;

    /// <summary>
    /// Ustawienia klasy ManagedStream,
    /// które umożliwiają komunikację za pomocą połączenia TCP.
    /// </summary>
    [DefaultProperty("Host")]
    public class TcpSettings : ManagedStreamSettings
    {
        /// <summary>
        /// Backing fields for Host, Port and KeepAlive. The setters store values without checks, so
        /// a null host or any port number is kept as given.
        /// </summary>
        private string host;
        private int port;
        private bool keepAlive;

        /// <summary>
        /// Inicjalizuj nowy obiekt TcpSettings z wartościami domyślnymi:
        ///     Host: 127.0.0.1
        ///     Port: 4001
        ///     KeepAlive: true
        ///     KeepConnected: true
        /// </summary>
        public TcpSettings()
            : this("127.0.0.1", 4001, true, true)
        {
        }

        /// <summary>
        /// Zainicjalizuj nowy obiekt TcpSettings za pomocą określonych wartości.
        /// </summary>
        /// <param name="host">
        /// Nazwa zdalnego hosta TCP.</param>
        /// <param name="port">
        /// Port połączenia TCP z hostem.</param>
        /// <param name="keepAlive">
        /// Wyznacz 'true' by sprawdzić czy host jest aktywny w sieci.
        /// </param>
        /// <param name="keepConnected">
        /// Pozostaw połączenie TCP po wyłączeniu wagi.
        /// </param>
        public TcpSettings(string host, int port, bool keepAlive = true, bool keepConnected = true)
        {
            // KeepConnected is not declared in this class and is assigned through the
            // ManagedStreamSettings base.
            this.Host = host;
            this.Port = port;
            this.KeepAlive = keepAlive;
            this.KeepConnected = keepConnected;
        }

        /// <summary>
        /// Pobierz lub ustaw nazwę hosta.
        /// </summary>
        [DefaultValue("127.0.0.1"), LocalizedDisplayName("Host")]
        [LocalizedDescription("Nazwa zdalnego hosta TCP"), RefreshProperties(RefreshProperties.Repaint)]
        public string Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        /// <summary>
        /// Pobierz lub ustaw numer zdalnego portu TCP.
        /// </summary>
        /// <value>
        /// Wartość domyślna to nr 4001.
        /// </value>
        [DefaultValue(4001), LocalizedDisplayName("Port"), RefreshProperties(RefreshProperties.Repaint)]
        [LocalizedDescription("Numer zdalnego portu TCP")]
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        /// <summary>
        /// Pobierz lub ustaw flagę rozpoznając sprawdzenia czy połączenie jest aktywne w sieci.
        /// </summary>
        /// <value>
        /// Ustaw true by sprawdzić aktywność połączenia TCP.
        /// </value>
        [DefaultValue(true), LocalizedDescription("Rozpoznawanie aktywności w sieci")]
        [TypeConverter(typeof(LocalizedBooleanConverter)), LocalizedDisplayName("KeepAlive")]
        public bool KeepAlive
        {
            get { return this.keepAlive; }
            set { this.keepAlive = value; }
        }
    }
}
