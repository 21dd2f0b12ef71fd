/*
 * Keeps the score for one hit and the running total across innings. UpdateScore turns each
 * reported hit distance into the base and adds one-time home run and distance benchmark bonuses to
 * a list of additions. TotalScorePerInning then computes (base × scale + additions) × multipliers,
 * truncated to integers along the way. NewHit stores the best per-hit score, resets per-hit state
 * and picks the scale. RecoredScorePerInning appends the current total to a list that TotalScore
 * sums, and per-hit flags keep each bonus to one award until ResetForHit clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreMngr : NonMonoManager<ScoreMngr>
{
    public static int S_NUM_BENCHMARKS		= 4;
    public static int S_HOMERUN_BONUS		= 50;
    public static float S_BASE_MULTIPLIER	= 0.4f;
    public static float S_SWEET_SPOT_MULTIPLIER	= 0.5f;
	/// <summary>
	/// Parallel to the bonus array below: passing the distance at index i adds the bonus at the
	/// same index, once per hit.
	/// </summary>
	private static int[] S_LIST_BENCHMARK 			= { 600, 1500, 2500, 4000 };
	private static int[] S_LIST_BENCMARK_BONUS 		= { 100, 150, 200, 500 };
    /// <summary>
    /// NewHit adds the streak multiplier only when the count of consecutive home runs exceeds this,
    /// so the hit after the sixth home run in a row is the first to get it.
    /// </summary>
    private static int S_HR_STREAK = 5;
    private static int S_HR_STREAK_MULTIPLIER = 2;

    

    private float m_fBaseScale;

    private float m_fBase;
    private int m_iTargetScore;
    private int m_iLastPitchHit;
    private int m_iBestScore;
    private bool m_bIsBallHasHitGround;
    private bool m_bIsBallHasHitHomeRun;
    private HitData m_HitDataWhenBallHitGround;
    private int m_iConsecutiveHomeruns;
    private bool[] m_listPassedBenchmarks = new bool[S_NUM_BENCHMARKS];
    private List<float> m_listMultiplier = new List<float>();
    private List<float> m_listAdditions = new List<float>();
    private List<int> m_listScorePerInning = new List<int>();
	public bool IsHomeRun { get { return m_bIsBallHasHitHomeRun; } }

	public ScoreMngr()
	{
		m_iBestScore = 0;
		ResetForHit();
	}

	public void SetBaseScale(float p_fScale)
	{
		m_fBaseScale = p_fScale;
	}

    public void SetBase(float p_fBase)
    {
        m_fBase = p_fBase;
    }

    public void AddToBase(float p_fAddition)
    {
        m_fBase += p_fAddition;
    }

    public void SetTargetScore(int p_iTargetScore)
    {
        m_iTargetScore = p_iTargetScore;
    }

    // FINAL FORMULA

    // (BASE + ADDITIONS) * MULTIPLIERS = INNING TOTAL

    // FEET + INCHES / 12 * (base multiplier) = BASE 


    public void AddToScore(float p_fAddition)
    {
        m_listAdditions.Add(p_fAddition);
    }

    public void ClearAdditions()
    {
        m_listAdditions.Clear();
    }

    public void AddScoreMultiplier(float p_fMultiplier)
    {
        m_listMultiplier.Add(p_fMultiplier);
    }

    public void ClearMultipliers()
    {
        m_listMultiplier.Clear();
    }

    public int TotalScorePerInning()
    {
        return (((BaseScore() + TotalAdditions()) * TotalMultipliers()));
    }

    public int BaseScore() {
        // Scale is 0.4 or 0.5 as chosen by NewHit; a base of 480 gives 192 at 0.4 and 240 at 0.5,
        // with any fraction truncated.
        return (int) (m_fBase * m_fBaseScale);
    }

    public int TotalAdditions()
    {
        int iTotal = 0;
        for (int i = 0; i < m_listAdditions.Count; ++i)
        {
            // Truncates after every step, so additions of 2.7 and 2.7 give 2, then 4.
            iTotal = (int) (iTotal + m_listAdditions[i]);
        }
        return iTotal;
    }

    public int TotalMultipliers() {
        float total = 1.0f;
        for (int i = 0; i < m_listMultiplier.Count; ++i) {
            total *= m_listMultiplier[i];
        }
        // The product is truncated, so a product of 1.5 counts as 1, and an empty list gives 1.
        return (int) total;
    }

    public void UpdateScore(HitData p_hitData, PitchedBallType p_pitchBallType, bool p_bDidBallHitTheGround)
    {
        // Whole feet: 300 ft 6 in gives 300.5, truncated to 300.
        int finalDistance = (int) (p_hitData.m_iFeet + p_hitData.m_iInches / 12.0f);

        // Add bonus
        if (NonMonoManager<BonusManager>.Instance != null) 
        {
            var hitScore = finalDistance;
            var bonusScore = (int) NonMonoManager<BonusManager>.Instance.GetBonusScore(finalDistance);
            var pitchedBallBonus = 0;

            if (p_pitchBallType == PitchedBallType.PBT_SCORE)
            {
                // Half of distance plus bonus: distance 300 and bonus 20 give 160, so 180 is added
                // and the base becomes 480.
                pitchedBallBonus = (int) (0.5f * (hitScore + bonusScore));
                if(pitchedBallBonus < 0)
                {
                    pitchedBallBonus = 0;
                }
            }

            
            // A negative combined bonus adds nothing rather than lowering the distance.
            if (bonusScore + pitchedBallBonus < 0)
            {
                hitScore = 0;
            }
            else
            {
                hitScore = bonusScore + pitchedBallBonus;
            }

            finalDistance += hitScore;
        }

        // Overwrites rather than accumulates, so repeated calls during one hit leave the base at
        // the latest distance, while the additions below are guarded by flags.
        SetBase(finalDistance);

        if (p_bDidBallHitTheGround && !m_bIsBallHasHitGround)
        {
            m_bIsBallHasHitGround = true;
            m_HitDataWhenBallHitGround = p_hitData;
        }

        // Once the ball has landed, the home run check uses the landing report, so later reports
        // cannot change its outcome.
        var hitDataInUse = (m_bIsBallHasHitGround) ? m_HitDataWhenBallHitGround : p_hitData;

        // Check for home run.
        if (NonMonoManager<GameMngr>.Instance != null && hitDataInUse.m_iFeet > NonMonoManager<GameMngr>.Instance.HomeRunDistance && !m_bIsBallHasHitHomeRun)
        {
            m_bIsBallHasHitHomeRun = true;
            AddToScore(S_HOMERUN_BONUS);

            // Cleared in NewHit when the finished hit was not a home run.
            m_iConsecutiveHomeruns++;

            // Add home run bonus.
            if (NonMonoManager<BonusManager>.Instance != null)
            {
                var hitScore = S_HOMERUN_BONUS;
                // The bonus is computed on the 50-point home run bonus itself, with the same
                // pitched-ball rule as the distance bonus.
                var bonusScore = (int)NonMonoManager<BonusManager>.Instance.GetBonusScore(hitScore);
                var pitchedBallBonus = 0;

                if (p_pitchBallType == PitchedBallType.PBT_SCORE)
                {
                    pitchedBallBonus = (int)(0.5f * (hitScore + bonusScore));
                    if (pitchedBallBonus < 0)
                    {
                        pitchedBallBonus = 0;
                    }

                }
                AddToScore(bonusScore + pitchedBallBonus);
            }
        }

        // Check for benchmark.
        for (int i = 0; i < S_NUM_BENCHMARKS; ++i)
        {
            // Uses the current report, not the latched landing data; each benchmark pays once per
            // hit.
            if ((p_hitData.m_iFeet > S_LIST_BENCHMARK[i]) && (!m_listPassedBenchmarks[i]))
            {
                m_listPassedBenchmarks[i] = true;
                AddToScore(S_LIST_BENCMARK_BONUS[i]);
            }
        }
    }

    public void NewHit(bool p_bIsInSweetSpot)
    {
        // The home run flag must be read here, before ResetForHit clears it.
        if (!m_bIsBallHasHitHomeRun)
        {
            m_iConsecutiveHomeruns = 0;
        }

        // Taken from the finished hit's total before the reset below zeroes it.
        m_iBestScore = (TotalScorePerInning() >= m_iBestScore) ? TotalScorePerInning() : m_iBestScore;

        ResetForHit();

        var fNewScale = p_bIsInSweetSpot ? S_SWEET_SPOT_MULTIPLIER : S_BASE_MULTIPLIER;
        SetBaseScale(fNewScale);

        if (m_iConsecutiveHomeruns > S_HR_STREAK)
        {
            // Added after ResetForHit, which clears multipliers, so it applies to the new hit.
            AddScoreMultiplier(S_HR_STREAK_MULTIPLIER);
        }
    }


    public void RecoredScorePerInning()
    {
        // Call before NewHit resets the per-hit totals, or zero is recorded.
        m_listScorePerInning.Add(TotalScorePerInning());
    }

    public int TotalScore()
    {
        int iTotal = 0;
        for (int i = 0; i < m_listScorePerInning.Count; ++i)
        {
            iTotal += m_listScorePerInning[i];
        }
        return iTotal;
    }

    public void ClearScore()
    {
        SetBase(0.0f);
        ClearAdditions();
        ClearMultipliers();
        m_bIsBallHasHitHomeRun = false;
    }

    public void ResetForHit()
    {
        SetBaseScale(S_BASE_MULTIPLIER);
        ClearScore();
        m_bIsBallHasHitHomeRun = false;
        m_bIsBallHasHitGround = false;

        for (int i = 0; i < S_NUM_BENCHMARKS; ++i)
        {
            m_listPassedBenchmarks[i] = false;
        }
    }

    public void ResetTotalScore()
    {
        m_listScorePerInning.Clear();
    }

	public void AddToCoinsCollected(int p_iCoins)
	{
		// Adds the coins to the player's data, then passes the coin currency to
		// SaveMngr.AddCurrency.
		NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(p_iCoins, false);
		SaveMngr.Instance.AddCurrency(Currency.eCOINS);
	}
}
