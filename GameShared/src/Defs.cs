/*
 * Records describe quest steps, the items a step needs, rewards and monster drops; optional
 * members take defaults.
 */
namespace Game.Shared;

/// <summary>
/// Array members default to null, not empty, so readers must check them before iterating.
/// </summary>
public record QuestStep(
    QuestStepType Type,
    string Text,
    string TargetId = "",
    int Count = 1,
    int MinLevel = 0,
    int MaxLevel = 0,
    string[] SupplyItemIds = null,
    bool PaidAtHandIn = true,
    QuestItemNeed[] Items = null
);

public record QuestItemNeed(string ItemId, int Count);

public record QuestReward(
    int Exp = 0,
    int SkillPoints = 0,
    string[] ItemIds = null,
    int Gold = 0,
    string[] RandomItemIds = null,
    string RandomLabel = null
);

public record QuestGather(
    string MobId,
    string ItemId,
    float DropChance = 1f,
    float RewardModifier = 0.25f
);
