/// <summary>
/// Seven keys numbered 0 to 6 in order, from LEVEL_REWARDS to SWIPE_SETTINGS.
/// </summary>
public enum DataVersionKey
{
    LEVEL_REWARDS = 0,
    STAR_RATINGS,
    PACKS,
    BOOSTS,
    LOCAL_CHALLENGES,
    STADIUMS,
    SWIPE_SETTINGS,
}
