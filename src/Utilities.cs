using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

/// <summary>
/// Shared helpers: resource instantiation, game mode and tutorial queries, shop and connection
/// prompts, input, unit conversions between the original pixel layout and the world, and text.
/// </summary>
public static class Utilities
{
	// Canvases and managers are prefabs named after their type, under these Resources folders.
	private const string PATH_CANVAS = "Prefabs/Canvas/";
	private const string PATH_MANAGER = "Prefabs/Managers/";

	#region Instantiation
	public static GameObject InstantiateResource(string p_strPath, Transform p_parent = null)
	{
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(p_strPath)) as GameObject;
		if (p_parent != null)
		{
			obj.transform.SetParent(p_parent, false);
		}
		return obj;
	}

	public static T InstantiateResource<T>(string p_strPath, Transform p_parent = null) where T : Component
	{
		return InstantiateResource(p_strPath, p_parent).GetComponent<T>();
	}

	public static T InstantiateCanvas<T>(string p_strName, Transform p_parent) where T : MonoBehaviour
	{
		return InstantiateResource<T>(PATH_CANVAS + p_strName, p_parent);
	}

	public static T InstantiateManager<T>(string p_strName, Transform p_parent) where T : MonoBehaviour
	{
		return InstantiateResource<T>(PATH_MANAGER + p_strName, p_parent);
	}
	#endregion

	#region Device and connection
	public static bool CheckForInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Same answer as CheckForInternet; when offline it also shows the no-connection prompt.
	/// </summary>
	public static bool PromptCheckForInternet(string p_strTitle)
	{
		bool bConnected = CheckForInternet();
		if (!bConnected)
		{
			BaseCanvas<PromptOverlay>.Instance.Open(p_strTitle, "Please check your internet connection.");
		}
		return bConnected;
	}

	/// <summary>
	/// SaveUtils writes under persistentDataPath + SAVE_DATA_DIRECTORY without creating it.
	/// </summary>
	public static void CreateSaveDataFolder()
	{
		Directory.CreateDirectory(Application.persistentDataPath + Constants.SAVE_DATA_DIRECTORY);
	}

	public static void SetPreferredQuality()
	{
		// Quality levels come from the player build settings; there is nothing to set at run time.
	}

	/// <summary>
	/// A screen of 7 inches or more across is treated as a tablet.
	/// </summary>
	public static bool CheckIfTablet()
	{
		float fWidth = Screen.width / Screen.dpi;
		float fHeight = Screen.height / Screen.dpi;
		return Mathf.Sqrt(fWidth * fWidth + fHeight * fHeight) >= 7f;
	}

	public static void OpenAppStore()
	{
		Application.OpenURL(Constants.APP_STORE_URL);
	}
	#endregion

	#region Game mode and screens
	public static bool IsGameMode(GameMode p_mode)
	{
		return Profile.GetGameMode() == p_mode;
	}

	public static bool IsSinglePlayer()
	{
		return IsGameMode(GameMode.SinglePlayer);
	}

	public static bool IsMultiplayer()
	{
		return IsGameMode(GameMode.MPChallenger) || IsGameMode(GameMode.MPFriends) || IsGameMode(GameMode.MPRandom);
	}

	// GameLoopMngr runs each screen as an object carrying the loader component of that name.
	public static bool IsInGame()
	{
		return UnityEngine.Object.FindObjectOfType<GameScreenLoader>() != null;
	}

	public static bool IsInMainMenu()
	{
		return UnityEngine.Object.FindObjectOfType<HomeScreenLoader>() != null;
	}
	#endregion

	#region Tutorials
	/// <summary>
	/// The in-game tutorial page is still to come while the saved page has not passed it; a
	/// finished tutorial saves page 100.
	/// </summary>
	public static bool IsTutorialAvailable(int p_iPage)
	{
		return Profile.GetInGameTutorialCurrentPage() <= p_iPage;
	}

	/// <summary>
	/// True while the cards and boosts tutorial is at exactly this step.
	/// </summary>
	public static bool IsPreGameTutAvailable(int p_iStep)
	{
		return Profile.GetPreGameTutCurrPage() == p_iStep;
	}
	#endregion

	#region Rewards
	public static bool HasLevelReward()
	{
		LevelRewardData rewards = NonMonoManager<GameMngr>.Instance.GetRewards();
		return rewards.iCoins > 0 || rewards.iBucks > 0;
	}

	/// <summary>
	/// Achievement rewards are what the challenge claims added while the achievements panel was
	/// open, cached in GameMngr by its Next button.
	/// </summary>
	public static bool HasAchievementReward()
	{
		return NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins > 0
			|| NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks > 0;
	}

	public static bool HasSomethingToReward()
	{
		return HasLevelReward() || HasAchievementReward();
	}
	#endregion

	#region Shop
	/// <summary>
	/// Returns true when the shop is open afterwards, so callers scroll it only then.
	/// </summary>
	public static bool OpenShop()
	{
		ShopOverlay shop = BaseCanvas<ShopOverlay>.Instance;
		if (shop == null)
		{
			return false;
		}

		shop.Open();
		return shop.IsOpen;
	}

	/// <summary>
	/// Asks whether to go to the shop for more of the currency; yes runs p_openShopCallback.
	/// </summary>
	public static void CurrencyConfirmation(bool p_bBucks, System.Action p_openShopCallback, System.Action p_cancelCallback = null)
	{
		string strCurrency = p_bBucks ? "MLBucks" : "Coins";
		BaseCanvas<ConfirmationOverlay>.Instance.Open("Not Enough " + strCurrency,
			"You don't have enough " + strCurrency + ", would you like to go to the shop to purchase more " + strCurrency + "?",
			p_openShopCallback, p_cancelCallback);
	}
	#endregion

	#region Input
	public static bool GetTouchOrMouseDown(int p_iIndex, ref Vector2 p_vPos)
	{
		if (Input.touchCount > p_iIndex)
		{
			Touch touch = Input.GetTouch(p_iIndex);
			p_vPos = touch.position;
			return touch.phase == TouchPhase.Began;
		}

		p_vPos = Input.mousePosition;
		return Input.GetMouseButtonDown(p_iIndex);
	}

	public static bool GetTouchOrMouseUp(int p_iIndex, ref Vector2 p_vPos)
	{
		if (Input.touchCount > p_iIndex)
		{
			Touch touch = Input.GetTouch(p_iIndex);
			p_vPos = touch.position;
			return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		}

		p_vPos = Input.mousePosition;
		return Input.GetMouseButtonUp(p_iIndex);
	}

	/// <summary>
	/// True while the touch or mouse button is held down.
	/// </summary>
	public static bool GetTouchOrMouse(int p_iIndex, ref Vector2 p_vPos)
	{
		if (Input.touchCount > p_iIndex)
		{
			Touch touch = Input.GetTouch(p_iIndex);
			p_vPos = touch.position;
			return touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		}

		p_vPos = Input.mousePosition;
		return Input.GetMouseButton(p_iIndex);
	}

	public static bool IsMultipleTouch()
	{
		return Input.touchCount > 1;
	}
	#endregion

	#region World and screen
	/// <summary>
	/// Original-world (OrigWorld) lengths are pixels of the original layout, WORLD_ADJUST_RATIO
	/// per world unit at the default camera size; they scale with the current camera size, so they
	/// keep their size on screen.
	/// </summary>
	private static float OrigWorldToWorldScale()
	{
		return Camera.main.orthographicSize / (CamLookAtBall.CAM_MIN_ORTHOSIZE * Constants.WORLD_ADJUST_RATIO);
	}

	public static float ConvertLength_OrigWorldToWorld(float p_f)
	{
		return p_f * OrigWorldToWorldScale();
	}

	public static float ConvertLength_WorldToOrigWorld(float p_f)
	{
		return p_f / OrigWorldToWorldScale();
	}

	public static Vector2 ConvertVec_WorldToOrigWorld(Vector2 p_v)
	{
		return p_v / OrigWorldToWorldScale();
	}

	/// <summary>
	/// Heights in the original layout count from its origin WORLD_ADJUST_POSY pixels above the
	/// world origin.
	/// </summary>
	public static float ConvertPosY_OrigWorldToWorld(float p_f)
	{
		return (p_f + Constants.WORLD_ADJUST_POSY) / Constants.WORLD_ADJUST_RATIO;
	}

	// OPW lengths (stadium object speeds and bounce power) are original pixels, independent of the
	// camera.
	public static float ConvertLength_OPWToWorld(float p_f)
	{
		return p_f / Constants.WORLD_ADJUST_RATIO;
	}

	public static float ConvertLength_WorldToOPW(float p_f)
	{
		return p_f * Constants.WORLD_ADJUST_RATIO;
	}

	public static Vector2 GetWorldPointFromScreenPoint2D(float x, float y)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0f));
	}

	public static Vector3 GetWorldPointFromViewport(float x, float y, float z)
	{
		return Camera.main.ViewportToWorldPoint(new Vector3(x, y, z));
	}

	public static Vector2 GetWorldPointFromViewport2D(float x, float y)
	{
		return GetWorldPointFromViewport(x, y, 0f);
	}

	public static Vector3 GetBLScreenBounds()
	{
		return GetWorldPointFromViewport(0f, 0f, 0f);
	}

	public static Vector3 GetTRScreenBounds()
	{
		return GetWorldPointFromViewport(1f, 1f, 0f);
	}
	#endregion

	#region Time and maths
	/// <summary>
	/// Waits in real time, so it runs on while timeScale is 0.
	/// </summary>
	public static IEnumerator WaitForRealTime(float p_fSeconds)
	{
		float fEnd = Time.realtimeSinceStartup + p_fSeconds;
		while (Time.realtimeSinceStartup < fEnd)
		{
			yield return null;
		}
	}

	public static float SmoothStep01(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * (3f - 2f * t);
	}
	#endregion

	#region Text
	public static string UppercaseFirst(string p_str)
	{
		if (string.IsNullOrEmpty(p_str))
		{
			return string.Empty;
		}
		return char.ToUpper(p_str[0]) + p_str.Substring(1);
	}

	public static bool WordStartsWithVowelChar(string p_str)
	{
		return !string.IsNullOrEmpty(p_str) && "aeiouAEIOU".IndexOf(p_str[0]) >= 0;
	}

	public static bool LookForSubstring(string p_str, string p_strSub, bool p_bCaseSensitive)
	{
		return p_str.IndexOf(p_strSub, p_bCaseSensitive ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>
	/// Bonus values: green above zero, red below, white at zero.
	/// </summary>
	public static void SetColor(Text p_text, float p_fValue)
	{
		if (p_fValue > 0f)
		{
			p_text.color = new Color(0f, 1f, 0f);
		}
		else if (p_fValue < 0f)
		{
			p_text.color = Color.red;
		}
		else
		{
			p_text.color = Color.white;
		}
	}

	public static void UpdateAccountText(Text p_text, bool p_bIsFBLogin, bool p_bShowName)
	{
		if (!p_bIsFBLogin)
		{
			p_text.text = "Not logged in";
		}
		else if (p_bShowName)
		{
			p_text.text = "Logged in as " + SaveMngr.Instance.GetUsername();
		}
		else
		{
			p_text.text = "Logged in";
		}
	}
	#endregion
}
