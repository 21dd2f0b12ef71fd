using System.Collections.Generic;

/// <summary>
/// Total = (base * baseScale + sum of additions) * product of multipliers.
/// </summary>
public class ScoreSystem
{
	#region Private Fields

	/// <summary>
	/// Defaults to 0, so every score is 0 until a scale is set.
	/// </summary>
	private float m_fBaseScale;
	private float m_fBase;
	private List<float> m_listMultiplier;
	private List<float> m_listAdditions;

	#endregion Private Fields

	// Constructor
	public ScoreSystem()
	{
		m_listMultiplier = new List<float>();
		m_listAdditions = new List<float>();
	}
	
	/// <summary>
	/// Sets the base scale.
	/// </summary>
	/// <param name="p_fScale">An exponential value.</param>
	public void SetBaseScale(float p_fScale)
	{
		m_fBaseScale = p_fScale;
	}

	/// <summary>
	/// Gets the base scale.
	/// </summary>
	/// <returns>The base scale.</returns>
	public float GetBaseScale()
	{
		return m_fBaseScale;
	}

	/// <summary>
	/// Sets the base score.
	/// </summary>
	/// <param name="p_fBase">The base score.</param>
	public void SetBase(float p_fBase)
	{
		m_fBase = p_fBase;
	}

	/// <summary>
	/// Adds value to base score.
	/// </summary>
	/// <param name="p_fAddition">The base addition.</param>
	public void AddToBase(float p_fAddition)
	{
		m_fBase += p_fAddition;
	}

	/// <summary>
	/// Adds value to the total score.
	/// </summary>
	/// <param name="p_fAddition">The extra value to be added.</param>
	public void AddToScore(float p_fAddition)
	{
		m_listAdditions.Add(p_fAddition);
	}

	/// <summary>
	/// Clears the score's additions.
	/// </summary>
	public void ClearAdditions()
	{
		m_listAdditions.Clear();
	}

	/// <summary>
	/// Sets the score's muliplier.
	/// </summary>
	/// <param name="p_fMultiplier">The multiplier for the score.</param>
	public void AddScoreMultiplier(float p_fMultiplier)
	{
		m_listMultiplier.Add(p_fMultiplier);
	}
	
	/// <summary>
	/// Clears the score's multipliers.
	/// </summary>
	public void ClearMultipliers()
	{
		m_listMultiplier.Clear();
	}

	/// <summary>
	/// Retrieves the total score.
	/// </summary>
	/// <returns>The score.</returns>
	public float TotalScore()
	{
		// Example: base 10, scale 2, additions 3 and 2, multipliers 2 and 1.5 give (20 + 5) * 3 =
		// 75.
		return (BaseScore() + TotalAdditions()) * TotalMultipliers();
	}

	/// <summary>
	/// Gets the scaled base score.
	/// </summary>
	/// <returns>The base score.</returns>
	public float BaseScore()
	{
		return m_fBase * m_fBaseScale;
	}

	/// <summary>
	/// Gets the total additions.
	/// </summary>
	/// <returns>The additions.</returns>
	public float TotalAdditions()
	{
		float fTotalAdditions = 0;

		for (int i = 0; i < m_listAdditions.Count; ++i)
		{
			fTotalAdditions += m_listAdditions[i];
		}
		return fTotalAdditions;
	}

	/// <summary>
	/// Gets the total multipliers.
	/// </summary>
	/// <returns>The multipliers.</returns>
	public float TotalMultipliers()
	{
		// Starts at 1 so that an empty list leaves the score unchanged; a single 0 multiplier
		// zeroes it.
		float fTotalMultipliers = 1f;

		for (int i = 0; i < m_listMultiplier.Count; ++i)
		{
			fTotalMultipliers *= m_listMultiplier[i];
		}
		return fTotalMultipliers;
	}

	/// <summary>
	/// Clears the all values in the score system.
	/// </summary>
	public void ClearScore()
	{
		// The base scale is kept, so it survives a reset.
		SetBase(0);
		ClearAdditions();
		ClearMultipliers();
	}
}
