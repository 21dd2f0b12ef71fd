using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the 1-, 2- and 3-star scores of every game. Data schema:
/// {"ratings":[{"stadium":1,"game":1,"stars":[one,two,three]}, ...]}
/// </summary>
public class StadiumDataMngr
{
	private static StadiumDataMngr s_instance = null;

	// Key: stadium * 100 + game; value: the three star scores.
	private Dictionary<int, int[]> m_mapScores = new Dictionary<int, int[]>();

	public static StadiumDataMngr Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new StadiumDataMngr();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Reads the downloaded copy when its hash holds; otherwise the bundled copy is written in its
	/// place (version "1.0") and read straight from the bundle.
	/// </summary>
	public void Load()
	{
		bool bRestored;
		string strData = SaveUtils.LoadOrRestore(SaveConstants.SaveDataTypes.StarRating, SaveConstants.SAVE_STAR_RATING_DATA, SaveConstants.PK_HASHKEY_STARRATING, SaveConstants.LOCALFILE_STARRATING, out bRestored);
		if(bRestored)
		{
			SaveMngr.Instance.SetStarRatingVersion("1.0");
		}

		m_mapScores.Clear();
		JsonData ratings = JsonMapper.ToObject(strData)["ratings"];
		for(int i = 0; i < ratings.Count; ++i)
		{
			JsonData rating = ratings[i];
			int[] aScores = new int[Constants.MAX_STARS];
			for(int j = 0; j < Constants.MAX_STARS; ++j)
			{
				aScores[j] = int.Parse(rating["stars"][j].ToString());
			}
			m_mapScores[int.Parse(rating["stadium"].ToString()) * 100 + int.Parse(rating["game"].ToString())] = aScores;
		}
	}

	/// <summary>
	/// eONE is the game's target score; a game without data gives 0.
	/// </summary>
	public int GetScoreData(int p_iStage, int p_iGame, StarType p_eStar)
	{
		int[] aScores;
		if(!m_mapScores.TryGetValue(p_iStage * 100 + p_iGame, out aScores))
		{
			return 0;
		}

		switch(p_eStar)
		{
		case StarType.eONE:
			return aScores[0];
		case StarType.eDEFAULT:
			return aScores[1];
		default:
			return aScores[2];
		}
	}
}
