/// <summary>
/// Ad reward the reward dialog grants.
/// </summary>
public enum RewardType
{
    VISITOR,
    ROULETTE,
}
