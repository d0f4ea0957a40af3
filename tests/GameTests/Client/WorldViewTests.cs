using Game.Client;
using Game.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests.Client;

public class WorldViewTests : FrameTest
{
    private static readonly Vector3 HomeFocus = WorldMapper.ToUnity(24000f, 24000f);

    /// <summary>The ground with its props, built around a focus for a few frames.</summary>
    private static BiomeGround Ground(Vector3 focus, int frames = 10)
    {
        CameraRig.Focus = focus;
        MainCamera(focus + new Vector3(0f, 9f, -10.7f));
        var ground = new GameObject("Ground").AddComponent<BiomeGround>();
        Frames(frames);
        return ground;
    }

    private static Dictionary<string, int> Props() =>
        Graphics.LastFrameDraws.GroupBy(d => d.Mesh.name).ToDictionary(g => g.Key, g => g.Sum(d => d.Count));

    [Fact]
    public void BiomeGround_ColoursAndBiomesFollowTheSites()
    {
        Assert.Equal(GroundBiome.Meadow, BiomeGround.PickBiome(24000f, 24000f, 0.5f));
        Assert.Equal(GroundBiome.Lava, BiomeGround.PickBiome(43000f, 10000f, 0.5f));
        Assert.Equal(GroundBiome.Snow, BiomeGround.PickBiome(11000f, 43500f, 0.99f));
        var town = BiomeGround.ColourAt(24000f, 24000f);
        var field = BiomeGround.ColourAt(29500f, 20000f);
        Assert.Equal(1f, town.a);
        Assert.Equal(town, BiomeGround.ColourAt(24000f, 24000f));
        // The plaza is paving (grey-brown); the meadow outside is greener.
        Assert.True(field.g - field.r > town.g - town.r);
        Assert.True(Math.Abs(town.r - town.g) < 0.05f);
    }

    [Fact]
    public void BiomeGround_BuildsChunksAroundTheFocusAndFollowsIt()
    {
        var ground = Ground(HomeFocus);
        var chunks = ground.GetComponentsInChildren<MeshFilter>().Where(m => m.gameObject.activeSelf).ToArray();
        Assert.NotEmpty(chunks);
        Assert.Contains(chunks, c => c.gameObject.name == "Ground 12,12");
        Assert.All(chunks, c => Assert.True(c.sharedMesh.vertexCount > 0));
        Assert.All(chunks, c => Assert.True((c.transform.position - HomeFocus).magnitude < 300f));

        var far = WorldMapper.ToUnity(11000f, 39000f);
        CameraRig.Focus = far;
        Camera.main.transform.position = far + new Vector3(0f, 9f, -10.7f);
        Frames(20);
        var live = ground.GetComponentsInChildren<MeshFilter>().Select(m => m.gameObject.name).ToArray();
        Assert.Contains("Ground 5,19", live);
        Assert.DoesNotContain("Ground 12,12", live);
    }

    [Fact]
    public void PropScatter_SamePlacesEachRunAndFewerAtLowerQuality()
    {
        PropScatter.SetQuality(PropScatter.Level.High);
        Ground(HomeFocus, 20);
        var high = Props();
        Assert.True(high.Values.Sum() > 100);

        FrameLoop.Reset();
        FrameLoop.Start();
        Ground(HomeFocus, 20);
        Assert.Equal(high, Props());

        PropScatter.SetQuality(PropScatter.Level.Low);
        Frames(20);
        var low = Props().Values.Sum();
        Assert.InRange(low, 1, high.Values.Sum() / 2);

        PropScatter.SetQuality(PropScatter.Level.Off);
        Frames(5);
        Assert.Equal(0, Props().Values.Sum());
        PropScatter.SetQuality(PropScatter.Level.High);
        Assert.Equal((int)PropScatter.Level.High, PlayerPrefs.GetInt(PropScatter.Pref, -1));
    }

    [Fact]
    public void Buildings_PlanIsFixedByTheWorldData()
    {
        var all = Buildings.All;
        var lots = all.Where(p => !p.Hut).ToArray();
        var huts = all.Where(p => p.Hut).ToArray();
        // Every lot a kind has models for becomes one building at the lot's centre, in plan order.
        var planned = TownLayout.Plans.SelectMany(p => p.Lots).Select(l => WorldMapper.ToUnity(l.Centre.X, l.Centre.Y)).ToArray();
        Assert.Equal(planned, lots.Select(p => p.Position));
        Assert.All(lots, p => Assert.True(p.Scale.x > 0f && p.Scale.y > 0f));
        Assert.Contains(lots, p => p.Model == "Chapel_4x8");
        // The huts Plan placed are the ones HutSpots finds by its own run.
        Assert.Equal(Buildings.HutSpots.Select(h => WorldMapper.ToUnity(h.x, h.y)), huts.Select(h => h.Position));
        Assert.All(huts, h => Assert.Equal(Buildings.HutModel, h.Model));
        Assert.Equal(new Vector2(6f, 10f), Buildings.Footprint("Hall_6x10"));
        Assert.Equal(new Vector2(4f, 4f), Buildings.Footprint("Plain"));

        // In the scene: one instance per planned building, placed once its model has loaded.
        CameraRig.Focus = HomeFocus;
        var scene = new GameObject("Buildings").AddComponent<Buildings>();
        Frames(5);
        var placed = scene.transform.childCount;
        Assert.Equal(all.Count, placed);
    }

    [Fact]
    public void MapTexture_FinishesWithRoadsAndTownsPainted()
    {
        int steps = 0;
        while (!MapTexture.Ready && steps++ < 10000) MapTexture.Step(50f);
        Assert.True(MapTexture.Ready);
        Color Texel(float x, float y)
        {
            int col = (int)(x / (48000f / MapTexture.Size)), row = (int)((48000f - y) / (48000f / MapTexture.Size));
            return MapTexture.Texture.GetPixel(col, row);
        }
        // The road east from Brackenford, the plaza at its centre, and open field.
        var road = Texel(30000f, 24000f);
        var plaza = Texel(24000f, 24000f);
        var field = Texel(30000f, 21000f);
        Assert.Equal(new Color(0.62f, 0.54f, 0.40f).r, road.r, 1);
        Assert.Equal(new Color(0.70f, 0.63f, 0.48f).g, plaza.g, 1);
        Assert.True(Math.Abs(road.r - field.r) > 0.15f);
        Assert.True(MapTexture.Texture.Applied > 0);
        Assert.Equal(new Vector2(0.25f, 0.25f), MapTexture.Uv(12000f, 36000f));
    }
}
