using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Zendedex.SecretServer.Client.Tests
{
    /// <summary>
    /// The Secret Server stand-in of stubs/SecretServer, started on a free 127.0.0.1 port
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process _process;

        public string Url { get; }

        public StandIn()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();

            var listening = new ManualResetEventSlim();
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            info.ArgumentList.Add(Tss.Built("stubs/SecretServer", "SecretServer.dll"));
            info.ArgumentList.Add("--urls");
            info.ArgumentList.Add(Url);

            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null && e.Data.Contains("Now listening on"))
                {
                    listening.Set();
                }
            };
            _process.BeginOutputReadLine();

            if (!listening.Wait(30000))
            {
                Dispose();
                throw new TimeoutException("the stand-in did not start");
            }
        }

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
        }
    }
}
