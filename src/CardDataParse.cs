/*
 * Deserializes the card database XML, whose root is a database element, into a shared static
 * instance on the first Load call, and later calls reuse it. Nested classes map card, rarity roll
 * range and boost elements by their child element names.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot( "database" )]
[System.Serializable]
public class CardDataParse
{
  public static CardDataParse current;
  public static RarityInfo[] rarityInfo;
  public static BoostInfo[] boostInfo;

  
  public static void Load()
  {
    if( current == null )
    {
      current = (CardDataParse)XmlManager.LoadInstanceAsXml( "Xml/Card Data",typeof( CardDataParse ) );
    }
  }

  public class CardInfo
  {
    [XmlElement("name")]
    public string Name { get; set; }            // Name...

    /// <summary>
    /// Holds a numeric id, not the description text itself.
    /// </summary>
    [XmlElement("desc")]
    public int Description { get; set; }        // Description ID...

    [XmlElement("number")]
    public int Number { get; set; }             // A number...
  }


  public class RarityInfo
  {
    [XmlElement("type")]
    public string Type { get; set; }

    [XmlElement("minRoll")]
    public int MinRoll { get; set; }

    [XmlElement("maxRoll")]
    public int MaxRoll { get; set; }
  }

  public class BoostInfo
  {
    [XmlElement("type")]
    public string Type { get; set; }
  }


}
