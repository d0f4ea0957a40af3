/*
 * Stand-in for the game's server: an ASP.NET Core app with one SignalR hub at /game, bound to
 * 127.0.0.1 on the port given by --urls (http://127.0.0.1:5080 by default). Every line read on
 * standard input is one message, "<name> <json>", sent as is to each connected client. What clients
 * do (connect, invoke, leave) is printed. Nothing is canned: it sends only what it is given.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
if (!args.Any(a => a.StartsWith("--urls"))) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSignalR(o => o.AddFilter<PrintInvocations>());
var app = builder.Build();
app.MapHub<GameHub>("/game");
await app.StartAsync();
Console.WriteLine($"game server stand-in on {string.Join(", ", app.Urls)}/game; type <name> <json> to send");

var hub = app.Services.GetRequiredService<IHubContext<GameHub>>();
string line;
while ((line = await Console.In.ReadLineAsync()) != null)
{
    line = line.Trim();
    if (line.Length == 0) continue;
    int space = line.IndexOf(' ');
    string name = space < 0 ? line : line[..space];
    try
    {
        object[] payload = space < 0 ? Array.Empty<object>() : new object[] { JsonDocument.Parse(line[(space + 1)..]).RootElement.Clone() };
        await hub.Clients.All.SendCoreAsync(name, payload);
        Console.WriteLine($"sent {name} to {GameHub.Connected} client(s)");
    }
    catch (JsonException e)
    {
        Console.WriteLine($"not sent, the json does not parse: {e.Message}");
    }
}
await app.StopAsync();

public sealed class GameHub : Hub
{
    public static int Connected;

    public override Task OnConnectedAsync()
    {
        System.Threading.Interlocked.Increment(ref Connected);
        Console.WriteLine($"client {Context.ConnectionId} connected");
        return Task.CompletedTask;
    }

    public override Task OnDisconnectedAsync(Exception exception)
    {
        System.Threading.Interlocked.Decrement(ref Connected);
        Console.WriteLine($"client {Context.ConnectionId} left{(exception != null ? ": " + exception.Message : "")}");
        return Task.CompletedTask;
    }

    /// <summary>A client's line to the server, printed.</summary>
    public void Send(string name, JsonElement payload) => Console.WriteLine($"client {Context.ConnectionId} sent {name} {payload}");
}

/// <summary>Prints every hub method a client invokes, with its arguments.</summary>
public sealed class PrintInvocations : IHubFilter
{
    public ValueTask<object> InvokeMethodAsync(HubInvocationContext context, Func<HubInvocationContext, ValueTask<object>> next)
    {
        Console.WriteLine($"client {context.Context.ConnectionId} invoked {context.HubMethodName}({string.Join(", ", context.HubMethodArguments)})");
        return next(context);
    }
}
