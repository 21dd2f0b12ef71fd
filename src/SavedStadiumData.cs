/// <summary>
/// The saved record of one game of a stadium.
/// </summary>
public class SavedStadiumData
{
    public int iScore;
    public int iDistance;
    public int iStars;
}
