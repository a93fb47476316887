// Stand-in for the time servers the game asks for the current time (TimersManager's server and
// RobustTimestamp's URL): a small local HTTP server that answers every GET with the current Unix
// time in seconds, as plain text. Written for this project.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns.TimeServer
{
    public sealed class TimeServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        /// <summary>
        /// Starts on a free port of 127.0.0.1.
        /// </summary>
        public TimeServer()
        {
            Port = FreePort();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "TimeServer" };
            _thread.Start();
        }

        public int Port { get; private set; }

        /// <summary>
        /// host:port of the server, for StandIn.Hosts.
        /// </summary>
        public string Address
        {
            get { return "127.0.0.1:" + Port; }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var body = Encoding.ASCII.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
                context.Response.ContentType = "text/plain";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
