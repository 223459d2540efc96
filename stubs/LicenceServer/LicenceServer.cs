// Stand-in for the registration (licence) server that 002's Registrierung posts to
// ({server}/REGISTRIERUNG/v2/index.php?registration|delete|get|getmaschine|getmaschinebysystemkey).
// It listens on 127.0.0.1 and refuses every request in the JSON shape the client reads:
// "registration" gets {"success":true,"data":{"status":"RegistrierungNichtFreigegeben",...}},
// every other action gets {"success":false,"data":"refused"}. It never approves and knows no key.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetInfoman.Stubs
{
    public sealed class LicenceServer : IDisposable
    {
        readonly TcpListener listener;

        public LicenceServer(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "LicenceServer" }.Start();
        }

        /// <summary>The address to set as REGISTRIERUNGSSERVER.</summary>
        public string Url { get; }

        /// <summary>Number of requests answered so far.</summary>
        public int Requests;

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string requestLine = ReadLine(stream);
                    int contentLength = 0;
                    bool expectContinue = false;
                    for (string header = ReadLine(stream); header.Length > 0; header = ReadLine(stream))
                    {
                        if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            contentLength = int.Parse(header.Substring(15).Trim());
                        else if (header.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase) && header.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                            expectContinue = true;
                    }
                    if (expectContinue)
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    for (int read = 0; read < contentLength && stream.ReadByte() >= 0; read++) { }

                    string body = requestLine.Contains("?registration")
                        ? "{\"success\":true,\"data\":{\"status\":\"RegistrierungNichtFreigegeben\",\"deviceid\":null,\"modules\":[]}}"
                        : "{\"success\":false,\"data\":\"refused\"}";
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(bytes, 0, bytes.Length);
                    Interlocked.Increment(ref Requests);
                }
                catch (IOException) { }
            }
        }

        static string ReadLine(Stream stream)
        {
            var sb = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
                if (b != '\r')
                    sb.Append((char)b);
            return sb.ToString();
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
