/*
 * Describes purchasable card packs read from Cards/cardpacks_data. Each pack has price and
 * currency details, guarantee entries that give a count per type and rarity, and content entries
 * that pair a roll range with card and boost counts. The types only carry data, and Load returns
 * the deserialized object unchanged.
 */
using System.Xml.Serialization;

[XmlRoot("database")]
public class PackDataXml
{
    [XmlType(TypeName = "guarantee")]
    public class GuaranteeInfo
    {
        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public int num;

        [XmlAttribute]
        public string rarity;
    };

    [XmlType(TypeName = "content")]
    public class PackContentInfo
    {
        [XmlAttribute]
        public int minRoll;

        [XmlAttribute]
        public int maxRoll;

        [XmlAttribute]
        public int cards;

        [XmlAttribute]
        public int boosts;
    };

    [XmlType(TypeName = "pack")]
    public class PackInfo
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public int id;

        [XmlAttribute]
        public int price;

        [XmlAttribute]
        public int item_id;

        [XmlAttribute]
        public string currency_name;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public string description;

        /// <summary>
        /// Both arrays lack XmlAttribute, so they appear as child elements wrapping guarantee and
        /// content items.
        /// </summary>
        public GuaranteeInfo[] guaranteeInfo;

        public PackContentInfo[] contentInfo;
    };

    public PackInfo[] packInfo;

    public PackDataXml()
    {
    }

    public static PackDataXml Load()
    {
        return (PackDataXml)XmlHelper.Load("Cards/cardpacks_data", typeof(PackDataXml));
    }
}
