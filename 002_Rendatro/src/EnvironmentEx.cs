/*
 * Answers static questions about the running environment: OS version thresholds, whether the
 * process and the OS are 64-bit, the native processor architecture, and the entry assembly's
 * directory. Bitness combines the pointer size with a WOW64 check made through native calls. The
 * entry directory is computed on first read and cached, but the path-discovery permission is
 * demanded on every read.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace Rendatro
{
    public static class EnvironmentEx
    {
        static string entryDirectory;

        public static bool IsOSWindows7OrNewer
        {
            get
            {
                // Version(6, 01) is 6.1; a reported version with any build number above that also
                // compares as newer.
                return Environment.OSVersion.Version >= new Version(6, 01);
            }
        }

        public static bool IsOSVistaOrNewer
        {
            get
            {
                return Environment.OSVersion.Version >= new Version(6, 0);
            }
        }

        /// <summary>
        /// For a 64-bit OS, returns do not whether the current process is 64-bit, but 
        /// rather it determines if a sub process is running a 32-bit application.
        /// </summary>        
        public static bool IsWow64Process
        {
            [SecuritySafeCritical]
            get
            {
                bool isWow64;
                // The export is checked first, so where IsWow64Process is absent this yields false
                // instead of throwing; a failed call also yields false.
                return Rendatro.Win32API.Win32Native.DoesWin32MethodExist("kernel32.dll", "IsWow64Process") && Rendatro.Win32API.Win32Native.IsWow64Process(Rendatro.Win32API.Win32Native.GetCurrentProcess(), out isWow64) && isWow64;
            }
        }

        /// <summary>
        /// If <see cref="IsProgram64bits"/> return true, you shululd know, that you process is in 64 bit only.
        /// </summary>
        public static bool IsSystem64bits
        {
            get
            {
                // A 64-bit process implies a 64-bit OS; a 32-bit process sits on one only when
                // running under WOW64.
                return IntPtr.Size == 8 || IsWow64Process;
            }
        }


        public static bool IsProgram64bits
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        public enum ProcessorArchitecture
        {
            Unknown = 0,
            Bit32 = 1,
            Bit64 = 2,
            Itanium64 = 3
        }

        /// <summary>
        /// You can determine the number of bites on your system.
        /// </summary>
        public static ProcessorArchitecture ProcessorBits
        {
            get
            {
                try
                {
                    Rendatro.Win32API.SYSTEM_INFO info = new Rendatro.Win32API.SYSTEM_INFO();

                    // GetNativeSystemInfo reports the host's architecture even for a 32-bit
                    // process on a 64-bit OS; any exception falls through to Unknown.
                    Rendatro.Win32API.Win32Native.GetNativeSystemInfo(ref info);
                    switch (info.uProcessorInfo.wProcessorArchitecture)
                    {
                        case Rendatro.Win32API.Win32Native.PROCESSOR_ARCHITECTURE_AMD64:
                            return EnvironmentEx.ProcessorArchitecture.Bit64;
                        case Rendatro.Win32API.Win32Native.PROCESSOR_ARCHITECTURE_IA64: // Itanium-based
                            return EnvironmentEx.ProcessorArchitecture.Itanium64;
                        case Rendatro.Win32API.Win32Native.PROCESSOR_ARCHITECTURE_INTEL:
                            return EnvironmentEx.ProcessorArchitecture.Bit32;
                        case Rendatro.Win32API.Win32Native.PROCESSOR_ARCHITECTURE_UNKNOWN:
                        default:
                            return EnvironmentEx.ProcessorArchitecture.Unknown;
                    }
                }
                catch
                {
                    return EnvironmentEx.ProcessorArchitecture.Unknown;
                }
            }
        }

        public static string EntryDirectory
        {
            get
            {
                if (entryDirectory == null)
                {
                    // Relies on the process having an entry assembly with a file location.
                    entryDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }

                // Runs on every read, cached or not, so a caller lacking path-discovery permission
                // gets a SecurityException each time.
                new FileIOPermission(FileIOPermissionAccess.PathDiscovery, entryDirectory).Demand();

                return entryDirectory;
            }
        }
    }

}
