using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using LitJson;

// Imported by CYVERAServer; the tools themselves are global.
namespace QuickMethod
{
}

/// <summary>
/// String, hash, JSON and XML helpers for the server replies and the saved data files.
/// </summary>
public static class QuickTool
{
	/// <summary>
	/// Lower-case hex SHA-256 of the UTF-8 bytes.
	/// </summary>
	public static string Sha256(string p_str)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(p_str));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	// Hidden resource names are never decoded in this project.
	public static string Base64Decode(string p_str)
	{
		throw new NotSupportedException("Base64Decode is not available.");
	}

	private static JsonData GetValue(string p_strJson, string p_strKey)
	{
		JsonData data = JsonMapper.ToObject(p_strJson);
		if (!data.Keys.Contains(p_strKey))
		{
			return null;
		}
		return data[p_strKey];
	}

	/// <summary>
	/// The value of p_strKey as JSON text, for objects and arrays to be read again; a string value
	/// comes back without quotes and a missing key or null value as "".
	/// </summary>
	public static string GetJson(string p_strJson, string p_strKey)
	{
		JsonData value = GetValue(p_strJson, p_strKey);
		if (value == null)
		{
			return string.Empty;
		}
		return value.IsString ? (string)value : value.ToJson();
	}

	/// <summary>
	/// The plain value of p_strKey as a string; "" when the key is missing or null.
	/// </summary>
	public static string GetItem(string p_strJson, string p_strKey)
	{
		JsonData value = GetValue(p_strJson, p_strKey);
		if (value == null)
		{
			return string.Empty;
		}
		return value.ToString();
	}

	/// <summary>
	/// Parses a comma-separated list such as "120,0,350".
	/// </summary>
	public static List<int> ConvertToIntList(string p_str)
	{
		List<int> list = new List<int>();
		foreach (string item in p_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			list.Add(int.Parse(item));
		}
		return list;
	}

	public static string ReplaceString(string p_str, string p_strOld, string p_strNew)
	{
		return p_str.Replace(p_strOld, p_strNew);
	}

	public static string GetDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// The text of the first element below p_node with the local name p_strName, in any namespace;
	/// "" when there is none.
	/// </summary>
	public static void XMLFindElement(XmlNode p_node, string p_strName, out string p_strValue)
	{
		XmlNode found = p_node.SelectSingleNode(".//*[local-name()='" + p_strName + "']");
		p_strValue = found != null ? found.InnerText : string.Empty;
	}
}
