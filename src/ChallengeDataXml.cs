/*
 * Holds level challenges read from Challenges/challenge_data, each with an id, a name, a
 * description, and arrays of rewards and targets. Load returns whatever XmlHelper deserializes,
 * with no further checks.
 */
using System.Xml.Serialization;

[XmlRoot("database")]
public class ChallengeDataXml
{
	[XmlType(TypeName = "reward")]
    public class Reward
    {
        [XmlAttribute]
        public float weight;

        [XmlAttribute]
        public int value;

        [XmlAttribute]
        public string type;
	};

    [XmlType(TypeName = "target")]
    public class Target
    {
        [XmlAttribute]
        public int id;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public int value;

        [XmlAttribute]
        public string mode;		
    }

    [XmlType(TypeName = "levelChallenge")]
	public class LevelChallenge
	{
		[XmlAttribute]
		public int id;

		[XmlAttribute]
		public string name;

        [XmlAttribute]
        public string desc;

		/// <summary>
		/// Neither array has an attribute, so each is serialized as a child element that wraps the
		/// reward or target entries.
		/// </summary>
		public Reward[] rewards;
		public Target[] targets;
 	}

	public LevelChallenge[] challenges;
	
	public ChallengeDataXml()
	{
	}
	
	public static ChallengeDataXml Load()
	{
		ChallengeDataXml instance = (ChallengeDataXml)XmlHelper.Load("Challenges/challenge_data", typeof(ChallengeDataXml));
		return instance;
	}
}
