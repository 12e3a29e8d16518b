// Stand-in for the weighing device, for trying RDS without one. It is not the device: a plain
// TCP server that answers the text command protocol (ASCII lines ending in CR LF) from a small
// state of its own.
//
// Run: mono DeviceStub.exe [port] [weight] [weight2 weight3 weight4]
//   port    default 4001; only 127.0.0.1 is listened on.
//   weight  gross weight on platform 1 in grams, default 12.345 (may be negative); platforms 2-4
//           take the next arguments, default 0.
// Stability: the weight reads unstable ("?") for 1 s after a command that changes it (P, T, UT),
// stable otherwise.
// Each request and reply is printed on stdout, one line each.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RDS.Stubs
{
    public static class DeviceStub
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Modes = { "0 Weighing", "1 Counting", "2 Percent Weighing", "3 Dosing" };
        const string SerialNumber = "123456";
        const string Unit = "g";

        // Device state, shared by all clients and guarded by Sync.
        static readonly object Sync = new object();
        static readonly double[] Gross = new double[4];
        static int platform = 1;
        static double tare = 0;
        static double threshold = 0;
        static int mode = 0;
        static string massFormat = "0.000";
        static DateTime changedAt = DateTime.MinValue;

        public static int Main(string[] args)
        {
            int port = 4001;
            Gross[0] = 12.345;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
                return Usage();
            for (int i = 1; i < args.Length && i <= 4; i++)
            {
                if (!double.TryParse(args[i], NumberStyles.Float, Inv, out Gross[i - 1]))
                    return Usage();
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Log(string.Format("device stand-in on 127.0.0.1:{0}, platform 1 = {1} {2}", port, Gross[0].ToString(Inv), Unit));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(() => Serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono DeviceStub.exe [port] [weight] [weight2 weight3 weight4]");
            return 1;
        }

        static void Log(string text)
        {
            Console.Out.WriteLine(text);
            Console.Out.Flush();
        }

        /// <summary>
        /// Talks to one client until it disconnects. In continuous mode (C1) a weight frame is
        /// sent every 200 ms between requests.
        /// </summary>
        static void Serve(TcpClient client)
        {
            string who = client.Client.RemoteEndPoint.ToString();
            Log("connected " + who);
            StringBuilder pending = new StringBuilder();
            byte[] buffer = new byte[1024];
            bool continuous = false;
            DateTime next = DateTime.MinValue;
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    while (true)
                    {
                        if (client.Client.Poll(200 * 1000, SelectMode.SelectRead))
                        {
                            int n = stream.Read(buffer, 0, buffer.Length);
                            if (n == 0) break;
                            pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                            int end;
                            while ((end = pending.ToString().IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
                            {
                                string line = pending.ToString(0, end);
                                pending.Remove(0, end + 2);
                                Log(who + " <- " + line);
                                Send(stream, who, Answer(line, ref continuous));
                                next = DateTime.UtcNow.AddMilliseconds(200);
                            }
                        }
                        if (continuous && DateTime.UtcNow >= next)
                        {
                            Send(stream, who, WeightFrame("SI"));
                            next = DateTime.UtcNow.AddMilliseconds(200);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(who + " error: " + ex.Message);
            }
            Log("disconnected " + who);
        }

        static void Send(NetworkStream stream, string who, string reply)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(reply);
            stream.Write(bytes, 0, bytes.Length);
            Log(who + " -> " + reply.TrimEnd('\r', '\n').Replace("\r\n", "\\r\\n"));
        }

        /// <summary>
        /// Answers one request line with one or more CR LF terminated lines; "ES" when the
        /// command or its argument is not known.
        /// </summary>
        static string Answer(string line, ref bool continuous)
        {
            int space = line.IndexOf(' ');
            string code = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? null : line.Substring(space + 1);
            int number;
            double value;
            lock (Sync)
            {
                // Platform selection has no space: "P2".
                if (arg == null && code.Length == 2 && code[0] == 'P' && int.TryParse(code.Substring(1), out number))
                {
                    if (number < 1 || number > 4) return "ES\r\n";
                    platform = number;
                    changedAt = DateTime.UtcNow;
                    return code + " OK\r\n";
                }
                switch (code + (arg == null ? "" : " _"))
                {
                    case "BP _":
                        if (!int.TryParse(arg, out number) || number < 0) break;
                        return "BP OK\r\n";
                    case "OMS _":
                        if (!int.TryParse(arg, out number) || ModeName(number) == null) break;
                        mode = number;
                        return "OMS OK\r\n";
                    case "UT _":
                        if (!double.TryParse(arg, NumberStyles.Float, Inv, out value)) break;
                        tare = value;
                        changedAt = DateTime.UtcNow;
                        return "UT OK\r\n";
                    case "THS _":
                        if (!double.TryParse(arg, NumberStyles.Float, Inv, out value)) break;
                        threshold = value;
                        return "THS OK\r\n";
                    case "MF _":
                        if (!ValidFormat(arg)) break;
                        massFormat = arg;
                        return "MF OK\r\n";
                    case "T":
                        tare = Gross[platform - 1];
                        changedAt = DateTime.UtcNow;
                        return "T OK\r\n";
                    case "C0":
                        continuous = false;
                        return "C0 OK\r\n";
                    case "C1":
                        continuous = true;
                        return "C1 OK\r\n";
                    case "SI":
                    case "S":
                        return WeightFrame(code);
                    case "OT":
                        return "OT " + tare.ToString(massFormat, Inv) + " " + Unit + "\r\n";
                    case "THG":
                        return "THG " + threshold.ToString(Inv) + " " + Unit + "\r\n";
                    case "OMG":
                        return "OMG " + ModeName(mode) + "\r\n";
                    case "OMI":
                        return "OMI\r\n" + string.Join("\r\n", Modes) + "\r\nOK\r\n";
                    case "SN":
                        return "SN A " + SerialNumber + "\r\n";
                    case "MP":
                        string[] parts = new string[4];
                        for (int i = 0; i < 4; i++)
                            parts[i] = "P" + (i + 1) + " " + Gross[i].ToString(massFormat, Inv) + " " + Unit;
                        return string.Join(";", parts) + "\r\n";
                }
                return "ES\r\n";
            }
        }

        /// <summary>
        /// Net weight of the active platform: "SI       12.345 g", "SI ?     12.345 g" when unstable,
        /// "SI   -    1.200 g" when negative (the sign is a token of its own, before the value).
        /// </summary>
        static string WeightFrame(string code)
        {
            lock (Sync)
            {
                double net = Gross[platform - 1] - tare;
                string text = Math.Abs(net).ToString(massFormat, Inv);
                bool negative = net < 0 && text.Trim('0', '.') != "";
                bool stable = (DateTime.UtcNow - changedAt).TotalSeconds >= 1;
                return string.Format("{0} {1}{2}{3,9} {4}\r\n", code, stable ? ' ' : '?', negative ? " -" : "  ", text, Unit);
            }
        }

        static string ModeName(int number)
        {
            foreach (string m in Modes)
            {
                if (m.StartsWith(number.ToString(Inv) + " ", StringComparison.Ordinal)) return m;
            }
            return null;
        }

        /// <summary>
        /// A mass format must print a number as digits with at most a dot, so that every reply
        /// still parses; "0.000" and "0.0" pass, "#,##0.0" or "0.0 kg" do not.
        /// </summary>
        static bool ValidFormat(string format)
        {
            if (format.Length == 0) return false;
            try
            {
                string text = 1234.5678.ToString(format, Inv);
                foreach (char c in text)
                {
                    if (!char.IsDigit(c) && c != '.') return false;
                }
                return text.Length > 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
