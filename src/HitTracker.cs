/// <summary>
/// Tracks the batted ball's furthest distance: NewHit clears it, UpdateHit keeps the further of
/// the tracked and the given distance, and CurrentHit returns it.
/// </summary>
public class HitTracker
{
    private HitData m_currentHit;

    public void NewHit()
    {
        m_currentHit = HitData.CreateHitData(0, 0);
    }

    public void UpdateHit(HitData p_hitData)
    {
        if (p_hitData.m_iFeet * 12 + p_hitData.m_iInches > m_currentHit.m_iFeet * 12 + m_currentHit.m_iInches)
        {
            m_currentHit = p_hitData;
        }
    }

    public HitData CurrentHit()
    {
        return m_currentHit;
    }
}
