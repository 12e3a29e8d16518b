using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Rendatro.Streams
{
    /// <summary>
    /// Clears fAbortOnError in the port's DCB before SerialPort opens it: with that flag set,
    /// Windows stops all reads and writes after a line error until the error is cleared. Only
    /// Windows has a DCB; on other systems nothing is done.
    /// </summary>
    public static class SerialPortFixer
    {
        private const uint AbortOnErrorFlag = 1u << 14;

        public static void Execute(string portName)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;

            // GENERIC_READ | GENERIC_WRITE, no sharing, OPEN_EXISTING.
            using (SafeFileHandle handle = CreateFile(@"\\.\" + portName, 0xC0000000, 0, IntPtr.Zero, 3, 0, IntPtr.Zero))
            {
                if (handle.IsInvalid) throw new Win32Exception();

                Dcb dcb = new Dcb();
                dcb.DCBlength = Marshal.SizeOf(typeof(Dcb));
                if (!GetCommState(handle, ref dcb)) throw new Win32Exception();
                dcb.Flags &= ~AbortOnErrorFlag;
                if (!SetCommState(handle, ref dcb)) throw new Win32Exception();
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Dcb
        {
            public int DCBlength;
            public int BaudRate;
            public uint Flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetCommState(SafeFileHandle file, ref Dcb dcb);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCommState(SafeFileHandle file, ref Dcb dcb);
    }
}
