/*
 * Stores one set of pitch chances as five PitchChance entries. Each PitchChance keeps a chance,
 * its pitch type, and two bounds that are left out of XML.
 */
using System.Xml.Serialization;

public struct PitchFrequency
{
	[XmlArray("PitchChances")]
	[XmlArrayItem("PitchChance")]
	public PitchChance[] PitchChancePerGame;

	public PitchFrequency(int p_iChanceSoftball,
		                  int p_iChanceHighball,
		                  int p_iChanceFastball,
		                  int p_iChanceCurveball,
		                  int p_iChanceChangeup)
	{
		// The order is fixed as softball, highball, fastball, curveball, changeup, and softball
		// maps to PitchType.Easy.
		PitchChancePerGame = new PitchChance[]
		{
			new PitchChance(p_iChanceSoftball, PitchType.Easy),
			new PitchChance(p_iChanceHighball, PitchType.Highball),
			new PitchChance(p_iChanceFastball, PitchType.Fastball),
			new PitchChance(p_iChanceCurveball, PitchType.Curveball),
			new PitchChance(p_iChanceChangeup, PitchType.Changeup)
		};
	}
}

public struct PitchChance
{
	public PitchType Pitch;
	public int iChance;
	[XmlIgnore]
	public int iLowerBound;
	[XmlIgnore]
	public int iUpperBound;

	public PitchChance(int p_iChance, PitchType p_ePitchType)
	{
		iChance = p_iChance;
		Pitch = p_ePitchType;
		// The bounds are zeroed here, and PitchProgression.Load fills them in after reading.
		iLowerBound = 0;
		iUpperBound = 0;
	}
}
