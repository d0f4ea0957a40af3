/*
 * The client's start. Created at load, it reads the saved settings, makes the main camera with its
 * rig and the world's components, and connects to the server given by the --server argument or the
 * GAME_SERVER_URL variable (127.0.0.1 by default). Each message is handed to the main thread
 * through the dispatcher: the local character's id, entity states and removals, combat events,
 * progress and stats. Phase follows the link: Offline, Connecting, InWorld.
 */
using System;
using System.Threading.Tasks;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    public class GameBoot : MonoBehaviour
    {
        public const string UrlVariable = "GAME_SERVER_URL";
        public const string UrlArgument = "--server";
        public const string DefaultUrl = "http://127.0.0.1:5080/game";

        public static GameBoot Instance { get; private set; }

        /// <summary>Supplies entities, SelfId and stats to the sounds and effects.</summary>
        public EntityManager Entities;
        public Guid SelfId;
        public CharacterStats Stats;
        public ClientPhase Phase { get; private set; } = ClientPhase.Offline;

        public DayNight DayNight;
        public BiomeGround Ground;
        public Buildings Buildings;
        public FxPlayer Fx;
        public Sfx Sfx;
        public CameraRig Rig;
        public UnityMainThreadDispatcher Dispatcher;
        public IHubLink Link;
        public string Url;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void Boot()
        {
            if (Instance == null) new GameObject("GameBoot").AddComponent<GameBoot>();
        }

        /// <summary>The --server argument, else GAME_SERVER_URL, else the local default.</summary>
        public static string ServerUrl(string[] args)
        {
            int at = Array.IndexOf(args, UrlArgument);
            if (at >= 0 && at + 1 < args.Length) return args[at + 1];
            var set = Environment.GetEnvironmentVariable(UrlVariable);
            return string.IsNullOrEmpty(set) ? DefaultUrl : set;
        }

        private void Awake()
        {
            Instance = this;
            Url = ServerUrl(Environment.GetCommandLineArgs());
            DisplaySettings.Load();
            DayNight.LoadPrefs();
            Dispatcher = UnityMainThreadDispatcher.Instance;

            Entities = new GameObject("Entities").AddComponent<EntityManager>();
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            Rig = cam.AddComponent<CameraRig>();
            Rig.Entities = Entities;

            DayNight = new GameObject("DayNight").AddComponent<DayNight>();
            Ground = new GameObject("Ground").AddComponent<BiomeGround>();
            Buildings = new GameObject("Buildings").AddComponent<Buildings>();
            Fx = new GameObject("Fx").AddComponent<FxPlayer>();
            Fx.Entities = Entities;
            Sfx = new GameObject("Sfx").AddComponent<Sfx>();
            Sfx.Boot = this;
        }

        private async void Start()
        {
            await Connect(Link ?? new HubLink());
        }

        /// <summary>Wires the link's messages to the world and starts it.</summary>
        public async Task Connect(IHubLink link)
        {
            Link = link;
            link.On<Guid>(ServerMessage.SelfId, id => Post(() => { SelfId = id; Entities.SetSelf(id); }));
            link.On<EntityDto>(ServerMessage.EntityState, s => Post(() => Entities.Apply(s, NetClock.Observe(s.Tick))));
            link.On<Guid>(ServerMessage.EntityRemoved, id => Post(() => Entities.Remove(id)));
            link.On<CombatEvent>(ServerMessage.Combat, e => Post(() => OnCombat(e)));
            link.On<ProgressUpdate>(ServerMessage.Progress, p => Post(() => { if (p.LeveledUp && Sfx != null) Sfx.LevelUp(); }));
            link.On<CharacterStats>(ServerMessage.Stats, s => Post(() => Stats = s));
            link.Closed += e => Post(() => Phase = ClientPhase.Offline);
            link.Reconnecting += () => Post(() => Phase = ClientPhase.Connecting);
            link.Reconnected += () => Post(() => Phase = ClientPhase.InWorld);

            Phase = ClientPhase.Connecting;
            try
            {
                await link.StartAsync(Url);
                Post(() => Phase = ClientPhase.InWorld);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[boot] cannot reach " + Url + ": " + e.Message);
                Post(() => Phase = ClientPhase.Offline);
            }
        }

        private void OnCombat(CombatEvent e)
        {
            if (Fx != null) Fx.Play(e);
            if (Sfx != null) Sfx.Play(e);
            // The attacker's swing plays on its own body.
            if (e.Swing > 0f && e.AttackerId != e.TargetId)
            {
                var attacker = Entities.Find(e.AttackerId);
                if (attacker != null) attacker.PlayAttack(e.Swing);
            }
        }

        private void Post(Action action) => Dispatcher.Enqueue(action);

        private async void OnDestroy()
        {
            if (Instance == this) Instance = null;
            var link = Link;
            Link = null;
            if (link != null) await link.DisposeAsync();
        }
    }
}
