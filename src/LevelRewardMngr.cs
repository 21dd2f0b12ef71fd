using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the reward for reaching each star of each game. Data schema (arrays indexed star 1..3):
/// {"level_rewards":[{"stadium":1,"game":1,"coins":[..3],"bucks":[..3],"cards":[..3],"boosts":[..3],"packs":[..3]}, ...]}
/// </summary>
public class LevelRewardMngr
{
	private static LevelRewardMngr s_instance = null;

	// Key: (stadium * 100 + game) * 10 + star.
	private Dictionary<int, LevelRewardDataPerStadium> m_mapRewards = new Dictionary<int, LevelRewardDataPerStadium>();

	public static LevelRewardMngr Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new LevelRewardMngr();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Reads the downloaded copy when its hash holds; otherwise the bundled copy is written in its
	/// place (version "1.0") and read straight from the bundle.
	/// </summary>
	public void LoadLevelRewardData()
	{
		bool bRestored;
		string strData = SaveUtils.LoadOrRestore(SaveConstants.SaveDataTypes.LevelRewards, SaveConstants.SAVE_LEVEL_REWARD_DATA, SaveConstants.PK_HASHKEY_LEVELREWARD, SaveConstants.LOCALFILE_LEVELREWARD, out bRestored);
		if(bRestored)
		{
			SaveMngr.Instance.SetLevelRewardVersion("1.0");
		}

		m_mapRewards.Clear();
		JsonData rewards = JsonMapper.ToObject(strData)["level_rewards"];
		for(int i = 0; i < rewards.Count; ++i)
		{
			JsonData reward = rewards[i];
			for(int j = 0; j < Constants.MAX_STARS; ++j)
			{
				LevelRewardDataPerStadium data;
				data.iStadium = int.Parse(reward["stadium"].ToString());
				data.iGame = int.Parse(reward["game"].ToString());
				data.iStar = j + 1;
				data.iCoin = int.Parse(reward["coins"][j].ToString());
				data.iBucks = int.Parse(reward["bucks"][j].ToString());
				data.iCards = int.Parse(reward["cards"][j].ToString());
				data.iBoosts = int.Parse(reward["boosts"][j].ToString());
				data.iPacks = int.Parse(reward["packs"][j].ToString());
				m_mapRewards[(data.iStadium * 100 + data.iGame) * 10 + data.iStar] = data;
			}
		}
	}

	/// <summary>
	/// False, with p_data zeroed, when the game has no reward for that star.
	/// </summary>
	public bool GetRewardData(int p_iStadium, int p_iGame, int p_iStar, out LevelRewardDataPerStadium p_data)
	{
		return m_mapRewards.TryGetValue((p_iStadium * 100 + p_iGame) * 10 + p_iStar, out p_data);
	}
}
