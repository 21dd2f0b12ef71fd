/*
 * Loads pitch frequencies from the PitchProgressions folder and turns the chances in each set into
 * running ranges.
 */
using System.Xml.Serialization;

[XmlRoot("pitchProgression")]
public class PitchProgression
{	
	[XmlArray("PitchFrequencies")]
	[XmlArrayItem("PitchFrequency")]
	public PitchFrequency[] pitchFrequencies;
	
	public PitchProgression()
	{
	}

    public static PitchProgression Load(string p_filename)
    {
		PitchProgression instance = (PitchProgression)XmlHelper.Load("PitchProgressions/" + p_filename, typeof(PitchProgression));
		
		int iProgressionsCount = instance.pitchFrequencies.Length;
		for (int i = 0; i < iProgressionsCount; ++i)
		{
			// PitchChance is a struct, but indexing the array writes straight into its elements,
			// so the bounds stay in the loaded instance.
			PitchChance[] pitchProgression = instance.pitchFrequencies[i].PitchChancePerGame;
			int iFrequencyCount = pitchProgression.Length;
			
			pitchProgression[0].iLowerBound = 0;
			pitchProgression[0].iUpperBound = pitchProgression[0].iChance;
			
			// Each range starts where the previous one ended: chances 50, 20 and 30 give bounds 0
			// to 50, 50 to 70 and 70 to 100. Each set needs at least one entry, or index 0 throws.
			for (int j = 1; j < iFrequencyCount; ++j)
			{
				pitchProgression[j].iLowerBound = pitchProgression[j-1].iUpperBound;
				pitchProgression[j].iUpperBound = pitchProgression[j-1].iUpperBound + pitchProgression[j].iChance;
			}
		}
		
        return instance;
    }

    public static void Save(string p_filename, PitchProgression p_instance)
    {
		XmlHelper.Save("PitchProgressions/" + p_filename, typeof(PitchProgression), p_instance);
    }
}
