/// <summary>
/// Three values: Scenery at 0, Ground at 1, and Wall at 2.
/// </summary>
public enum StadiumObjType
{
    Scenery = 0,
    Ground,
    Wall,
}
