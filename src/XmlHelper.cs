using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Reads the game's XmlSerializer data from Resources/Xml/&lt;path&gt; and writes edited copies to
/// the data folder.
/// </summary>
public static class XmlHelper
{
	private const string XML_FOLDER = "Xml/";

	/// <summary>
	/// Returns null when there is no such asset.
	/// </summary>
	public static object Load(string p_strPath, Type p_type)
	{
		TextAsset asset = Resources.Load<TextAsset>(XML_FOLDER + p_strPath);
		if (asset == null)
		{
			return null;
		}

		using (StringReader reader = new StringReader(asset.text))
		{
			return new XmlSerializer(p_type).Deserialize(reader);
		}
	}

	/// <summary>
	/// Resources cannot be written at run time, so the file goes to
	/// persistentDataPath/Xml/&lt;path&gt;.xml.
	/// </summary>
	public static void Save(string p_strPath, Type p_type, object p_instance)
	{
		string strFile = Application.persistentDataPath + "/" + XML_FOLDER + p_strPath + ".xml";
		Directory.CreateDirectory(Path.GetDirectoryName(strFile));

		using (StreamWriter writer = new StreamWriter(strFile))
		{
			new XmlSerializer(p_type).Serialize(writer, p_instance);
		}
	}
}
