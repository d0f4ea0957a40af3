using Game.Client;
using Game.Shared;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Game.Tests.Client;

public class ClientRulesTests : FrameTest
{
    [Fact]
    public void NetClock_FollowsServerTicksAndWorldMapperFlipsY()
    {
        Assert.Equal(new Vector3(5f, 0f, -2f), WorldMapper.ToUnity(500f, 200f));
        Assert.Equal(new Vector2(500f, 200f), WorldMapper.ToServer(new Vector3(5f, 0f, -2f)));

        Frames(60);                                   // one second of local time
        Assert.Equal(10.0, NetClock.Observe(100), 4);  // the first tick sets the offset outright
        Assert.Equal(10.0, NetClock.Now, 4);
        Assert.Equal(9.8, NetClock.RenderTime, 4);
        Assert.Equal(10.0, NetClock.Observe(0), 4);    // no tick: the clock as it is
        NetClock.Observe(110);                         // ahead: halfway there
        Assert.Equal(10.5, NetClock.Now, 4);
        NetClock.Observe(105);                         // a lower tick is a server restart
        Assert.Equal(10.5, NetClock.Now, 4);
        NetClock.Observe(104);
        Assert.Equal(10.4, NetClock.Now, 4);
    }

    [Fact]
    public void DayNight_LooksWrapAndStepsSnap()
    {
        Assert.Equal(DayNight.LookAt(23, 0.3f).Colour, DayNight.LookAt(-1, 0.3f).Colour);
        Assert.Equal(DayNight.LookAt(1.5, 0.3f).Colour, DayNight.LookAt(25.5, 0.3f).Colour);
        Assert.Equal(DayNight.SkyAt(2, 0.3f).Zenith, DayNight.SkyAt(26, 0.3f).Zenith);
        var noon = DayNight.LookAt(13.5, 0.3f);
        var midnight = DayNight.LookAt(0, 0.3f);
        Assert.True(noon.Colour.r + noon.Colour.g > midnight.Colour.r + midnight.Colour.g);
        Assert.True((noon.Rotation * Vector3.forward).y < -0.85f);     // pitch 65 at 13.5
        Assert.NotEqual(DayNight.LookAt(0, 0.1f).Colour, DayNight.LookAt(0, 0.6f).Colour);

        PlayerPrefs.SetFloat(DayNight.ViewPref, 12500f);
        PlayerPrefs.SetFloat(DayNight.EntityPref, 5000f);
        PlayerPrefs.SetInt(DayNight.ShadowPref, 9);
        PlayerPrefs.SetFloat(DayNight.NightPref, 0.9f);
        DayNight.LoadPrefs();
        Assert.Equal(14000f, DayNight.ViewDistance);
        Assert.Equal(4000f, DayNight.EntityDistance);     // midway keeps the earlier step
        Assert.Equal(DayNight.Shadows.All, DayNight.ShadowQuality);
        Assert.Equal(DayNight.NightMax, DayNight.NightLevel);
        Assert.Equal(14150f, DayNight.FogEnd);

        PlayerPrefs.DeleteAll();
        DayNight.LoadPrefs();
        Assert.Equal((DayNight.ViewDefault, DayNight.EntityDefault), (DayNight.ViewDistance, DayNight.EntityDistance));
        Assert.Throws<IndexOutOfRangeException>(() => DayNight.NearestStep(new float[0], 5f));
    }

