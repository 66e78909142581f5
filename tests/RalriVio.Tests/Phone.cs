using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>
    /// The backend stand-in, started once for the tests on a free port of this machine, and the
    /// host run as a user runs it: a scripted `RalriVio.Host` process with its own data folder,
    /// pointed at the server by RALRIVIO_SERVER.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        static readonly string Root = FindRoot();
        readonly Process server;
        readonly System.Text.StringBuilder serverLog = new System.Text.StringBuilder();
        public string ServerUrl { get; }

        /// <summary>What the server printed so far (it prints what it would send by email).</summary>
        public string ServerLog
        {
            get
            {
                lock (serverLog) return serverLog.ToString();
            }
        }

        public Phone()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServerUrl = $"http://127.0.0.1:{port}/";
            server = Process.Start(new ProcessStartInfo("dotnet", $"{Built("stubs/Server", "Server.dll")} --urls {ServerUrl.TrimEnd('/')}")
            {
                WorkingDirectory = Path.Combine(Root, "stubs/Server"),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            server.OutputDataReceived += (_, e) =>
            {
                lock (serverLog) serverLog.AppendLine(e.Data);
            };
            server.ErrorDataReceived += (_, _) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            using var http = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    http.GetAsync(ServerUrl).Wait();
                    return;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("the backend stand-in did not start");
        }

        /// <summary>A new phone: an empty data folder.</summary>
        public static string NewData() => Directory.CreateTempSubdirectory("ralrivio-test").FullName;

        /// <summary>Runs the host with the commands, one a line, and gives what it printed; a lazy
        /// sequence may wait for what an earlier command brought (it is read as the host goes).</summary>
        public string Run(string data, params IEnumerable<string> commands) => Run(data, "", commands);

        /// <summary>Runs the host as the phone with the health app installed (its --health start).</summary>
        public string RunHealth(string data, params IEnumerable<string> commands) => Run(data, " --health", commands);

        string Run(string data, string options, IEnumerable<string> commands)
        {
            var info = new ProcessStartInfo("dotnet", $"{Built("stubs/Host", "RalriVio.Host.dll")} --data {data}{options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["RALRIVIO_SERVER"] = ServerUrl;
            using var host = Process.Start(info);
            var error = host.StandardError.ReadToEndAsync();
            var output = host.StandardOutput.ReadToEndAsync();
            foreach (var command in commands)
            {
                host.StandardInput.WriteLine(command);
            }
            host.StandardInput.Close();
            Assert.True(host.WaitForExit(120_000), "the host did not end");
            _ = error.Result;
            return output.Result;
        }

        /// <summary>The screen printed after the last command (the end of input ends the host).</summary>
        public static string Last(string output) => output.Substring(output.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);

        internal static string Built(string project, string file)
        {
            var config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
            return Path.Combine(Root, project, "bin", config, "net10.0", file);
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "RalriVio.slnx")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        public void Dispose()
        {
            if (!server.HasExited)
            {
                server.Kill(true);
            }
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }
}
