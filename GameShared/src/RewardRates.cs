/*
 * Reward rate changes; neutral only when all four rates are zero and neither stop flag is set.
 */
namespace Game.Shared;

public readonly record struct RewardRates(
    float Exp = 0, float Sp = 0, float Gold = 0, float Drop = 0,
    bool StopsExpSp = false, bool StopsGoldDrop = false) {

    public bool IsNeutral => Exp == 0 && Sp == 0 && Gold == 0 && Drop == 0 && !StopsExpSp && !StopsGoldDrop;
}
