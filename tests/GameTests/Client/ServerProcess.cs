using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Game.Tests.Client;

/// <summary>The server stand-in run as its own process on a loopback port; lines written go to its standard input.</summary>
public sealed class ServerProcess : IDisposable
{
    private readonly Process _process;
    public int Port { get; }
    public string Url => $"http://127.0.0.1:{Port}/game";
    public readonly List<string> Output = new();

    public ServerProcess(int port = 0)
    {
        Port = port > 0 ? port : FreePort();
        var config = AppContext.BaseDirectory.Contains($"{Path.DirectorySeparatorChar}Release{Path.DirectorySeparatorChar}") ? "Release" : "Debug";
        var dll = Path.Combine(FrameTest.Root, "stubs", "GameServer", "bin", config, "net10.0", "GameServer.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{Port}")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        _process = Process.Start(info)!;
        var ready = new TaskCompletionSource();
        _process.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) return;
            lock (Output) Output.Add(e.Data);
            if (e.Data.Contains("game server stand-in on")) ready.TrySetResult();
        };
        _process.BeginOutputReadLine();
        if (!ready.Task.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the server stand-in did not start");
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Send(string line)
    {
        _process.StandardInput.WriteLine(line);
        _process.StandardInput.Flush();
    }

    public bool Printed(string text) { lock (Output) return Output.Any(l => l.Contains(text)); }

    private bool _disposed;

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        if (!_process.HasExited) _process.Kill(true);
        _process.WaitForExit(5000);
        _process.Dispose();
    }
}
