using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Older loader: deserializes a TextAsset given by its full Resources path.
/// </summary>
public static class XmlManager
{
	public static object LoadInstanceAsXml(string p_strPath, Type p_type)
	{
		TextAsset asset = Resources.Load<TextAsset>(p_strPath);
		using (StringReader reader = new StringReader(asset.text))
		{
			return new XmlSerializer(p_type).Deserialize(reader);
		}
	}
}
