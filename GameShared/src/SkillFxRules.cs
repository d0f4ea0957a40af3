/*
 * How a skill shows on screen: its delivery (flight, beam, slash, or at the target at once) and
 * whether its applied effect counts as hostile.
 */
namespace Game.Shared;

public static class SkillFxRules
{
    /// <summary>
    /// The skill's own Fx when authored; otherwise a bow skill flies as an arrow, a weapon attack
    /// slashes, magic flies as a projectile and everything else lands on the target at once.
    /// </summary>
    public static SkillFx Delivery(SkillDef def)
    {
        if (def.Fx != SkillFx.Auto) return def.Fx;
        if (def.RequiredWeapon == WeaponType.Bow) return SkillFx.Arrow;
        return def.Category switch
        {
            SkillCategory.WeaponAttack => SkillFx.Slash,
            SkillCategory.Magic => SkillFx.Projectile,
            _ => SkillFx.Immediate,
        };
    }

    /// <summary>Whether what the skill applies harms its target (a debuff rather than a buff).</summary>
    public static bool IsHostile(SkillDef def) => SkillMath.IsHostile(def);
}
