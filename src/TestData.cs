/*
 * Loads the test XML once into a shared static instance. It maps explosion name and path elements,
 * and sprite entries whose name, id and visibility come from XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class TestData
{
  public static TestData current;
  public Explosion[] explosions;
  public Sprite[] sprites;

  public static void Load()
  {
    if( current == null )
      current = (TestData)XmlManager.LoadInstanceAsXml( "Xml/Test Data",typeof( TestData ) );
  }

  public class Explosion
  {
    [XmlElement( "name" )]
    public string Name { get; set; }

    [XmlElement( "path" )]
    public string Path { get; set; }
  }

  public class Sprite
  {
    [XmlAttribute( "Name" )]
    public string Name { get; set; }

    [XmlAttribute( "Id" )]
    public int Id { get; set; }

    [XmlAttribute( "Visible" )]
    public bool Visible { get; set; }
  }
}
