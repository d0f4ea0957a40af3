/*
 * Declares a small async interface over a SignalR hub connection. It starts the connection against
 * a URL, registers typed handlers by method name, and sends or invokes hub methods. It also raises
 * close and reconnect events and is disposed asynchronously.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

namespace Game.Client
{
    /// <summary>
    /// 對 SignalR <see cref="HubConnection"/> 的極簡介面。
    /// </summary>
    public interface IHubLink : IAsyncDisposable
    {
        bool IsConnected { get; }
        event Action<Exception> Closed;
        event Action Reconnecting;
        event Action Reconnected;
        void On<T>(string method, Action<T> handler);
        Task StartAsync(string url);
        Task SendCoreAsync(string method, object[] args);
        Task<T> InvokeCoreAsync<T>(string method, object[] args);
    }
}
