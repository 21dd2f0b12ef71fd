/*
 * Debug panel that counts how often each Flurry trigger label fires and stores the counts as JSON
 * in the persistent data folder. Awake fixes the save path and loads the file into the dictionary.
 * UpdateTriggerCount bumps a label and rewrites the whole file each time. Open renders the labels
 * and counts as two text columns whose lines pair up by position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using LitJson;

public class DebugFlurryOverlay : BaseOverlay<DebugFlurryOverlay>
{
	private const string FILE_PATH    = "/SaveDataFlurryTriggerLogs.bin";
	private const string ROOT_JSON	  = "FlurryTriggers";
	private const string TRIGGER_KEY  = "TriggerKey";
	private const string TRIGGER_VALUE= "TriggerValue";

	[SerializeField]
	private Text m_textTriggerLabel		= null;

	[SerializeField]
	private Text m_textTriggerCount		= null;

	#region INSTANCE FUNCTIONS
	private static string SAVE_PATH = null;

	#endregion INSTANCE FUNCTIONS


	private Dictionary<string, int> m_dictFlurryTriggers = new Dictionary<string, int>();

	#region BaseOverlay
	protected override void Awake()
	{
		// The static path is set only once, and it must be ready before LoadFromJson builds the
		// file path from it.
		if (SAVE_PATH == null)
		{
			SAVE_PATH = Application.persistentDataPath;
		}

		LoadFromJson();
		
		base.Awake();
	}
	#endregion BaseOverlay


	#region FUNCTIONS

	private void  LoadFromJson()
	{
		// The dictionary is cleared first so a reload replaces the counts rather than merging
		// them. With no file, it stays empty.
		m_dictFlurryTriggers.Clear();

		if (!File.Exists(SAVE_PATH + FILE_PATH))
		{
			return;
		}

		string strMessage = File.ReadAllText(SAVE_PATH + FILE_PATH);
		JsonData jsonObject = JsonMapper.ToObject(strMessage);
		JsonData jsonArray = jsonObject[ROOT_JSON];
		for (int index = 0; index < jsonArray.Count; ++index)
		{
			JsonData jsonDataTriggerValue = jsonArray[index];
			int iTriggerValue = 0;
			// Values are written as quoted strings, so they are read back through ToString and
			// parsed, and entries that fail to parse are skipped. Dictionary.Add throws if the
			// file holds the same key twice.
			if (int.TryParse(jsonDataTriggerValue[TRIGGER_VALUE].ToString(), out iTriggerValue))
			{
				m_dictFlurryTriggers.Add(jsonDataTriggerValue[TRIGGER_KEY].ToString(), iTriggerValue);
			}
		}
	}

	private void SaveToJson()
	{
		string strJson = string.Empty;
		foreach (KeyValuePair<string, int> kvPair in m_dictFlurryTriggers)
		{
			if (string.IsNullOrEmpty(strJson))
			{
				strJson = "{\"" + ROOT_JSON + "\":[";
			}
			else
			{
				strJson += ",";
			}

			strJson += "{\"" + TRIGGER_KEY + "\":\""+ kvPair.Key + "\", \"" + TRIGGER_VALUE + "\":\"" + kvPair.Value + "\"}";
		}

		strJson += "]}";

		File.WriteAllText(SAVE_PATH + FILE_PATH, strJson);
	}

	private void ResetSortingOrder()
	{
		SetSortingOrder(1000);
	}
	#endregion FUNCTIONS


	#region METHODS
	public override void Open()
	{
		base.Open();

		string strTriggerLabels = string.Empty;
		string strTriggerValues = string.Empty;
		foreach (KeyValuePair<string, int> kvPair in m_dictFlurryTriggers)
		{
			strTriggerLabels += kvPair.Key + " :\n";
			strTriggerValues += kvPair.Value + "\n";
		}

		m_textTriggerLabel.text		= strTriggerLabels;
		m_textTriggerCount.text		= strTriggerValues;

		Invoke("ResetSortingOrder", 0.3f);
	}

	public void UpdateTriggerCount(string p_strTriggerLabel)
	{
		// Newlines are replaced so each label takes one line and stays aligned with its count in
		// the other column.
		p_strTriggerLabel = p_strTriggerLabel.Replace("\n", " :: ");
		if (m_dictFlurryTriggers.ContainsKey(p_strTriggerLabel))
		{
			m_dictFlurryTriggers[p_strTriggerLabel]++;
		}
		else
		{
			m_dictFlurryTriggers.Add(p_strTriggerLabel, 1);
		}
		SaveToJson();
	}
	#endregion METHODS
}
