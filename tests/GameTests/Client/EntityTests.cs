using Game.Client;
using Game.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests.Client;

public class EntityTests : FrameTest
{
    private static EntityView View(Vector3 at, bool self = false)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.transform.position = at + Vector3.up * 0.75f;
        var view = go.AddComponent<EntityView>();
        view.IsSelf = self;
        view.Init(Color.white);
        return view;
    }

    [Fact]
    public void EntityView_TrailsTheServerAndSnapsOnWarp()
    {
        var view = View(Vector3.zero);
        view.SetTarget(Vector3.zero, 0, NetClock.Now);
        Frames(6);
        view.SetTarget(new Vector3(2f, 0f, 0f), 0, NetClock.Now);     // a walk of 2 units
        Frames(6);                                                      // 0.1 s: still behind the delay
        Assert.Equal(0f, view.transform.position.x, 2);
        Frames(30);                                                     // past the 0.2 s delay
        Assert.Equal(new Vector3(2f, 0.75f, 0f), view.transform.position);

        // A new warp marker snaps at once, and so does a jump of more than 5 units.
        view.SetTarget(new Vector3(3f, 0f, 0f), 1, NetClock.Now);
        Assert.Equal(new Vector3(3f, 0.75f, 0f), view.transform.position);
        view.SetTarget(new Vector3(30f, 0f, 0f), 1, NetClock.Now);
        Assert.Equal(new Vector3(30f, 0.75f, 0f), view.transform.position);
        Assert.Equal(1, view.LastWarp);
    }

    [Fact]
    public void EntityView_PredictsTheLocalCharacterAtItsSpeed()
    {
        var view = View(Vector3.zero, self: true);
        view.PredictTo(new Vector3(4f, 0f, 0f), 2f);
        Assert.True(view.IsPredicting);
        Frames(30);                                        // half a second at 2 units a second
        Assert.Equal(1f, view.transform.position.x, 1);
        Frames(120);
        Assert.False(view.IsPredicting);                   // arrived, or the silent server ended it
        view.PredictTo(new Vector3(-4f, 0f, 0f), 2f);
        view.SetPredictSpeed(0f);
        Assert.False(view.IsPredicting);
    }

    [Fact]
    public void EntityManager_HidesUnitsBeyondTheDrawDistanceOfTheFocus()
    {
        PlayerPrefs.SetFloat(DayNight.EntityPref, 2000f);      // "Very close"
        DayNight.LoadPrefs();
        Guid self = Guid.NewGuid(), wolf = Guid.NewGuid(), boar = Guid.NewGuid();
        var entities = new GameObject("Entities").AddComponent<EntityManager>();
        new GameObject("Main Camera", typeof(Camera)).AddComponent<CameraRig>().Entities = entities;
        entities.SetSelf(self);
        entities.Apply(new EntityDto { Id = self, Kind = EntityKind.Player, X = 24000f, Y = 24000f }, NetClock.Now);
        entities.Apply(new EntityDto { Id = wolf, Kind = EntityKind.Mob, X = 34000f, Y = 24000f }, NetClock.Now);
        entities.Apply(new EntityDto { Id = boar, Kind = EntityKind.Mob, X = 25500f, Y = 24000f }, NetClock.Now);
        Frames(3);
        Assert.True(entities.Find(wolf).Far);
        Assert.False(entities.Find(boar).Far);
        Assert.False(entities.Find(self).Far);

        // The local character warps beside the wolf: it is drawn again, and the boar is now far.
        entities.Apply(new EntityDto { Id = self, Kind = EntityKind.Player, X = 33000f, Y = 24000f, Warp = 1 }, NetClock.Now);
        Frames(3);
        Assert.False(entities.Find(wolf).Far);
        Assert.True(entities.Find(boar).Far);
        DayNight.EntityDistance = DayNight.EntityDefault;
    }

    [Fact]
    public void CombatEvent_PlaysEffectsAndSoundsThroughTheEntities()
    {
        Guid self = Guid.NewGuid(), wolf = Guid.NewGuid();
        var entities = new GameObject("Entities").AddComponent<EntityManager>();
        entities.SetSelf(self);
        MainCamera(WorldMapper.ToUnity(24000f, 24000f) + new Vector3(0f, 9f, -10.7f));
        entities.Apply(new EntityDto { Id = self, Kind = EntityKind.Player, X = 24000f, Y = 24000f, Weapon = WeaponType.Sword1H }, NetClock.Now);
        entities.Apply(new EntityDto { Id = wolf, Kind = EntityKind.Mob, X = 24200f, Y = 24000f, Category = MobCategory.Beast }, NetClock.Now);

        var boot = new GameObject("Boot");
        boot.SetActive(false);
        var host = boot.AddComponent<GameBoot>();
        host.Entities = entities;
        host.SelfId = self;
        var sfx = new GameObject("Sfx").AddComponent<Sfx>();
        sfx.Boot = host;
        var fx = new GameObject("Fx").AddComponent<FxPlayer>();
        fx.Entities = entities;
        Frames(5);                                          // clips and models arrive

        Assert.True(entities.Find(self).IsSelf);
        Assert.Equal("humanoid", entities.Find(wolf).transform.GetChild(0).name);
        Assert.Null(entities.Find(Guid.Empty));
        Assert.Null(entities.Find(Guid.NewGuid()));
        Assert.False(entities.TryGetState(Guid.NewGuid(), out _));
        Assert.True(entities.TryGetState(wolf, out var state) && state.Kind == EntityKind.Mob);

        var hit = new CombatEvent(self, "Me", wolf, "Wolf", 30, CombatOutcome.Critical, Swing: 1f);
        fx.Play(hit);
        sfx.Play(hit);
        var played = sfx.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToArray();
        Assert.Contains("swing", played);
        Assert.Contains("hit_blade", played);                // a sword is edged
        Assert.Contains("crit", played);
        Assert.Contains("mob_hurt", played);                 // a crit always grunts
        Assert.True(fx.GetComponentsInChildren<ParticleSystem>().Sum(p => p.particleCount) > 0);

        // Death takes its kind from the state; a removed entity plays nothing.
        sfx.Play(new CombatEvent(self, "Me", wolf, "Wolf", 0, CombatOutcome.Dead));
        Assert.Contains("death", sfx.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
        entities.Remove(wolf);
        Frames(1);
        Assert.Null(entities.Find(wolf));
        Frames(120);
        sfx.Play(new CombatEvent(self, "Me", wolf, "Wolf", 10, CombatOutcome.Hit, Swing: 1f));
        Assert.DoesNotContain(sfx.GetComponents<AudioSource>(), a => a.isPlaying);

        // A spell flies to its target and lands there.
        entities.Apply(new EntityDto { Id = wolf, Kind = EntityKind.Mob, X = 24500f, Y = 24000f }, NetClock.Now);
        Frames(3);
        fx.Play(new CombatEvent(self, "Me", wolf, "Wolf", 30, CombatOutcome.Hit, "Magic Bolt", "magic_bolt"));
        sfx.Play(new CombatEvent(self, "Me", wolf, "Wolf", 30, CombatOutcome.Hit, "Magic Bolt", "magic_bolt"));
        Assert.Contains("spell_cast", sfx.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
        Frames(40);
        Assert.Contains("spell_hit", sfx.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
    }
}
