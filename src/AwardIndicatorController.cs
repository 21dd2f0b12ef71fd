using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floats a "+N" label where a stadium object paid out coins or points; each label removes
/// itself after DISPLAY_TIME seconds.
/// </summary>
public static class AwardIndicatorController
{
	private const string PREFAB_COINS = "Prefabs/GameScreen/AwardCoins";
	private const string PREFAB_POINTS = "Prefabs/GameScreen/AwardPoints";
	private const float DISPLAY_TIME = 1.0f;

	public static void ShowCoins(Vector2 p_pos, int p_iCoins)
	{
		Show(PREFAB_COINS, p_pos, p_iCoins);
	}

	public static void ShowPoints(Vector2 p_pos, int p_iPoints)
	{
		Show(PREFAB_POINTS, p_pos, p_iPoints);
	}

	// The prefab holds its label on a child named "Text", as the distance display does.
	private static void Show(string p_strPrefab, Vector2 p_pos, int p_iAmount)
	{
		GameObject indicator = Utilities.InstantiateResource(p_strPrefab);
		indicator.transform.position = new Vector3(p_pos.x, p_pos.y, 0f);
		indicator.transform.FindChild("Text").GetComponent<Text>().text = "+" + p_iAmount;
		Object.Destroy(indicator, DISPLAY_TIME);
	}
}
