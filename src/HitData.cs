/// <summary>
/// One measured hit distance in feet and inches.
/// </summary>
public struct HitData
{
    public int m_iFeet;
    public int m_iInches;

    public static HitData CreateHitData(int p_iFeet, int p_iInches)
    {
        HitData hitData;
        hitData.m_iFeet = p_iFeet;
        hitData.m_iInches = p_iInches;
        return hitData;
    }
}
