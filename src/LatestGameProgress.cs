/// <summary>
/// The furthest stadium (1-based) and its latest game reached.
/// </summary>
public class LatestGameProgress
{
    public int iStadium;
    public int iGame;
}
