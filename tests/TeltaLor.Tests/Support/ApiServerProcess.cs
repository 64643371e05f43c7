using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace TeltaLor.Tests.Support
{
    /// <summary>
    /// The server stand-in in its own process on a free loopback port, with the seed's fresh state.
    /// </summary>
    public sealed class ApiServerProcess : IDisposable
    {
        private readonly Process process;

        /// <param name="changeSeed">Changes a copy of the seed before the server reads it.</param>
        public ApiServerProcess(Action<JsonObject> changeSeed = null, int tokenLifetimeSeconds = 3600)
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "server", "ApiServer.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(dll)
            };
            start.Environment["TELTALOR_TOKEN_LIFETIME"] = tokenLifetimeSeconds.ToString();
            if (changeSeed != null)
            {
                var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(start.WorkingDirectory, "seed.json"))).AsObject();
                changeSeed(seed);
                var seedPath = Path.GetTempFileName();
                File.WriteAllText(seedPath, seed.ToJsonString());
                start.Environment["TELTALOR_SEED"] = seedPath;
            }
            process = Process.Start(start);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null)
            {
                var match = Regex.Match(line, @"Now listening on: (http://127\.0\.0\.1:\d+)");
                if (match.Success)
                {
                    Url = match.Groups[1].Value;
                    break;
                }
            }
            if (Url == null) throw new InvalidOperationException("The server stand-in did not start.");
            // The rest of the output is kept (and so drained: the server never blocks on a full pipe).
            System.Threading.Tasks.Task.Run(() => { for (string next; (next = process.StandardOutput.ReadLine()) != null;) Output.Enqueue(next); });
        }

        public string Url { get; }

        /// <summary>What the server printed after it started listening, such as the push tags it was sent.</summary>
        public ConcurrentQueue<string> Output { get; } = new ConcurrentQueue<string>();

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
            process.Dispose();
        }
    }
}
