// Stand-in for the game server (cross-promotion client variables and the install report): a small
// HTTP server on 127.0.0.1 that the app reaches through the ordinary HTTP proxy setting, so the
// URLs in the game stay as they are. It answers from its settings file (game-server.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

public class GameServer
{
    public class Settings
    {
        public bool crossPromoOn;
        public string xpName;
        public string xpStoreURL;
        public int imageWidth = 1;
        public int imageHeight = 1;
        public string signatureSecret;
    }

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Settings settings;

    /// <summary>The install forms received, as name=value pairs.</summary>
    public readonly List<Dictionary<string, string>> Installs = new List<Dictionary<string, string>>();

    GameServer(Settings settings)
    {
        this.settings = settings;
    }

    public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; } }

    public static GameServer Start(string settingsPath)
    {
        return Start(JsonConvert.DeserializeObject<Settings>(File.ReadAllText(settingsPath)));
    }

    public static GameServer Start(Settings settings)
    {
        GameServer server = new GameServer(settings);
        server.listener.Start();
        Task.Run(server.AcceptLoop);
        return server;
    }

    public void Stop()
    {
        listener.Stop();
    }

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            int length = 0;
            string header;
            while (!string.IsNullOrEmpty(header = reader.ReadLine()))
            {
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    length = int.Parse(header.Substring(15).Trim());
                }
            }
            char[] body = new char[length];
            for (int read = 0; read < length;)
            {
                read += reader.Read(body, read, length - read);
            }
            string target = request.Length > 1 ? request[1] : "/";
            string query = target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : "";
            Dictionary<string, string> fields = Parse(request[0] == "POST" ? new string(body) : query);

            byte[] answer;
            string type = "application/json";
            if (target.Split('?')[0].EndsWith("/xp.png"))
            {
                answer = BlankPng(settings.imageWidth, settings.imageHeight);
                type = "image/png";
            }
            else if (fields.GetValueOrDefault("method") == "getClientVars")
            {
                string host = target.StartsWith("http") ? new Uri(target).GetLeftPart(UriPartial.Authority) : "";
                answer = Json(new { settings.crossPromoOn, settings.xpName, xpImageURL = host + "/xp.png", settings.xpStoreURL });
            }
            else if (request[0] == "POST" && fields.GetValueOrDefault("method") == "install")
            {
                lock (Installs)
                {
                    Installs.Add(fields);
                }
                answer = Json(CheckInstall(fields));
            }
            else
            {
                answer = Json(new { status = "error", message = "unknown method" });
            }

            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(answer, 0, answer.Length);
        }
    }

    /// <summary>
    /// "success" when the form carries the signature of its fields with the shared secret.
    /// </summary>
    object CheckInstall(Dictionary<string, string> fields)
    {
        string[] signed = { "mac", "asid", "adid", "advertisingId" };
        if (!fields.ContainsKey("sig") || signed.Any(f => !fields.ContainsKey(f)))
        {
            return new { status = "error", message = "malformed install form" };
        }
        string text = "method=install" + string.Concat(signed.Select(f => "&" + f + "=" + Uri.EscapeDataString(fields[f]).ToUpper())) + settings.signatureSecret;
        string sig = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
        return sig == fields["sig"] ? (object)new { status = "success" } : new { status = "error", message = "bad signature" };
    }

    static Dictionary<string, string> Parse(string form)
    {
        return form.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
    }

    static byte[] Json(object value)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
    }

    /// <summary>A blank grey image of that size: the promoted app's art is not here.</summary>
    static byte[] BlankPng(int width, int height)
    {
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        MemoryStream header = new MemoryStream();
        header.Write(BigEndian(width));
        header.Write(BigEndian(height));
        header.Write(new byte[] { 8, 0, 0, 0, 0 });
        Chunk(png, "IHDR", header.ToArray());
        MemoryStream pixels = new MemoryStream();
        using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            byte[] row = Enumerable.Repeat((byte)200, width + 1).ToArray();
            row[0] = 0;
            for (int y = 0; y < height; y++)
            {
                z.Write(row);
            }
        }
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static byte[] BigEndian(int value)
    {
        return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    static void Chunk(Stream png, string type, byte[] data)
    {
        byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xFFFFFFFF;
        foreach (byte b in typed)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        png.Write(BigEndian(data.Length));
        png.Write(typed);
        png.Write(BigEndian((int)~crc));
    }
}
