/*
 * Data model for boosts, read from XML. Load deserializes the "Cards/boost_data" resource through
 * XmlHelper into a root holding an array of rarity roll ranges and an array of boost definitions.
 * Each field is read from the XML attribute of the same name.
 */
using System.Xml;
using System.Xml.Serialization;

#region xml class
[XmlRoot("database")]
public class BoostDataXml
{
    #region rarity info

    /// <summary>
    /// Maps a rarity element; minRoll and maxRoll bound the roll range given to the tier labelled
    /// by type.
    /// </summary>
    [XmlTypeAttribute(TypeName = "rarity")]
    public class RarityInfo
    {
        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public int minRoll;

        [XmlAttribute]
        public int maxRoll;
    }

    public RarityInfo[] rarityInfo;

    #endregion

    #region Boost

    /// <summary>
    /// Maps a boost element; rarity, currency and fmt stay raw strings, and the float fields are
    /// stored without any interpretation here.
    /// </summary>
    [XmlTypeAttribute(TypeName = "boost")]
    public class Boost
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string desc;

        [XmlAttribute]
        public int number;

        [XmlAttribute]
        public string currency;

        [XmlAttribute]
        public int buy1;

        [XmlAttribute]
        public int buy5;

        [XmlAttribute]
        public string rarity;

        [XmlAttribute]
        public string art;

        [XmlAttribute]
        public float power;

        [XmlAttribute]
        public float contact;

        [XmlAttribute]
        public float coins;

        [XmlAttribute]
        public float score;

        [XmlAttribute]
        public float scoreBall;

        [XmlAttribute]
        public float goldBall;

        [XmlAttribute]
        public string fmt;

    }

    public Boost[] boosts;

    #endregion

    /// <summary>
    /// Because of the as cast, this returns null when XmlHelper.Load yields anything that is not a
    /// BoostDataXml.
    /// </summary>
    public static BoostDataXml Load()
    {
        return XmlHelper.Load("Cards/boost_data", typeof(BoostDataXml)) as BoostDataXml;
    }
}
#endregion
