/*
 * Drives the client end to end against a server started by ServerProcess. The game boot test
 * starts the frame loop on the client assembly, feeds the server messages written as a message
 * name followed by JSON, and steps frames in real time until each expected change shows in the
 * scene. The hub link test connects a bare HubLink and restarts the server on the same port to
 * check that the link's events arrive in order. Waits poll against deadlines rather than sleeping
 * a fixed time, so a slow machine makes the tests slower rather than failing them.
 */
using Game.Client;
using Game.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests.Client;

public class BootTests : FrameTest
{
    /// <summary>Runs frames in real time until the condition holds.</summary>
    private static bool Until(Func<bool> condition, double seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            if (condition()) return true;
            FrameLoop.Frame(1f / 60f);
            Thread.Sleep(5);
        }
        return condition();
    }

    /// <summary>
    /// A source counts once its PlayCount is above zero, so a sound that has already finished still
    /// shows up.
    /// </summary>
    private static string[] Playing(GameBoot boot) =>
        boot.Sfx.GetComponents<AudioSource>().Where(a => a.PlayCount > 0).Select(a => a.clip.name).ToArray();

    [Fact]
    public void GameBoot_StartsTheWorldAndFollowsTheServer()
    {
        using var server = new ServerProcess();
        // The variable is set before FrameLoop.Start because the boot reads its URL while
        // starting, as the check on boot.Url shows. The finally block clears it so later tests
        // don't inherit it.
        Environment.SetEnvironmentVariable(GameBoot.UrlVariable, server.Url);
        try
        {
            FrameLoop.Start(typeof(GameBoot).Assembly);
            var boot = GameBoot.Instance;
            Assert.NotNull(boot);
            Assert.Equal(server.Url, boot.Url);
            Assert.NotNull(Camera.main);
            Assert.Equal(ClientPhase.Offline, boot.Phase);
            FrameLoop.Frame(1f / 60f);                         // Start begins the connection
            Assert.Equal(ClientPhase.Connecting, boot.Phase);
            Assert.True(Until(() => boot.Phase == ClientPhase.InWorld));
            Assert.NotNull(boot.Ground.GetComponent<PropScatter>());
            Assert.True(Until(() => server.Printed("connected")));

            Guid self = Guid.NewGuid(), wolf = Guid.NewGuid();
            server.Send($"SelfId \"{self}\"");
            server.Send($"EntityState {{\"id\":\"{self}\",\"name\":\"Bryn\",\"kind\":\"Player\",\"x\":24000,\"y\":24000,\"tick\":100,\"weapon\":\"Sword1H\"}}");
            server.Send($"EntityState {{\"id\":\"{wolf}\",\"name\":\"Wolf\",\"kind\":\"Mob\",\"x\":24500,\"y\":24000,\"tick\":100,\"category\":\"Beast\"}}");
            Assert.True(Until(() => boot.Entities.Find(wolf) != null && boot.Entities.Find(self) != null));
            Assert.True(boot.Entities.Find(self).IsSelf);

            // Both move; each view reaches its new place once the display delay has passed.
            server.Send($"EntityState {{\"id\":\"{self}\",\"kind\":\"Player\",\"x\":24100,\"y\":24000,\"tick\":103,\"weapon\":\"Sword1H\"}}");
            server.Send($"EntityState {{\"id\":\"{wolf}\",\"kind\":\"Mob\",\"x\":24300,\"y\":24000,\"tick\":103,\"category\":\"Beast\"}}");
            // Each view is expected at the mapped server position raised 0.75 up. The wolf moves
            // from x 24500 back to 24300, and self moves from x 24000 to 24100.
            var wolfAt = WorldMapper.ToUnity(24300f, 24000f) + Vector3.up * 0.75f;
            var selfAt = WorldMapper.ToUnity(24100f, 24000f) + Vector3.up * 0.75f;
            Assert.True(Until(() => (boot.Entities.Find(wolf).transform.position - wolfAt).magnitude < 0.01f));
            Assert.True(Until(() => (boot.Entities.Find(self).transform.position - selfAt).magnitude < 0.01f));
            // The camera focus is compared on the ground plane, with y set to 0, at self's new
            // position.
            Assert.True(Until(() => CameraRig.Focus.HasValue && (CameraRig.Focus.Value - new Vector3(selfAt.x, 0f, selfAt.z)).magnitude < 0.01f));

            // A Critical outcome has to play both hit_blade and crit, and leave live particles
            // under Fx.
            server.Send($"Combat {{\"attackerId\":\"{self}\",\"attackerName\":\"Bryn\",\"targetId\":\"{wolf}\",\"targetName\":\"Wolf\",\"damage\":40,\"outcome\":\"Critical\",\"swing\":1.2}}");
            Assert.True(Until(() => Playing(boot).Contains("hit_blade")));
            Assert.Contains("crit", Playing(boot));
            Assert.True(boot.Fx.GetComponentsInChildren<ParticleSystem>().Sum(p => p.particleCount) > 0);

            server.Send("Progress {\"level\":2,\"exp\":0,\"expToNext\":100,\"leveledUp\":true}");
            server.Send("Stats {\"moveState\":\"Sit\"}");
            Assert.True(Until(() => Playing(boot).Contains("levelup") && Playing(boot).Contains("sit")));
            Assert.Equal(MoveState.Sit, boot.Stats.MoveState);

            server.Send($"EntityRemoved \"{wolf}\"");
            Assert.True(Until(() => boot.Entities.Find(wolf) == null));

            // The server goes away: the link tries to reconnect.
            server.Dispose();
            // The phase only has to leave InWorld; which phase it reaches next is not checked.
            Assert.True(Until(() => boot.Phase != ClientPhase.InWorld));
        }
        finally
        {
            Environment.SetEnvironmentVariable(GameBoot.UrlVariable, null);
        }
    }

    [Fact]
    public async Task HubLink_RaisesReconnectAndCloseEvents()
    {
        // A fixed port lets a second server start at the same address, which is what the link
        // reconnects to.
        var port = ServerProcess.FreePort();
        var server = new ServerProcess(port);
        var link = new HubLink();
        var events = new List<string>();
        var got = new TaskCompletionSource<Guid>();
        link.On<Guid>(ServerMessage.SelfId, id => got.TrySetResult(id));
        // The handlers lock the list because they may run on other threads, and WaitFor reads it
        // under the same lock.
        link.Reconnecting += () => { lock (events) events.Add("reconnecting"); };
        link.Reconnected += () => { lock (events) events.Add("reconnected"); };
        link.Closed += e => { lock (events) events.Add("closed"); };
        try
        {
            await link.StartAsync($"http://127.0.0.1:{port}/game");
            Assert.True(link.IsConnected);
            var id = Guid.NewGuid();
            server.Send($"SelfId \"{id}\"");
            Assert.Equal(id, await got.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            server.Dispose();
            await WaitFor(() => events.Contains("reconnecting"));
            Assert.False(link.IsConnected);
            // Reassigning server makes the finally block dispose the new process.
            server = new ServerProcess(port);
            await WaitFor(() => events.Contains("reconnected"), 30);
            Assert.True(link.IsConnected);
        }
        finally
        {
            await link.DisposeAsync();
            server.Dispose();
        }
        await WaitFor(() => events.Contains("closed"));
        // Exactly these three events in this order, so a repeated reconnect or close fails the
        // test.
        Assert.Equal(new[] { "reconnecting", "reconnected", "closed" }, events);

        // Polls every 50 ms, and a failure message lists the events seen so far.
        async Task WaitFor(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end) { lock (events) if (condition()) return; await Task.Delay(50); }
            lock (events) Assert.True(condition(), string.Join(",", events));
        }
    }
}
