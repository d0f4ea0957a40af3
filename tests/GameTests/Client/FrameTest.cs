using Game.Client;
using UnityEngine;
using Xunit;

namespace Game.Tests.Client;

/// <summary>Tests that run on the engine stand-in's frame loop share its static state, so they run one at a time.</summary>
[CollectionDefinition("frames", DisableParallelization = true)]
public class FramesCollection { }

/// <summary>Each test starts from an empty scene in play mode, with its own saved settings and the project's assets.</summary>
[Collection("frames")]
public abstract class FrameTest : IDisposable
{
    public static readonly string Root = FindRoot();

    static FrameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), $"game-tests-{Guid.NewGuid():N}.json"));
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Root, "GameClient", "Assets"));
    }

    protected FrameTest()
    {
        FrameLoop.Reset();
        FrameLoop.Start();
        PlayerPrefs.DeleteAll();
        NetClock.Reset();
        CameraRig.Focus = null;
    }

    public virtual void Dispose() => FrameLoop.Reset();

    private static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
        throw new InvalidOperationException("Game.sln not found above the test output");
    }

    /// <summary>Runs frames of a sixtieth of a second.</summary>
    protected static void Frames(int n) => FrameLoop.Run(n, 1f / 60f);

    /// <summary>A main camera at a point, looking down at the ground ahead.</summary>
    protected static Camera MainCamera(Vector3 at, float pitch = 40f)
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        var cam = go.AddComponent<Camera>();
        go.transform.position = at;
        go.transform.rotation = Quaternion.Euler(pitch, 0f, 0f);
        return cam;
    }
}
