using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ObdaRa.Coach.Tests
{
    /// <summary>
    /// Runs one of the stand-in servers of stubs/ as a child process on a free port of 127.0.0.1,
    /// as its users start it (under Mono: mono Server.exe args), and ends it when disposed. The
    /// server is ready once it has printed its first line.
    /// </summary>
    public abstract class StandInServer : IDisposable
    {
        readonly Process process;

        protected StandInServer(string exeName, Func<int, string> arguments)
        {
            Port = FreePort();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName);
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments(Port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

            ManualResetEvent started = new ManualResetEvent(false);
            process = new Process { StartInfo = start };
            process.OutputDataReceived += (s, e) => started.Set();
            process.ErrorDataReceived += (s, e) => { };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!started.WaitOne(TimeSpan.FromSeconds(20)) || process.HasExited)
            {
                Dispose();
                throw new InvalidOperationException(exeName + " did not start.");
            }
        }

        public int Port { get; private set; }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}
