/*
 * Chooses an entity's model by loading a list of asset keys one at a time, from most specific to
 * least, and keeping the first that exists. Keys builds that list for any entity by kind,
 * PlayerKeys builds the player part, and FirstHit walks the list asynchronously. Every chain ends
 * at "Models/humanoid", and a null result means no key loaded.
 */
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// Picks an entity's 3D model. The SERVER decides WHAT an entity is (kind,
    /// category, role, race, class, gender — purely by rule in EntitySpawner);
    /// this client only maps that decision onto an asset to show.
    ///
    /// Probe order is most-specific first and falls back along a chain, so the
    /// whole game renders TODAY with the base stylised model and only looks
    /// richer as dedicated per-type models are loaded into the keyed paths
    /// below — no code change needed when art lands.
    /// </summary>
    public static class ModelLibrary
    {
        /// <summary>
        /// Known naming: "Models/mob", "Models/mob_beast",
        /// "Models/mob_monster_chain_captain"; "Models/npc",
        /// "Models/npc_female"; "Models/player", "Models/player_female",
        /// "Models/player_&lt;race&gt;_&lt;class&gt;".
        /// </summary>
        public static void Prefab(EntityDto e, System.Action<GameObject> done)
        {
            // Keys is lazy, so each key, including the anvil position check, is only computed once
            // probing reaches it.
            FirstHit(Keys(e).GetEnumerator(), done);
        }

        // Sequential fallback so the bundle pipeline only ever has to build the
        // fine-grained names the game actually ships, not a folder of empty
        // aliases for every level of generality in between.
        private static void FirstHit(IEnumerator<string> keys, System.Action<GameObject> done)
        {
            // The enumerator holds the probe position across callbacks. done runs exactly once:
            // with the first prefab found, or with null once every key has missed.
            if (!keys.MoveNext()) { done(null); return; }
            // The next load starts only inside this callback, so keys are tried strictly in order
            // and never in parallel; a null prefab counts as a miss.
            GameAssets.Load<GameObject>(keys.Current, prefab =>
            {
                if (prefab != null) done(prefab);
                else FirstHit(keys, done);
            });
        }

        private static IEnumerable<string> Keys(EntityDto e)
        {
            switch (e.Kind)
            {
                case EntityKind.Mob:
                    string cat = e.Category.ToString().ToLowerInvariant();
                    // Example: category Beast and role Captain probe "Models/mob_beast_captain",
                    // then "Models/mob_beast", "Models/mob", and finally "Models/humanoid".
                    yield return $"Models/mob_{cat}_{e.Role.ToString().ToLowerInvariant()}";
                    yield return $"Models/mob_{cat}";
                    yield return "Models/mob";
                    break;

                case EntityKind.Npc:
                    // Anvils are Npc entities (they take an Acting bar), so
                    // they get their own model before the generic NPC one.
                    if (IsAnvil(e)) yield return "Models/npc_anvil";
                    // Male and other genders skip this key and go straight to "Models/npc".
                    if (e.Gender == Gender.Female) yield return "Models/npc_female";
                    yield return "Models/npc";
                    break;

                default: // Player
                    foreach (string k in PlayerKeys(e.Race, e.BaseClass, e.Gender)) yield return k;
                    break;
            }
            // Runs after every case's keys, so all kinds end on the same last-resort model.
            yield return "Models/humanoid";
        }

        private static bool IsAnvil(EntityDto e)
        {
            // Scans every defined NPC on each call and matches an Anvil-role NPC lying within one
            // unit of this entity on both X and Y.
            foreach (NpcDef n in WorldMap.Npcs)
                if (n.Role == NpcRole.Anvil && Mathf.Abs(n.X - e.X) < 1f && Mathf.Abs(n.Y - e.Y) < 1f)
                    return true;
            return false;
        }

        /// <summary>
        /// Pick a live PLAYER's model client-side from the three roll results
        /// the server already broadcast (race, base class, gender — see
        /// MsgPlayerState). Players enter through a different spawn path than
        /// other entities (the local player is placed by MoveSync before
        /// EntitySync ever spawns it), so the avatar can't just ride the Kind
        /// dispatch in <see cref="Prefab"/>.
        /// </summary>
        public static void PlayerPrefab(Race race, BaseClass cls, Gender gender, System.Action<GameObject> done)
        {
            // PlayerKeys does not end in the humanoid key, so it is appended here to match the
            // chain Keys gives other entities.
            FirstHit(WithHumanoid(PlayerKeys(race, cls, gender)).GetEnumerator(), done);
        }

        private static IEnumerable<string> WithHumanoid(IEnumerable<string> keys)
        {
            foreach (string k in keys) yield return k;
            yield return "Models/humanoid";
        }

        private static IEnumerable<string> PlayerKeys(Race race, BaseClass baseClass, Gender gender)
        {
            string cls = baseClass.ToString().ToLowerInvariant();
            yield return $"Models/player_{race.ToString().ToLowerInvariant()}_{cls}";
            // For female players, this key is probed after the race-and-class key.
            if (gender == Gender.Female) yield return "Models/player_female";
            yield return $"Models/player_{cls}";
            yield return "Models/player";
        }
    }
}
