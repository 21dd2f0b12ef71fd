/// <summary>
/// A pair of challenge ids that count as the same challenge and are never active together.
/// </summary>
public struct SameChallengeData
{
    public int id1;
    public int id2;
}
