/// <summary>
/// Persisted as an int in PlayerPrefs "GameMode"; an unsaved 0 reads as Standby.
/// </summary>
public enum GameMode
{
    Standby = 0,
    SinglePlayer,
    MPChallenger,
    MPFriends,
    MPRandom,
}
