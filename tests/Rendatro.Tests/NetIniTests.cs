using System;
using System.IO;
using System.IO.Ports;
using Rendatro.Configuration;
using Xunit;

namespace Rendatro.Tests
{
    public class NetIniTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "rds-ini-" + Guid.NewGuid().ToString("N"));

        public NetIniTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        string In(string name) { return Path.Combine(folder, name); }

        // A file is loaded, read typed whatever the case of its names, changed with Changed
        // raised, saved and read back.
        [Fact]
        public void NetIni_LoadsGetsSetsAndSaves()
        {
            File.WriteAllLines(In("a.ini"), new[] { "; device", "[Port]", "Baud = 9600", "Parity = Even", "[Tcp]", "Host = 127.0.0.1" });
            var ini = new NetIni(In("a.ini"));
            Assert.Equal(9600, ini.Get<int>("port", "BAUD"));
            Assert.Equal(Parity.Even, ini.Get("Port", "Parity", Parity.None));

            NetIni.ChangedEventArgs changed = null;
            ini.Changed += (s, e) => changed = e;
            ini["Port", "Baud"] = "19200";
            Assert.Equal("9600", changed.OldValue);
            Assert.False(changed.IsNew);
            Assert.True(ini.IsChanged);
            Assert.True(ini.Save());
            Assert.Equal(19200, new NetIni(In("a.ini")).Get<int>("Port", "Baud"));
        }

        // A missing file loads empty and saves nothing until it has a section; values with
        // '=', brackets or line breaks survive a save; SaveAs writes every section to the new
        // path and the source keeps its own; a value that does not convert gives the default.
        [Fact]
        public void NetIni_KeepsEncodedValuesAndSavesAs()
        {
            var ini = new NetIni(In("new.ini"));
            Assert.Empty(ini.GetSections());
            Assert.False(ini.Save());
            Assert.False(File.Exists(In("new.ini")));

            ini.Set("Conn", "Text", "TCP//a:1,KeepAlive=False");
            ini.Set("Conn", "Lines", "[x]\r\ny");
            ini.Set("Conn", "Port", "x");
            Assert.Equal(5, ini.Get("Conn", "Port", 5));

            ini.SaveAs(In("b.ini"));
            Assert.Equal(In("new.ini"), ini.Path);
            var loaded = new NetIni(In("b.ini"));
            Assert.Equal("TCP//a:1,KeepAlive=False", loaded["Conn", "Text"]);
            Assert.Equal("[x]\r\ny", loaded["Conn", "Lines"]);
        }
    }
}
