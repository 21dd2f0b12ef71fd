/*
 * Maps the stadium objects of a level to and from XML. Load and Save pass the caller's file name
 * straight to XmlHelper, without adding a folder.
 */
using System.Xml.Serialization;

[XmlRoot("levelData")]
public class LevelDataXml
{
	[XmlType(TypeName = "obj")]
	public class StadiumObjectData
	{
        [XmlAttribute]
		public int id;
		/// <summary>
		/// Unlike id, these fields have no XmlAttribute, so each is written as a child element of
		/// obj.
		/// </summary>
		public string name;
        public UnityEngine.Vector2 pos;
		public float rot;
		public UnityEngine.Vector2 scale;
		public int speedToTrigger;
		public int speedToDestroy;
		public bool hasBounce;
		public int bouncePower;
		public int bounceAngle;
		public int coinsReward;
		public int pointsReward;
		public bool collisionWillStay;
	}

	public StadiumObjectData[] stadiumObjects;

    public LevelDataXml()
    { 
    }
	

    public static LevelDataXml Load(string p_filename)
    {
		return (LevelDataXml)XmlHelper.Load(p_filename, typeof(LevelDataXml));
    }

    public static void Save(string p_filename, LevelDataXml p_instance)
    {
		XmlHelper.Save(p_filename, typeof(LevelDataXml), p_instance);
    }
}
