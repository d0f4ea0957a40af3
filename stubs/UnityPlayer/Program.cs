/*
 * Stand-in for the Unity player: the engine's part and no more. It loads the client assembly, starts
 * the stand-in's frame loop (so the client's [RuntimeInitializeOnLoadMethod] start runs) and runs
 * frames in real time at the target frame rate (Application.targetFrameRate, else --fps, else 60).
 * Standard input takes what a person would do, one command a line:
 *   run N            let N frames pass before the next command
 *   press KEY        the key goes down for one frame (a KeyCode name, such as W or Alpha1)
 *   hold KEY         the key goes down and stays held
 *   release KEY      the key comes up
 *   scene            print each active object's path, position and what its components hold
 *   quit             stop (so does the end of the input)
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

var fpsArg = Array.IndexOf(args, "--fps");
int fallbackFps = fpsArg >= 0 && fpsArg + 1 < args.Length ? int.Parse(args[fpsArg + 1]) : 60;
var commands = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.In.ReadLine()) != null) commands.Add(line.Trim());
    commands.Add("quit");
}) { IsBackground = true }.Start();

FrameLoop.Start(Assembly.Load("GameClient"));
var clock = Stopwatch.StartNew();
double next = 0;
int waitFrames = 0;

void Frame()
{
    int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : fallbackFps;
    double dt = 1.0 / fps;
    next += dt;
    var ahead = next - clock.Elapsed.TotalSeconds;
    if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
    FrameLoop.Frame((float)dt);
}

while (!FrameLoop.QuitRequested)
{
    if (waitFrames > 0) { waitFrames--; Frame(); continue; }
    if (!commands.TryTake(out var command)) { Frame(); continue; }
    var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) continue;
    switch (parts[0])
    {
        case "run" when parts.Length > 1 && int.TryParse(parts[1], out var n):
            waitFrames = n;
            break;
        case "press" or "hold" or "release" when parts.Length > 1 && Enum.TryParse<KeyCode>(parts[1], out var key):
            if (parts[0] == "press") Input.Press(key);
            else if (parts[0] == "hold") Input.Hold(key);
            else Input.Release(key);
            break;
        case "scene":
            Console.Write(Scene());
            Console.Out.Flush();
            break;
        case "quit":
            FrameLoop.QuitRequested = true;
            break;
        default:
            Console.Error.WriteLine($"unknown command: {command} (run N, press KEY, hold KEY, release KEY, scene, quit)");
            break;
    }
}
FrameLoop.Reset();

static string Scene()
{
    var inv = CultureInfo.InvariantCulture;
    string V(Vector3 v) => string.Format(inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    string C(Color c) => string.Format(inv, "rgba({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", c.r, c.g, c.b, c.a);
    string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

    var sb = new StringBuilder();
    sb.AppendLine($"== scene at frame {Time.frameCount}, {Time.time.ToString("0.00", inv)} s");
    foreach (var go in FrameLoop.Objects.Where(g => g.activeInHierarchy).ToArray())
    {
        var parts = new System.Collections.Generic.List<string>();
        foreach (var c in go.GetComponents<Component>())
            switch (c)
            {
                case MeshFilter mf when mf.sharedMesh != null: parts.Add($"mesh {mf.sharedMesh.vertexCount} vertices"); break;
                case ParticleSystem ps: parts.Add($"particles {ps.particleCount}"); break;
                case Renderer r when r.enabled && r.sharedMaterial != null: parts.Add($"material {r.sharedMaterial.name} {C(r.sharedMaterial.ShownColor)}"); break;
                case Light l when l.enabled: parts.Add($"light {l.type} {C(l.color)} x{l.intensity.ToString("0.##", inv)}"); break;
                case AudioSource a when a.isPlaying: parts.Add($"playing {a.clip.name}"); break;
                case Camera cam when cam.enabled: parts.Add($"camera fov {cam.fieldOfView.ToString("0", inv)}"); break;
                case MonoBehaviour mb when mb.enabled: parts.Add(mb.GetType().Name); break;
            }
        sb.AppendLine($"{Path(go.transform)} at {V(go.transform.position)}{(parts.Count > 0 ? ": " + string.Join(", ", parts) : "")}");
    }
    foreach (var g in Graphics.LastFrameDraws.GroupBy(d => (d.Mesh?.name, d.Material?.name)))
        sb.AppendLine($"instanced {g.Key.Item1} with {g.Key.Item2}: {g.Sum(d => d.Count)} in {g.Count()} draws");
    sb.AppendLine($"ambient {C(RenderSettings.ambientLight)}, fog {RenderSettings.fog} {C(RenderSettings.fogColor)} {RenderSettings.fogStartDistance.ToString("0", inv)}-{RenderSettings.fogEndDistance.ToString("0", inv)}");
    return sb.ToString();
}
