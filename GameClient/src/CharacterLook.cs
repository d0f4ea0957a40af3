/*
 * Dresses a figure by the player's chosen look. Apply clamps each choice into its table, shows
 * only the wanted hair pieces, tints hair and skin materials with per-material property blocks,
 * and then sets the figure's scale to its scale before the first Apply times Build. SkinTone picks
 * the skin tone, and Dress swaps the underwear for the ranger pieces when armoured. The in-world
 * player and the menu preview both use the same Apply.
 */
using System.Runtime.CompilerServices;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// A figure's look from its style: skin and hair tinted through property blocks, the chosen
    /// hair pieces shown and the rest hidden, and the body scaled by race and gender.
    /// </summary>
    public static class CharacterLook
    {
        static readonly Color[] HairColors =
        {
            new Color(0.1f, 0.09f, 0.08f), new Color(0.24f, 0.15f, 0.09f), new Color(0.42f, 0.27f, 0.16f),
            new Color(0.58f, 0.24f, 0.12f), new Color(1.05f, 0.85f, 0.52f), new Color(0.78f, 0.75f, 0.68f),
            new Color(0.92f, 0.92f, 0.92f), new Color(0.75f, 0.22f, 0.08f),
        };

        static readonly string[][] MaleHairs =
        {
            new[]{ "Hair_SimpleParted" }, new[]{ "Hair_Long" }, new[]{ "Hair_Buzzed" },
            new[]{ "Hair_SimpleParted", "Hair_Beard" }, new[]{ "Hair_Buzzed", "Hair_Beard" },
        };
        static readonly string[][] FemaleHairs =
        {
            new[]{ "Hair_Long" }, new[]{ "Hair_Buns" }, new[]{ "Hair_SimpleParted" },
            new[]{ "Hair_BuzzedFemale" }, new[]{ "Hair_Long", "Hair_Buns" },
        };

        /// <summary>Light to deep.</summary>
        static readonly Color[] HumanSkin =
        {
            new Color(1.22f, 1.14f, 1.08f), new Color(1.1f, 1.04f, 0.98f), Color.white, new Color(0.86f, 0.78f, 0.72f), new Color(0.64f, 0.56f, 0.5f),
        };
        static readonly Color ElfShift = new Color(1.12f, 1.1f, 1.08f);
        static readonly Color[] DemonSkin =
        {
            new Color(1.08f, 0.8f, 0.68f), new Color(1.02f, 0.72f, 0.6f), new Color(0.96f, 0.64f, 0.52f),
            new Color(0.9f, 0.57f, 0.46f), new Color(0.82f, 0.5f, 0.4f),
        };

        public static void Apply(GameObject model, EntityDto e)
        {
            // Monsters keep their own look, and a missing model or entity leaves everything
            // unchanged.
            if (model == null || e == null || e.Kind == EntityKind.Monster) return;
            Apply(model, e.Race, e.Gender, e.Hair, e.HairColor, e.Skin);
        }

        /// <summary>Shared with the character menu's preview, which is why it takes the pieces.</summary>
        public static void Apply(GameObject model, Race race, Gender gender, int hair, int hairColorIndex, int skinTone)
        {
            var hairs = gender == Gender.Female ? FemaleHairs : MaleHairs;
            // An out-of-range choice is clamped to the nearest style, not rejected. For example, a
            // male hair of 7 becomes index 4, which is Hair_Buzzed with Hair_Beard.
            string[] wanted = hairs[Mathf.Clamp(hair, 0, hairs.Length - 1)];
            Color skin = SkinTone(race, skinTone);
            var block = new MaterialPropertyBlock();
            // Inactive children are included so that a hair piece hidden by an earlier call can be
            // shown again.
            foreach (var r in model.GetComponentsInChildren<Renderer>(true))
            {
                // Only renderers named Hair_ are switched on or off, and every other renderer
                // stays as it is.
                if (r.name.StartsWith("Hair_"))
                    r.gameObject.SetActive(System.Array.IndexOf(wanted, r.name) >= 0);
                // sharedMaterials and per-index property blocks tint this renderer only, without
                // changing the material asset that other figures share.
                var mats = r.sharedMaterials;
                for (int i = 0; i < mats.Length; i++)
                {
                    if (mats[i] == null) continue;
                    string name = mats[i].name;
                    Color? tint;
                    if (name.StartsWith("MI_Hair")) tint = HairColors[Mathf.Clamp(hairColorIndex, 0, HairColors.Length - 1)];
                    else if (name.Contains("Regular_") || name.Contains("Superhero_")) tint = skin;
                    else tint = null;
                    if (tint == null) continue;
                    // The existing block for this slot is read first, so values already set on it
                    // survive the new colour.
                    r.GetPropertyBlock(block, i);
                    block.SetColor(BaseColorId, tint.Value);
                    // Both _BaseColor and _Color are written, so shaders using either name pick up
                    // the tint.
                    block.SetColor(ColorId, tint.Value);
                    r.SetPropertyBlock(block, i);
                }
            }
            // The race scale multiplies the scale the model had before its first Apply. An elf on a
            // unit-scaled prefab ends at (0.9, 1.1, 0.9), however often its look is applied again.
            var own = OwnScales.GetValue(model, m => new StrongBox<Vector3>(m.transform.localScale)).Value;
            model.transform.localScale = Vector3.Scale(own, Build(race, gender));
        }

        /// <summary>Underwear shows when unarmoured; the ranger pieces, bar the hood, show when armoured.</summary>
        public static void Dress(GameObject model, bool armored)
        {
            // Without an Underwear child the figure is left untouched, and the ranger pieces are
            // not switched either.
            var linen = model.transform.Find(UnderwearPiece);
            if (linen == null) return;
            linen.gameObject.SetActive(!armored);
            foreach (var piece in model.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                if (piece.name.Contains("_Ranger_") && !piece.name.Contains("Head_Hood"))
                    piece.gameObject.SetActive(armored);
        }
        public const string UnderwearPiece = "Underwear";

        /// <summary>The scale a race and gender put on the figure.</summary>
        public static Vector3 Build(Race race, Gender gender) => race switch
        {
            Race.Elf => new Vector3(0.9f, 1.1f, 0.9f),
            Race.Demon => gender == Gender.Male ? new Vector3(1.1f, 1.05f, 1.1f) : Vector3.one,
            _ => Vector3.one,
        };

        public static Color SkinTone(Race race, int tone)
        {
            // The tone is clamped with the human table's length, and both tables hold five tones.
            int i = Mathf.Clamp(tone, 0, HumanSkin.Length - 1);
            Color c = race == Race.Demon ? DemonSkin[i] : HumanSkin[i];
            // An elf takes the human tone and brightens it. Tone 2 is white, so an elf gets (1.12,
            // 1.1, 1.08).
            if (race == Race.Elf) c *= ElfShift;
            // The alpha is forced to 1 whatever the tint tables hold.
            c.a = 1f;
            return c;
        }

        /// <summary>Each dressed figure's scale before its first Apply.</summary>
        static readonly ConditionalWeakTable<GameObject, StrongBox<Vector3>> OwnScales = new ConditionalWeakTable<GameObject, StrongBox<Vector3>>();
        static readonly int BaseColorId = Shader.PropertyToID("_BaseColor");
        static readonly int ColorId = Shader.PropertyToID("_Color");
    }
}
