// Stand-in for the game's server (SERVICES.md A.5) and its data-table host: plain HTTP on 127.0.0.1, state in
// memory only. POST .../galsafen takes the form field "data" = Utils.EncryptAES(JSON packet, true) and answers the
// encrypted JSON reply; GET .../version.txt and GET .../<table file> serve the data tables; POST .../endless_*
// the legacy endless board (GameServerStub.Endless.cs). Any host name, by path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BraroRa;
using UnityEngine;

namespace GameServer
{
    public static partial class GameServerStub
    {
        /// <summary>The six tables in version.txt order: version/name, version2/name2 … version6/name6.</summary>
        static readonly string[] TableFiles =
            { "_skeldata.txt", "_stagedata.txt", "_systemData.txt", "_skilldata.txt", "_weapondata.txt", "_RewardData.txt" };

        /// <summary>
        /// The version version.txt gives each table (by file name). Defaults are one above the client's own defaults,
        /// so a fresh client downloads every table once.
        /// </summary>
        public static readonly Dictionary<string, int> TableVersions = new Dictionary<string, int>
        {
            { "_skeldata.txt", 116 },
            { "_stagedata.txt", 131 },
            { "_systemData.txt", 113 },
            { "_skilldata.txt", 101 },
            { "_weapondata.txt", 101 },
            { "_RewardData.txt", 104 },
        };

        static string tableFolder;

        /// <summary>The folder of the served table files; default StandIn.ResourcesPath + "/Data/Table".</summary>
        public static string TableFolder
        {
            get { return tableFolder ?? Path.Combine(StandIn.ResourcesPath, "Data", "Table"); }
            set { tableFolder = value; }
        }

        static TcpListener listener;

        public static int Port { get; private set; }

        /// <summary>Starts serving on 127.0.0.1 (port 0 = a free one) with fresh state, empty but for the
        /// operator's file (OperatorFile); returns the port.</summary>
        public static int Start(int port = 0)
        {
            Stop();
            ResetState();
            ReadOperatorFile();
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            listener = l;
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            Task.Run(() => AcceptLoop(l));
            return Port;
        }

        public static void Stop()
        {
            TcpListener l = listener;
            listener = null;
            Port = 0;
            if (l != null)
                l.Stop();
        }

        static async Task AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await l.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream net = client.GetStream())
            {
                try
                {
                    BufferedStream input = new BufferedStream(net);
                    string requestLine = ReadLine(input);
                    if (string.IsNullOrEmpty(requestLine))
                        return;
                    string[] parts = requestLine.Split(' ');
                    if (parts.Length < 2)
                    {
                        Respond(net, 400, "text/plain", new byte[0]);
                        return;
                    }
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(input)))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    byte[] body = ReadBody(input, headers);
                    Route(net, parts[0], parts[1], headers, body);
                }
                catch (IOException)
                {
                }
            }
        }

        static void Route(Stream net, string method, string target, Dictionary<string, string> headers, byte[] body)
        {
            string path = target;
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                path = new Uri(path).AbsolutePath;
            int query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);
            string name = path.Substring(path.LastIndexOf('/') + 1);

            if (method == "POST" && name == "galsafen")
            {
                string reply = Galsafen(FormField(body, "data"));
                if (reply == null)
                    Respond(net, 400, "text/plain", new byte[0]);
                else
                    Respond(net, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(reply));
                return;
            }
            if (method == "POST" && name.StartsWith("endless_") && Endless(net, name, body))
                return;
            if (method == "GET" && name == "version.txt")
            {
                Respond(net, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(VersionText()));
                return;
            }
            if (method == "GET" && Array.IndexOf(TableFiles, name) >= 0)
            {
                string file = Path.Combine(TableFolder, name);
                if (File.Exists(file))
                {
                    Respond(net, 200, "text/plain; charset=utf-8", File.ReadAllBytes(file));
                    return;
                }
            }
            Respond(net, 404, "text/plain", new byte[0]);
        }

        /// <summary>version.txt: the JSON object Cross_TitleManager reads; each name is the file name to GET next.</summary>
        static string VersionText()
        {
            Hashtable json = new Hashtable();
            for (int i = 0; i < TableFiles.Length; i++)
            {
                string suffix = i == 0 ? string.Empty : (i + 1).ToString(CultureInfo.InvariantCulture);
                json["version" + suffix] = TableVersions[TableFiles[i]];
                json["name" + suffix] = TableFiles[i];
            }
            return JSON.JsonEncode(json);
        }

        /// <summary>Decrypts and answers one packet; null when the field is missing or not an encrypted JSON object.</summary>
        static string Galsafen(string data)
        {
            if (data == null)
                return null;
            Hashtable packet;
            try
            {
                packet = JSON.JsonDecode(Utils.DecryptAES(data)) as Hashtable;
            }
            catch (Exception e) when (e is FormatException || e is System.Security.Cryptography.CryptographicException || e is ArgumentException)
            {
                return null;
            }
            if (packet == null)
                return null;
            Hashtable reply;
            lock (sync)
                reply = Dispatch(packet);
            return Utils.EncryptAES(JSON.JsonEncode(reply), true);
        }

        /// <summary>The value of one field of an application/x-www-form-urlencoded body, or null.</summary>
        static string FormField(byte[] body, string field)
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                if (key == field)
                    return eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return null;
        }

        static string ReadLine(Stream input)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = input.ReadByte()) >= 0 && b != '\n')
                line.WriteByte((byte)b);
            if (b < 0 && line.Length == 0)
                return null;
            return Encoding.Latin1.GetString(line.ToArray()).TrimEnd('\r');
        }

        static byte[] ReadBody(Stream input, Dictionary<string, string> headers)
        {
            string value;
            if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                MemoryStream body = new MemoryStream();
                while (true)
                {
                    string sizeLine = ReadLine(input) ?? "0";
                    int semicolon = sizeLine.IndexOf(';');
                    int size = int.Parse(semicolon < 0 ? sizeLine : sizeLine.Substring(0, semicolon), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    if (size == 0)
                    {
                        while (!string.IsNullOrEmpty(ReadLine(input)))
                        {
                        }
                        return body.ToArray();
                    }
                    byte[] chunk = ReadExactly(input, size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine(input);
                }
            }
            if (headers.TryGetValue("Content-Length", out value))
                return ReadExactly(input, int.Parse(value, CultureInfo.InvariantCulture));
            return new byte[0];
        }

        static byte[] ReadExactly(Stream input, int count)
        {
            byte[] data = new byte[count];
            input.ReadExactly(data, 0, count);
            return data;
        }

        static void Respond(Stream net, int status, string contentType, byte[] body)
        {
            string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request";
            string head = string.Format(CultureInfo.InvariantCulture,
                "HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                status, reason, contentType, body.Length);
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            net.Write(headBytes, 0, headBytes.Length);
            net.Write(body, 0, body.Length);
            net.Flush();
        }
    }
}
