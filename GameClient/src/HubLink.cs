/*
 * The server link over a real SignalR hub connection: JSON protocol, automatic reconnection, and
 * the connection's Closed, Reconnecting and Reconnected events raised as the link's own. Handlers
 * registered before StartAsync are attached when the connection is built.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Game.Client
{
    public sealed class HubLink : IHubLink
    {
        /// <summary>The waits before each reconnect attempt; after the last, the link closes.</summary>
        public static readonly TimeSpan[] ReconnectDelays =
            { TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10) };

        private HubConnection _connection;
        private readonly List<Action<HubConnection>> _handlers = new List<Action<HubConnection>>();

        public bool IsConnected => _connection != null && _connection.State == HubConnectionState.Connected;
        public event Action<Exception> Closed;
        public event Action Reconnecting;
        public event Action Reconnected;

        public void On<T>(string method, Action<T> handler)
        {
            if (_connection != null) _connection.On(method, handler);
            else _handlers.Add(c => c.On(method, handler));
        }

        public async Task StartAsync(string url)
        {
            _connection = new HubConnectionBuilder()
                .WithUrl(url)
                .AddJsonProtocol(o => o.PayloadSerializerOptions.Converters.Add(new JsonStringEnumConverter()))
                .WithAutomaticReconnect(ReconnectDelays)
                .Build();
            foreach (var attach in _handlers) attach(_connection);
            _connection.Closed += e => { Closed?.Invoke(e); return Task.CompletedTask; };
            _connection.Reconnecting += e => { Reconnecting?.Invoke(); return Task.CompletedTask; };
            _connection.Reconnected += id => { Reconnected?.Invoke(); return Task.CompletedTask; };
            await _connection.StartAsync();
        }

        public Task SendCoreAsync(string method, object[] args) => _connection.SendCoreAsync(method, args);

        public Task<T> InvokeCoreAsync<T>(string method, object[] args) => _connection.InvokeCoreAsync<T>(method, args);

        public ValueTask DisposeAsync() => _connection != null ? _connection.DisposeAsync() : default(ValueTask);
    }
}
