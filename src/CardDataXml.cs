/*
 * Describes the card database read from the Cards/card_data resource: rarity entries, boost
 * entries and cards, each card carrying its own booster list. The nested classes only hold data,
 * and serialization attributes decide which fields become XML attributes. Load returns the object
 * that XmlHelper deserializes, with no further checks.
 */
using System.Xml.Serialization;

[XmlRoot("database")]
public class CardDataXml
{
    [XmlType(TypeName = "rarity")]
    public class RarityInfo
    {
        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public int minRoll;

        [XmlAttribute]
        public int maxRoll;

        [XmlAttribute]
        public int coinValue;
	}

    [XmlType(TypeName = "boost")]
    public class BoostInfo
    {
        [XmlAttribute]
        public string type;
        //<boost type="power_extra_base"/>
	}

    [XmlType(TypeName = "booster")]
    public class Booster
    {
        [XmlAttribute]
        public string type;
        // swing_strength, swing_contact, running_speed, jump_height, votes, maxhits, catch_height, throw_power, throw_accuracy, threatrange

        [XmlAttribute]
        public int level;

        [XmlAttribute]
        public float value;

        [XmlAttribute]
        public string testing;
        // For ad-hoc comments
    }

    [XmlType(TypeName = "card")]
    public class CardInfo
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string desc;

        [XmlAttribute]
        public int number;
        // Card index (series/pos)

        [XmlAttribute]
        public string rarity;

        [XmlAttribute]
        public string art;

        [XmlAttribute]
        public string fmt;

        /// <summary>
        /// This field has no XmlAttribute, so under XmlSerializer rules it becomes a child element
        /// holding one booster element per entry.
        /// </summary>
        public Booster[] boosts;
	}

    public RarityInfo[] rarityInfo;
    public BoostInfo[] boostInfo;
    public CardInfo[] cardInfo;

	/// <summary>
	/// XmlSerializer needs this empty public constructor, because it creates the instance before
	/// filling its fields.
	/// </summary>
	public CardDataXml()
	{
	}

	public static CardDataXml Load()
	{
        CardDataXml instance = (CardDataXml)XmlHelper.Load("Cards/card_data", typeof(CardDataXml));
		return instance;
	}
}