    [Fact]
    public void DisplaySettings_ClampAndSetFpsWithVsync()
    {
        var platform = Application.platform;
        try
        {
            DisplaySettings.SetRenderScale(0.3f);
            Assert.Equal(0.5f, DisplaySettings.RenderScale);
            DisplaySettings.SetFpsCap(45);
            Assert.Equal((60, 60), (DisplaySettings.FpsCap, Application.targetFrameRate));
            DisplaySettings.SetFpsCap(0);
            Assert.Equal((0, -1, "unlimited"), (DisplaySettings.FpsCap, Application.targetFrameRate, DisplaySettings.FpsLabel));
            DisplaySettings.SetVSync(true);
            Assert.False(DisplaySettings.VSync);        // only Windows players sync

            Application.platform = RuntimePlatform.WindowsPlayer;
            DisplaySettings.SetVSync(true);
            Assert.Equal((true, 1), (DisplaySettings.VSync, QualitySettings.vSyncCount));
            DisplaySettings.SetVSync(false);
            Assert.Equal(0, QualitySettings.vSyncCount);

            PlayerPrefs.SetInt("disp.fps", 45);
            PlayerPrefs.SetInt("disp.vsync", 1);
            PlayerPrefs.SetFloat("mouse.turn", 9f);
            DisplaySettings.Load();
            Assert.Equal((60, true, 1, 3f), (DisplaySettings.FpsCap, DisplaySettings.VSync, QualitySettings.vSyncCount, DisplaySettings.TurnSpeed));
        }
        finally
        {
            Application.platform = platform;
            PlayerPrefs.DeleteAll();
            DisplaySettings.Load();
        }
    }

    [Fact]
    public void KeyBindings_DefaultsExclusiveBindSaveAndReset()
    {
        KeyBindings.ResetAll();
        var forward = KeyBindings.Get(KeyBindings.MoveForward);
        Assert.Equal(new KeyBind(KeyCode.W), forward.Keys[0]);
        Assert.Equal(new KeyBind(KeyCode.Alpha1, true), KeyBindings.Get(KeyBindings.BarSlot(1, 0)).Keys[0]);
        Assert.Equal(new KeyBind(KeyCode.Alpha0, false, true), KeyBindings.Get(KeyBindings.BarSlot(2, 9)).Keys[0]);
        Assert.True(KeyBindings.Get(KeyBindings.Bag).Keys[1].IsNone);
        Assert.Null(KeyBindings.Get("no.such"));

        // Binding B (the bag's key) to move forward takes it from the bag.
        var bag = KeyBindings.Get(KeyBindings.Bag);
        Assert.Equal("Bag", KeyBindings.Bind(forward, 1, new KeyBind(KeyCode.B)));
        Assert.True(bag.Keys[0].IsNone);
        Assert.Null(KeyBindings.Bind(bag, 0, KeyBind.None));
        Assert.Equal("|", PlayerPrefs.GetString(KeyBindings.PrefPrefix + KeyBindings.Bag, null));
        Assert.Equal("W|B", PlayerPrefs.GetString(KeyBindings.PrefPrefix + KeyBindings.MoveForward, null));
        Assert.Equal(new KeyBind(KeyCode.B), KeyBind.Load("B"));
        Assert.Equal(new KeyBind(KeyCode.Alpha2, false, false, true), KeyBind.Load(new KeyBind(KeyCode.Alpha2, false, false, true).Save()));
        Assert.True(KeyBind.Load("").IsNone);
        Assert.True(KeyBind.Load("shift+NoSuchKey").IsNone);

        // The binding answers to its key with exactly its modifiers.
        Input.Press(KeyCode.B);
        Assert.True(KeyBindings.Down(KeyBindings.MoveForward));
        Input.Hold(KeyCode.LeftShift);
        Assert.False(KeyBindings.Down(KeyBindings.MoveForward));
        Input.Press(KeyCode.Alpha1);
        Assert.True(KeyBindings.Down(KeyBindings.BarSlot(1, 0)));
        Assert.False(KeyBindings.Down(KeyBindings.BarSlot(0, 0)));
        Frames(1);
        Input.Release(KeyCode.LeftShift);
        Input.Press(KeyCode.Mouse0);
        Assert.Null(KeyBindings.PressedThisFrame());   // clicks are never captured
        Input.Press(KeyCode.K);
        Assert.Equal(KeyCode.K, KeyBindings.PressedThisFrame());

        // Saved to the file, read back by a new run.
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
        Assert.Equal("W|B", PlayerPrefs.GetString(KeyBindings.PrefPrefix + KeyBindings.MoveForward, null));

        KeyBindings.ResetAll();
        Assert.Equal(new KeyBind(KeyCode.UpArrow), forward.Keys[1]);
        Assert.Equal(new KeyBind(KeyCode.B), bag.Keys[0]);
        Assert.Null(PlayerPrefs.GetString(KeyBindings.PrefPrefix + KeyBindings.MoveForward, null));
    }

