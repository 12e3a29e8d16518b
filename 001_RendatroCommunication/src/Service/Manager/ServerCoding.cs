/*
 * Converts login, device, stream-encoder, connection and remote-state objects to text and back,
 * and wraps such text in byte frames for sending. Each scalar field is Base64 of its ASCII or
 * UTF-16 bytes, and fields are joined with the control characters 0x01–0x05, which never occur in
 * Base64 output, so a plain Split recovers them. A nested object is either Base64-wrapped again or
 * joined with a higher-level separator, so its inner separators never break the outer split. Most
 * decoders catch exceptions and return what they decoded so far, while the device and
 * stream-encoder decoders let exceptions reach their caller. FrameEncode puts destination and
 * command bytes between start and end markers around the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rendatro.Communication.Common;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace Rendatro.Communication.Service.Manager
{
    public class ServerCoding
    {
        /// <summary>
        /// UTF-16 is used for free text such as names, passwords and type names, so characters
        /// outside ASCII survive the round trip.
        /// </summary>
        public static readonly System.Text.Encoding Unicode = System.Text.Encoding.Unicode;

        /// <summary>
        /// ASCII is used for numbers, booleans, version text and text that is already Base64, where
        /// every character is ASCII.
        /// </summary>
        public static readonly System.Text.Encoding ASCII = System.Text.Encoding.ASCII;

        /// <summary>
        /// BOF and EOF open and close a frame in FrameEncode. COL separates list entries, FLD
        /// separates fields and OBJ separates the parts of a connections info. These are mutable
        /// statics, so encoder and decoder must see the same values.
        /// </summary>
        public static char BOF = (char)0x1;

        public static char EOF = (char)0x2;

        public static char COL = (char)0x3;

        public static char FLD = (char)0x4;

        public static char OBJ = (char)0x5;

        /// <summary>
        /// Code Destination
        /// </summary>
        public enum DST : byte
        {
            /// <summary>
            /// Written as byte 1 of a frame; values sit above the marker range 0x01–0x05.
            /// </summary>
            Server = 0x0A,
            Client = 0x0B
        }

        /// <summary>
        /// Code Command
        /// </summary>
        public enum CMD : byte
        {
            /// <summary>
            /// Written as byte 2 of a frame.
            /// </summary>
            Login = 0x0C,
            RefreshConnectionsInfo = 0x0D,
            DeviceStateChanged = 0x0E,
            StartServerListening = 0x0F,
            StopServerListening = 0x10,
            ServerReady = 0x11,
            ServerWaitForLogin = 0x12,
            KeepAlive = 0x13,
            SetConnectionState = 0x14
        }

        #region En- Decoding methods

        public static string EncodeILogin(ILogin login)
        {
            // Two fields: Base64 of the UTF-16 username, then FLD, then the password. An empty
            // username gives an empty first field, which decodes back to an empty string.
            return ToBase64Unicode(login.Username) + (FLD).ToString() + ToBase64Unicode(login.Password);
        }

        public static ILogin DecodeILogin(string code)
        {
            ServerObjects.VirtualLogin login = new ServerObjects.VirtualLogin();

            // If code has no FLD, Splitter[1] throws after Username is set, and the login comes
            // back with only that field filled.
            try
            {
                string[] Splitter;
                Splitter = code.Split(FLD);

                login.Username = FromBase64Unicode(Splitter[0]);
                login.Password = FromBase64Unicode(Splitter[1]);

                Splitter = null;
            }
            catch (Exception)
            {
            }

            return login;
        }

        public static string EncodeIDeviceInfo(IDeviceInfo device)
        {
            // Four fields in the fixed order that DecodeIDeviceInfo reads by index; the ID is its
            // decimal text.
            return ToBase64ASCII(device.ID.ToString())
                + (FLD).ToString()
                + ToBase64Unicode(device.Name)
                + (FLD).ToString()
                + ToBase64Unicode(device.Type)
                + (FLD).ToString()
                + ToBase64ASCII(device.Version);
        }

        public static IDeviceInfo DecodeIDeviceInfo(string code)
        {
            DeviceInfo device = new DeviceInfo();

            string[] Splitter;

            // Nothing is caught here; a missing field or non-numeric ID throws to the caller, and
            // DecodeIConnection catches it.
            Splitter = code.Split(FLD);

            device.SetDevice(long.Parse(FromBase64ASCII(Splitter[0])), FromBase64Unicode(Splitter[1]), FromBase64Unicode(Splitter[2]), FromBase64ASCII(Splitter[3]));

            Splitter = null;

            return device;
        }

        public static string EncodeEncoderProperties(EncoderProperties properties)
        {
            StringBuilder resultString = new StringBuilder();
            // Becomes true after the first entry, so COL goes between entries only. For example,
            // {a:1, b:2} gives enc(a) FLD enc(1) COL enc(b) FLD enc(2).
            bool first = false;

            foreach (KeyValuePair<string, string> entry in properties)
            {
                if (first)
                    resultString.Append(COL.ToString());

                resultString.Append(ToBase64Unicode(entry.Key) + (FLD).ToString() + ToBase64Unicode(entry.Value));
                first = true;
            }

            return resultString.ToString();
        }

        public static EncoderProperties DecodeEncoderProperties(string code)
        {
            EncoderProperties properties = new EncoderProperties();
            string[] Splitter;
            string[] Splitter2;

            try
            {               
                Splitter = code.Split(COL);

                // Splitting an empty string yields one empty element, so empty code means no
                // properties. Split always returns at least one element, so indexing [0] is in
                // range.
                if (Splitter.Length == 1 & Splitter[0] == string.Empty)
                    return properties;

                foreach (string propertie in Splitter)
                {
                    Splitter2 = propertie.Split(FLD);
                    // If an entry throws partway, the entries added before it stay in the returned
                    // collection.
                    properties.Add(FromBase64Unicode(Splitter2[0]), FromBase64Unicode(Splitter2[1]));
                }

                Splitter = null;
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
            }

            return properties;
        }

        public static string EncodeIStreamEncoder(IStreamEncoder encoder)
        {

            // The property list holds COL and FLD, so it is Base64-wrapped again to keep it from
            // splitting this FLD list.
            return ToBase64ASCII(encoder.CodepageOfTextEncoding.ToString())
                + FLD.ToString()
                + ToBase64Unicode(encoder.TypeFullName)
                + FLD.ToString()
                + ToBase64ASCII(encoder.Version.ToString())
                + FLD.ToString()
                + ToBase64ASCII(EncodeEncoderProperties(encoder.Properties));
        }

        public static IStreamEncoder DecodeIStreamEncoder(string code)
        {
            ServerObjects.VirtualStreamEncoder encoder = new ServerObjects.VirtualStreamEncoder();
            string[] Splitter;
            Splitter = code.Split(FLD);

            // Field 0 must parse as int and field 2 as short. Exceptions propagate, as in
            // DecodeIDeviceInfo.
            encoder.SetValues(int.Parse(FromBase64ASCII(Splitter[0])), FromBase64Unicode(Splitter[1]), short.Parse(FromBase64ASCII(Splitter[2])), DecodeEncoderProperties(FromBase64ASCII(Splitter[3])));

            Splitter = null;

            return encoder;
        }

        public static string EncodeIConnection(IConnection connection)
        {
            // Seven fields. The device and encoder encodings contain FLD themselves, so they are
            // Base64-wrapped once more.
            return ToBase64ASCII(connection.ConnectionID.ToString())
                + FLD.ToString()
                + ToBase64ASCII(connection.ConnectionString)
                + FLD.ToString()
                + ToBase64ASCII(EncodeIDeviceInfo(connection.Device))
                + FLD.ToString()
                + ToBase64ASCII(((int)connection.Mode).ToString())
                + FLD.ToString()
                + ToBase64ASCII(EncodeIStreamEncoder(connection.StreamEncoder))
                + FLD.ToString()
                + EncodeBoolean(connection.IsConnected2)
                + FLD.ToString()
                + EncodeBoolean(connection.KeepConnected);
        }

        public static IConnection DecodeIConnection(string code)
        {
            ServerObjects.VirtualConnection connection = new ServerObjects.VirtualConnection();
            string[] Splitter;

            try
            {
                Splitter = code.Split(FLD);

                // Enum.Parse accepts the numeric text written by ((int)Mode).ToString(), for
                // example "1". Any nested failure lands in the catch and leaves this connection
                // unset.
                connection.SetValues(int.Parse(FromBase64ASCII(Splitter[0])), FromBase64ASCII(Splitter[1]), DecodeIDeviceInfo(FromBase64ASCII(Splitter[2])),
                    (ConnectionMode)Enum.Parse(typeof(ConnectionMode), FromBase64ASCII(Splitter[3])), DecodeIStreamEncoder(FromBase64ASCII(Splitter[4])), DecodeBoolean(Splitter[5]), DecodeBoolean(Splitter[6]));

                Splitter = null;
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
            }

            return connection;
        }

        public static string EncodeIConnectionsInfo(IConnectionsInfo info)
        {
            // Four parts. The connection encodings contain FLD but no OBJ, so OBJ can separate the
            // parts without escaping.
            return EncodeIConnection(info.ServiceConnectionInfo)
                + OBJ.ToString()
                + EncodeIConnection(info.DeviceConnectionInfo)
                + OBJ.ToString()
                + ToBase64ASCII(info.ListenerPort.ToString())
                + OBJ.ToString()
                + EncodeBoolean(info.UseDeviceConnection);
        }

        public static IConnectionsInfo DecodeIConnectionsInfo(string code)
        {
            ServerObjects.VirtualConnectionsInfo info = new ServerObjects.VirtualConnectionsInfo();
            string[] Splitter;

            try
            {
                Splitter = code.Split(OBJ);

                // Empty code yields null here, while the array decoder yields an empty array.
                if (Splitter.Length == 1 & Splitter[0] == string.Empty)
                    return null;

                info.SetValues(DecodeIConnection(Splitter[0]), DecodeIConnection(Splitter[1]), int.Parse(FromBase64ASCII(Splitter[2])), DecodeBoolean(Splitter[3]));

                Splitter = null;
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
            }
            return info;
        }

        public static string EncodeIConnectionsInfoArray(IConnectionsInfo[] infos)
        {
            StringBuilder resultString = new StringBuilder();
            // The same first-flag logic as EncodeEncoderProperties. COL occurs in an encoded info
            // only inside Base64, so it is free to separate infos.
            bool first = false;

            foreach (var info in infos)
            {
                if (first)
                    resultString.Append(COL.ToString());

                resultString.Append(EncodeIConnectionsInfo(info));
                first = true;
            }

            return resultString.ToString();
        }

        public static IConnectionsInfo[] DecodeIConnectionsInfoArray(string code)
        {
            List<IConnectionsInfo> infos = new List<IConnectionsInfo>();
            string[] Splitter;

            try
            {
                Splitter = code.Split(COL);

                // An entry that fails to decode inside DecodeIConnectionsInfo is still added,
                // either as a partial object or as null if it was empty.
                if (Splitter.Length == 1 & Splitter[0] == string.Empty)
                    return infos.ToArray();

                foreach (var info in Splitter)
                    infos.Add(DecodeIConnectionsInfo(info));

                Splitter = null;
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
            }

            return infos.ToArray();
        }

        public static string EncodeRemoteStateChanged(ServerObjects.VirtualRemoteStateChanged remoteState)
        {
            // Two fields: the connection ID as decimal text, then the flag.
            return ToBase64ASCII(remoteState.ConnectionID.ToString()) + FLD.ToString() + EncodeBoolean(remoteState.Connected);
        }

        public static ServerObjects.VirtualRemoteStateChanged DecodeRemoteStateChanged(string code)
        {
            ServerObjects.VirtualRemoteStateChanged remoteState = new ServerObjects.VirtualRemoteStateChanged();
            string[] Splitter;

            try
            {
                Splitter = code.Split(FLD);
                // A missing flag field throws after the ID is parsed, which leaves the returned
                // object unset.
                remoteState.SetValues(int.Parse(FromBase64ASCII(Splitter[0])), DecodeBoolean(Splitter[1]));
                Splitter = null;
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
            }

            return remoteState;
        }

        public static string EncodeBoolean(bool value)
        {
            // For example, true gives "True", which becomes "VHJ1ZQ==".
            return ToBase64ASCII(value.ToString());
        }

        public static bool DecodeBoolean(string code)
        {
            // Empty code decodes to an empty string, which bool.Parse rejects with a
            // FormatException.
            return bool.Parse(FromBase64ASCII(code));
        }

        public static byte[] FrameEncode(DST destination, CMD cmd, string base64)
        {
            // Null becomes empty, so a missing payload still yields a four-byte frame.
            if (string.IsNullOrEmpty(base64))
                base64 = string.Empty;

            // Payload bytes plus three header bytes plus one trailer. For example, "QQ==" makes 8
            // bytes: 01, destination, command, 'Q', 'Q', '=', '=', 02.
            byte[] result = new byte[ASCII.GetByteCount(base64) + 3 + 1];
            int byteCount = ASCII.GetBytes(base64, 0, base64.Length, result, 3);

            // Strings.Asc returns the character code, so this byte is 0x01.
            result[0] = (byte)Strings.Asc(BOF);

            result[1] = (byte)destination;
            result[2] = (byte)cmd;

            result[result.Length - 1] = (byte)Strings.Asc(EOF);

            return result;

        }
        #endregion

        #region Classe utilitaire
        public static string ToBase64Unicode(string stringValue)
        {
            // Null and empty both give an empty string, so a null value decodes back as an empty
            // string.
            if (string.IsNullOrEmpty(stringValue))
                return string.Empty;
            else
                return System.Convert.ToBase64String(Unicode.GetBytes(stringValue), Base64FormattingOptions.None);
        }

        public static string FromBase64Unicode(string base64Value)
        {
            if (string.IsNullOrEmpty(base64Value))
                return string.Empty;
            else
                return Unicode.GetString(System.Convert.FromBase64String(base64Value));
        }

        public static string ToBase64ASCII(string stringValue)
        {
            if (string.IsNullOrEmpty(stringValue))
                return string.Empty;
            else
                return System.Convert.ToBase64String(ASCII.GetBytes(stringValue), Base64FormattingOptions.None);
        }

        public static string FromBase64ASCII(string base64Value)
        {
            if (string.IsNullOrEmpty(base64Value))
                return string.Empty;
            else
                return ASCII.GetString(System.Convert.FromBase64String(base64Value));
        }

        /// <summary>
        /// Decodes the whole array, including any frame marker bytes it contains.
        /// </summary>
        public static string BytesToASCII(byte[] bytes)
        {
            return ASCII.GetString(bytes);
        }

        public static byte[] ASCIIToBytes(byte stringAscii)
        {
            // The byte becomes its decimal text first, so 65 becomes "65" and then the bytes
            // {0x36, 0x35}.
            return ASCII.GetBytes(System.Convert.ToString(stringAscii));
        }

        #endregion

    }
}