    [Fact]
    public void ModelLibrary_TriesKeysMostSpecificFirst()
    {
        var data = Path.Combine(Path.GetTempPath(), $"assets-{Guid.NewGuid():N}");
        var models = Path.Combine(data, "Content", "Models");
        Directory.CreateDirectory(models);
        foreach (var name in new[] { "mob_undead", "npc_anvil", "npc_female", "player_demon_mage", "player_female", "humanoid" })
            File.WriteAllText(Path.Combine(models, name + ".prefab"), "");
        var before = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
        try
        {
            string mob = null, anvil = null, player = null, npc = null, female = null;
            ModelLibrary.Prefab(new EntityDto { Kind = EntityKind.Mob, Category = MobCategory.Undead, Role = MobRole.Boss }, p => mob = p?.name);
            var at = WorldMap.Npcs.First(n => n.Role == NpcRole.Anvil);
            ModelLibrary.Prefab(new EntityDto { Kind = EntityKind.Npc, Gender = Gender.Female, X = at.X + 0.5f, Y = at.Y }, p => anvil = p?.name);
            ModelLibrary.PlayerPrefab(Race.Demon, BaseClass.Mage, Gender.Male, p => player = p?.name);
            ModelLibrary.PlayerPrefab(Race.Demon, BaseClass.Mage, Gender.Female, p => female = p?.name);
            ModelLibrary.Prefab(new EntityDto { Kind = EntityKind.Npc, Gender = Gender.Female, X = 1f, Y = 1f }, p => npc = p?.name);
            Frames(12);
            // mob_undead_boss is missing, so the category key is next; an anvil's own model comes
            // before the female one, and a race-and-class model before the female player's.
            Assert.Equal(("mob_undead", "npc_anvil", "player_demon_mage", "npc_female"), (mob, anvil, player, npc));
            Assert.Equal("player_demon_mage", female);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", before);
        }
    }

    [Fact]
    public void CharacterLook_ScalesByRaceOnceHoweverOftenApplied()
    {
        var model = new GameObject("Figure");
        CharacterLook.Apply(model, Race.Elf, Gender.Female, 0, 0, 2);
        CharacterLook.Apply(model, Race.Elf, Gender.Female, 3, 1, 4);    // the preview's new hair and tone
        Assert.Equal(new Vector3(0.9f, 1.1f, 0.9f), model.transform.localScale);
    }

    [Fact]
    public void GameAssets_TwoRequestsShareOneLoad()
    {
        GameObject a = null, b = null;
        int pending = GameAssets.Pending;
        GameAssets.Load<GameObject>("Weapons/shield", x => a = x);
        GameAssets.Load<GameObject>("Weapons/shield", x => b = x);
        Assert.Equal(pending + 1, GameAssets.Pending);
        Assert.Null(a);
        Frames(3);
        Assert.NotNull(a);
        Assert.Same(a, b);
        Assert.Equal("shield", a.name);
        Assert.Equal(1, Addressables.LoadsStarted);
        Assert.Equal(pending, GameAssets.Pending);

        AudioClip[] clips = null;
        GameAssets.LoadAll<AudioClip>("Sounds/crit", x => clips = x);
        Material missing = null;
        bool answered = false;
        GameAssets.Load<Material>("Props/NoSuchMaterial", x => { missing = x; answered = true; });
        Frames(3);
        Assert.Equal("crit", Assert.Single(clips).name);
        Assert.True(answered);
        Assert.Null(missing);
    }

    [Fact]
    public void Dispatcher_RunsQueuedWorkInOrderOnTheFrame()
    {
        var dispatcher = UnityMainThreadDispatcher.Instance;
        var ran = new List<int>();
        Task.Run(() =>
        {
            for (int i = 0; i < 5; i++)
            {
                int n = i;
                dispatcher.Enqueue(() => ran.Add(n));
                if (i == 2) dispatcher.Enqueue(() => throw new InvalidOperationException("one bad item"));
            }
        }).Wait();
        Assert.Empty(ran);
        Frames(1);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, ran);
        Assert.Same(dispatcher, UnityMainThreadDispatcher.Instance);
    }
}
