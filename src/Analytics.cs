/*
 * Turns game, user, store, multiplayer, card, boost, stadium and event-challenge activity into
 * named analytics events. Each public method builds a Hashtable of parameters and passes it, with
 * an event name, to FlurryManager.logEvent. Game events go through LogGameEvent, which keys the
 * parameter by a two-game bucket from GetGameGroup and appends the stadium name from
 * Constants.STADIUM_NAME to the event name. Scores are grouped into thousand-wide ranges by
 * GetScoreTier. Stadium unlock and purchase methods turn a stadium number into a keyword through
 * the private StadiumList enum. No state is kept between calls apart from the keys StartSession
 * assigns on the FlurryManager singleton.
 */
using UnityEngine;
using System.Collections;

public class Analytics {
    /// <summary>
    /// RecordTransaction uses the member name as the parameter key, so renaming a member changes
    /// the key that is logged.
    /// </summary>
    public enum TransactionType {
        PurchaseCardSlot,
        PurchaseBoost,
        PurchaseCardPack,
        PurchaseIAP,
        PurchaseStadium,
        PurchaseExtraPitch,
    };
    /// <summary>
    /// RecordRewards logs the member name as the value of "RewardType", so renaming a member
    /// changes the logged value.
    /// </summary>
    public enum RewardType {
        RewardGifts,
        RewardAds,
        RewardEndGame,
        RewardMultiplayer,
        RewardEvent,
        RewardLoginFB,
        RewardLoginCYVERA,
        RewardRate,
    };
    /// <summary>
    /// The stadium switches use this enum to map numbers to keywords. The first member is -1, so
    /// the other five run from 0 to 4, and any other number falls to the switches' default.
    /// </summary>
    private enum StadiumList {
        YANKEE = -1,
        WRINGLEY,
        COMERICA,
        RANGERS,
        ATnT,
        CITIZENS,
    };
    private enum PackList {
        ROOKIE,
        BRONZE,
        SILVER,
        GOLD,
    };
    /// <summary>
    /// StorePackOpen logs the member name under "Opened From".
    /// </summary>
    public enum CardPackShopOpenedFrom {
        ShopPortal,
        CardCollection,
        CardsAndBoost,
        TopBar,
    };
    /// <summary>
    /// StoreIAPOpen logs the member name under "Opened From", so renaming a member changes what is
    /// recorded.
    /// </summary>
    public enum IAPShopOpenedFrom {
        ShopPortal,
        TopBar,
        InsufficientCurrencyBuyPitch,
        InsufficientCurrencyUnlockCardSlots,
        InsufficientCurrencyBuyBooster,
        InsufficientCurrencyBuyPack,
    };
    /// <summary>
    /// MultiplayerLeaderboardsSelected logs the member name under "Type".
    /// </summary>
    public enum LeaderboardType {
        Friends,
        World,
    };

    /// <summary>
    /// FacebookLoginComplete and GetUser log this value in place of an ID or username that is
    /// missing or reads as zero.
    /// </summary>
    private static string NULL_USER = "Unregistered User";
    
    /// <summary>
    /// Each overlay is looked up and null-checked on its own, so this does nothing harmful when
    /// either overlay is absent. The trigger count is updated before the flash opens.
    /// </summary>
    public static void PopUpLog(string p_str){
        if(BaseCanvas<DebugFlurryOverlay>.Instance != null){
            BaseCanvas<DebugFlurryOverlay>.Instance.UpdateTriggerCount(p_str);
        }
        if(BaseCanvas<FlashOverlay>.Instance != null)
            BaseCanvas<FlashOverlay>.Instance.Open("Flurry Log", p_str, null);
    }
    /// <summary>
    /// Works like PopUpLog, except that the flash overlay is asked to open later through
    /// DelayedOpen instead of at once.
    /// </summary>
    public static void DelayedPopUpLog(string p_str){
        if(BaseCanvas<DebugFlurryOverlay>.Instance != null){
            BaseCanvas<DebugFlurryOverlay>.Instance.UpdateTriggerCount(p_str);
        }
        if(BaseCanvas<FlashOverlay>.Instance != null)
            BaseCanvas<FlashOverlay>.Instance.DelayedOpen("Flurry Log", p_str, null);
    }

    /// <summary>
    /// Only assigns per-platform keys on the FlurryManager singleton. It logs nothing, and
    /// FlurryManager.instance must already exist when it is called.
    /// </summary>
    public static void StartSession() {
        FlurryManager.instance.apiKey_iPhone = "YOUR_FLURRY_IOS_API_KEY";
        FlurryManager.instance.apiKey_iPad = "YOUR_FLURRY_IOS_API_KEY";
        FlurryManager.instance.apiKey_Android = "YOUR_FLURRY_ANDROID_API_KEY";
    }

    //GAME **
	public static void GameCompleteInning(int p_iStadium, int p_iGame, int p_iInning) {
        // Example: stadium 1, game 3, inning 5 logs "GAME: Complete Inning - " plus
        // STADIUM_NAME[1], with key "Game 3 - 4" set to "Inning 5".
        LogGameEvent("Complete Inning", p_iStadium, p_iGame, "Inning " + p_iInning);
	}
	public static void GameCompleted(int p_iStadium, int p_iGame, int p_iScore) {
        // The score goes through GetScoreTier, so 23456 is logged as "Score 23000 - 23999".
        LogGameEvent("Completed", p_iStadium, p_iGame, "Score " + GetScoreTier(p_iScore));        
	}
	public static void GameCompletedStar(int p_iStadium, int p_iGame, int p_iStars) {
        LogGameEvent("Completed Star", p_iStadium, p_iGame, "Star " + p_iStars);        
	}
    public static void GameExtraPitch(int p_iStadium, int p_iGame, int p_iInning) {
        LogGameEvent("Use Extra Pitch", p_iStadium, p_iGame, "Inning " + p_iInning);
	}
	public static void GameFailed(int p_iStadium, int p_iGame, int p_iInning, int p_iScore) {
        LogGameEvent("Failed", p_iStadium, p_iGame, "Score " + GetScoreTier(p_iScore));        
	}
    public static void GameRestarted(int p_iStadium, int p_iGame, int p_iInning, int p_iScore) {
        LogGameEvent("Restarted", p_iStadium, p_iGame, "Inning " + p_iInning);
    }
    public static void GameClickDoubleRewards(int p_iStadium, int p_iGame, int p_iInning) {
        LogGameEvent("Click Double Rewards", p_iStadium, p_iGame, "Inning " + p_iInning);
    }
    public static void HitHomeRun(int p_iStadium, int p_iGame, int p_iInning) {
        // Built directly instead of through LogGameEvent. Home runs and infield hits share the
        // event name "GAME: Hit Outcome - <stadium>" and differ only in the value stored under the
        // game-group key.
        Hashtable flurry_params = new Hashtable();
        flurry_params[GetGameGroup(p_iGame)] = "Home Run";
        // p_iStadium must be a valid index into Constants.STADIUM_NAME, or the lookup throws; -1,
        // for instance, is not.
        string category = ("GAME: Hit Outcome - " + Constants.STADIUM_NAME[p_iStadium]);
        FlurryManager.logEvent(category, flurry_params);
    }
    public static void HitInfield(int p_iStadium, int p_iGame, int p_iInning) {
        Hashtable flurry_params = new Hashtable();
        flurry_params[GetGameGroup(p_iGame)] = "Infield Hit";
        string category = ("GAME: Hit Outcome - " + Constants.STADIUM_NAME[p_iStadium]);
        FlurryManager.logEvent(category, flurry_params);
    }
    
    //USER **
    public static void FacebookLoginComplete(string p_sID) {
        // A null, empty or "0" ID is replaced by NULL_USER, so all such logins fall under one
        // value.
        if(string.IsNullOrEmpty(p_sID) || p_sID.Equals("0")){
            p_sID = NULL_USER;
        }
        Hashtable flurry_params = new Hashtable();
        flurry_params["User"] = p_sID;
        // This carries the same fixed value on every call, so the count for this parameter equals
        // the number of login events.
        flurry_params["Total Users"] = "Total Users Count";
        FlurryManager.logEvent("FACEBOOK: Login Complete", flurry_params);
    }
    public static void LoginCompleteCYVERA(string p_sID) {
        // The ID is passed through unchanged, without the NULL_USER substitution that
        // FacebookLoginComplete applies.
        Hashtable flurry_params = new Hashtable();
        flurry_params["User"] = p_sID;
        FlurryManager.logEvent("CYVERA: Login Complete", flurry_params);
    }
    public static void RegistrationCompleteCYVERA(string p_sID) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["User"] = p_sID;
        FlurryManager.logEvent("CYVERA: Registration Complete", flurry_params);
    }
    
    public static void RateAppPrompt(string p_sChoice) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Selection"] = p_sChoice;
        FlurryManager.logEvent("Rate App Prompt", flurry_params);
    }

    //STORE **
    public static void StoreMLBucksBuyAttempt(string p_sType) {
        // The attempt, confirmed and cancelled stages are separate event names that share the
        // "Type" key, and p_sType is logged as given.
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: MLBucks Buy Attempt", flurry_params);
    }
    public static void StoreMLBucksBuyConfirmed(string p_sType) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: MLBucks Buy Confirmed", flurry_params);
    }
    public static void StoreMLBucksBuyCancelled(string p_sType) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: MLBucks Buy Cancelled", flurry_params);
    }
    public static void StoreCoinsBuyAttempt(string p_sType) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: Coins Buy Attempt", flurry_params);
    }
    public static void StoreCoinsBuyConfirmed(string p_sType) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: Coins Buy Confirmed", flurry_params);
    }
    public static void StoreBuyIAPCancelled(string p_sType) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Type"] = p_sType;
        FlurryManager.logEvent("STORE: Buy IAP Cancelled", flurry_params);
    }

    //MULTIPLAYER **
    public static void MultiplayerGameStarted(string p_sStadium, GameMode p_mode) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Stadium"] = p_sStadium;
        // GameMode is logged by member name.
        flurry_params["Mode"] = p_mode.ToString();
        FlurryManager.logEvent("MULTIPLAYER: Game Started", flurry_params);
    }
    public static void MultiplayerGameCompleted(string p_sStadium, int p_iScore) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Stadium"] = p_sStadium;
        // The score is bucketed the same way as in single-player game events.
        flurry_params["Score"] = GetScoreTier(p_iScore);
        FlurryManager.logEvent("MULTIPLAYER: Game Completed", flurry_params);
    }
    public static void MultiplayerLeaderboardsSelected(int p_iStadium, Analytics.LeaderboardType p_type) {
        Hashtable flurry_params = new Hashtable();
        // The stadium number is turned into a name through STADIUM_NAME, so the same bounds rule
        // applies.
        flurry_params["Stadium"] = Constants.STADIUM_NAME[p_iStadium];
        flurry_params["Type"] = p_type.ToString();
        FlurryManager.logEvent("MULTIPLAYER: Leaderboards Selected", flurry_params);
    }

    //TRANSACTIONS **
    public static void RecordTransaction(TransactionType p_type, string p_strVal) {
        // The enum member name becomes the key. For example, PurchaseBoost with "250" logs
        // {"PurchaseBoost": "250"}, one key per event.
        string parameter = p_type.ToString();
        Hashtable flurry_params = new Hashtable();
        flurry_params[parameter] = p_strVal;
        FlurryManager.logEvent("Record Transaction", flurry_params);
    }
    public static void RecordRewards(RewardType p_type) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["RewardType"] = p_type.ToString();
        FlurryManager.logEvent("Record Rewards", flurry_params);
    }

    //CARD **
    public static void CardLeveledUp(int p_iId, string p_sName, int p_iLevel) {
        // For level 3, the event carries the card name under "Total by Name", "Level 3" under
        // "Total by Level", and the name again under the key "Level 3". That last parameter lets
        // names be counted per level.
        string paramName = "Level " + p_iLevel;
        Hashtable flurry_params = new Hashtable();
        flurry_params["Total by Name"] = p_sName;
        flurry_params["Total by Level"] = "Level " + p_iLevel;
        flurry_params[paramName] = p_sName;
        FlurryManager.logEvent("CARD: Leveled-Up", flurry_params);
    }
    public static void CardEquip(int p_iCard, string p_sName) {
        Hashtable flurry_params = new Hashtable();
        // The card number is stored as a boxed int, not a string.
        flurry_params["Number"] = p_iCard;
        flurry_params["Name"] = p_sName;
        FlurryManager.logEvent("CARD: Equip", flurry_params);
    }
    
    //BOOST
    public static void BoostEquip(int p_iBoost, string p_sName) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Number"] = p_iBoost;
        flurry_params["Name"] = p_sName;
        FlurryManager.logEvent("BOOST: Equip", flurry_params);
    }
    public static void BoostSelect(int p_iBoost, string p_sName) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Number"] = p_iBoost;
        flurry_params["Name"] = p_sName;
        FlurryManager.logEvent("BOOST: Select", flurry_params);
    }
    public static void BoostBuyAttempt(int p_iId, string p_sName, int p_iAmount) {
        // All three buy stages go through LogBoostEvent, which prefixes the stage with "BOOST: ".
        LogBoostEvent("Buy Attempt", p_iId, p_sName, p_iAmount);
    }
    public static void BoostBuyConfirmed(int p_iId, string p_sName, int p_iAmount) {
        LogBoostEvent("Buy Confirmed", p_iId, p_sName, p_iAmount);
    }
    public static void BoostBuyCancelled(int p_iId, string p_sName, int p_iAmount) {
        LogBoostEvent("Buy Cancelled", p_iId, p_sName, p_iAmount);
    }

    //STADIUM ** 
    public static void UnlockStadium(int p_iStadium) {
        string strStadiumKeyword = null;
        // Each number maps to the keyword of its StadiumList member, from -1 to 4. Any other
        // number, such as 9, logs the literal "Null".
        switch(p_iStadium) {
            case (int)StadiumList.YANKEE:
                strStadiumKeyword = "Yankee";
                break;
            case (int)StadiumList.WRINGLEY:
                strStadiumKeyword = "Wrigley";
                break;
            case (int)StadiumList.COMERICA:
                strStadiumKeyword = "Comerica";
                break;
            case (int)StadiumList.RANGERS:
                strStadiumKeyword = "Rangers";
                break;
            case (int)StadiumList.ATnT:
                strStadiumKeyword = "ATnT";
                break;
            case (int)StadiumList.CITIZENS:
                strStadiumKeyword = "Citizens";
                break;
            default:
                strStadiumKeyword = "Null";
                break;
        }
        if(strStadiumKeyword != null) {
            Hashtable flurry_params = new Hashtable();
            flurry_params["Stadium"] = strStadiumKeyword;
            FlurryManager.logEvent("STADIUM: Unlocked", flurry_params);
        }
    }

    //STORE //PACK **
    public static void PurchaseCYVERABucksPack(string p_pstrCYVERABucksPack) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Pack"] = p_pstrCYVERABucksPack;
        
        FlurryManager.logEvent("Purchase_CYVERA_Bucks_Pack", flurry_params);
    }

    //MULTIPLAYER **
    public static void MultiplayerSelectRandom() {
        // Logs the event name alone, with no parameter table.
        FlurryManager.logEvent("MULTIPLAYER: Select Random");
    }
    public static void FinishMultiplayerMatch(string p_sStadium, GameMode p_mode) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Stadium"] = p_sStadium;
        flurry_params["Mode"] = p_mode.ToString();
        FlurryManager.logEvent("MULTIPLAYER: Finish Match", flurry_params);
    }

    //STORE //CARDS **
    public static void StorePackOpen(CardPackShopOpenedFrom p_eCardPackShopOpenedFrom) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Opened From"] = p_eCardPackShopOpenedFrom.ToString();
        FlurryManager.logEvent("STORE: Open Pack Store", flurry_params);
    }
    public static void StorePackBuyAttempt(string p_strPackName) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Name"] = p_strPackName;
        FlurryManager.logEvent("STORE: Pack Buy Attempt", flurry_params);
    }
    public static void StorePackBuyConfirmed(string p_strPackName) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Name"] = p_strPackName;
        FlurryManager.logEvent("STORE: Pack Buy Confirmed", flurry_params);
    }
    public static void StorePackBuyCancelled(string p_strPackName) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Name"] = p_strPackName;
        FlurryManager.logEvent("STORE: Pack Buy Cancelled", flurry_params);
    }

    //STORE //IAP **
    public static void StoreIAPOpen(IAPShopOpenedFrom p_eOpenedFrom) {
        Hashtable flurry_params = new Hashtable();
        flurry_params["Opened From"] = p_eOpenedFrom.ToString();
        FlurryManager.logEvent("STORE: IAP Open", flurry_params);
    }
    
    //STORE //STADIUM **
    public static void StadiumBuyAttempt(int p_iStadium) {
        string strStadiumKeyword = null;
        // Repeats the mapping in UnlockStadium. The four stadium methods differ only in the event
        // name, so a new stadium has to be added to every switch.
        switch(p_iStadium) {
            case (int)StadiumList.YANKEE:
                strStadiumKeyword = "Yankee";
                break;
            case (int)StadiumList.WRINGLEY:
                strStadiumKeyword = "Wrigley";
                break;
            case (int)StadiumList.COMERICA:
                strStadiumKeyword = "Comerica";
                break;
            case (int)StadiumList.RANGERS:
                strStadiumKeyword = "Rangers";
                break;
            case (int)StadiumList.ATnT:
                strStadiumKeyword = "ATnT";
                break;
            case (int)StadiumList.CITIZENS:
                strStadiumKeyword = "Citizens";
                break;
            default:
                strStadiumKeyword = "Null";
                break;
        }
        if(strStadiumKeyword != null) {
            Hashtable flurry_params = new Hashtable();
            flurry_params["Stadium"] = strStadiumKeyword;
            FlurryManager.logEvent("STADIUM: Buy Attempt", flurry_params);
        }
    }
    public static void StadiumBuyConfirmed(int p_iStadium) {
        string strStadiumKeyword = null;
        switch(p_iStadium) {
            case (int)StadiumList.YANKEE:
                strStadiumKeyword = "Yankee";
                break;
            case (int)StadiumList.WRINGLEY:
                strStadiumKeyword = "Wrigley";
                break;
            case (int)StadiumList.COMERICA:
                strStadiumKeyword = "Comerica";
                break;
            case (int)StadiumList.RANGERS:
                strStadiumKeyword = "Rangers";
                break;
            case (int)StadiumList.ATnT:
                strStadiumKeyword = "ATnT";
                break;
            case (int)StadiumList.CITIZENS:
                strStadiumKeyword = "Citizens";
                break;
            default:
                strStadiumKeyword = "Null";
                break;
        }
        if(strStadiumKeyword != null) {
            Hashtable flurry_params = new Hashtable();
            flurry_params["Stadium"] = strStadiumKeyword;
            FlurryManager.logEvent("STADIUM: Buy Confirmed", flurry_params);
        }
    }
    public static void StadiumBuyCancelled(int p_iStadium) {
        string strStadiumKeyword = null;
        switch(p_iStadium) {    
            case (int)StadiumList.YANKEE:
                strStadiumKeyword = "Yankee";
                break;
            case (int)StadiumList.WRINGLEY:
                strStadiumKeyword = "Wrigley";
                break;
            case (int)StadiumList.COMERICA:
                strStadiumKeyword = "Comerica";
                break;
            case (int)StadiumList.RANGERS:
                strStadiumKeyword = "Rangers";
                break;
            case (int)StadiumList.ATnT:
                strStadiumKeyword = "ATnT";
                break;
            case (int)StadiumList.CITIZENS:
                strStadiumKeyword = "Citizens";
                break;
            default:
                strStadiumKeyword = "Null";
                break;
        }
        if(strStadiumKeyword != null) {
            Hashtable flurry_params = new Hashtable();
            flurry_params["Stadium"] = strStadiumKeyword;
            FlurryManager.logEvent("STADIUM: Buy Cancelled", flurry_params);
        }
    }
    
    //STADIUM **
    public static void StadiumSelect(int p_iStadium, int p_iGame) {
        // The stadium name is the key and "Game N" is the value. For example, stadium 2, game 7
        // logs {STADIUM_NAME[2]: "Game 7"}. Unlike game events, this does not use GetGameGroup
        // buckets.
        string parameterName = Constants.STADIUM_NAME[p_iStadium];
        Hashtable flurry_params = new Hashtable();
        flurry_params[parameterName] = "Game " + p_iGame;
        FlurryManager.logEvent("STADIUM: Select", flurry_params);
    }

    //EVENT CHALLENGE **
    public static void CompletedEventChallenge(int p_iChallengeID, string p_strEventDetails) {
        Hashtable flurry_params = new Hashtable();
        // The challenge ID is stored as a boxed int, and the detail string is logged as given.
        flurry_params["ChallengeID"] = p_iChallengeID;
        flurry_params["Detail"] = p_strEventDetails;
        FlurryManager.logEvent("EVENT CHALLENGE: Completed", flurry_params);
    }
    
    //CRASH REPORT
    public static void CrashReport(string p_strErrorID, string p_strMessage, string p_strDomain, int p_iCodeNum) {
        // Reports through FlurryManager.onError with the ID, message and domain rather than
        // logging an event.
        FlurryManager.onError(p_strErrorID, p_strMessage, p_strDomain); 
    } 
    
    /// <summary>
    /// This overload does not report anything; it switches crash reporting on or off.
    /// </summary>
    public static void CrashReport(bool p_bCondition) {
        FlurryManager.setCrashReporting(p_bCondition);
    }
    
//  COMMON //
    public static void LogBoostEvent(string p_strLog, int p_iId, string p_sName, int p_iAmount) {
        // The boost name becomes the key and the amount becomes a boxed int value. For example,
        // name "X" with amount 3 logs {"X": 3} under "BOOST: Buy Attempt".
        Hashtable flurry_params = new Hashtable();
        flurry_params[p_sName] = p_iAmount;
        FlurryManager.logEvent("BOOST: " + p_strLog, flurry_params);
    }

	/// <summary>
	/// Builds "GAME: &lt;log&gt; - &lt;stadium name&gt;" and stores p_sParamVal under the
	/// game-group key. For example, "Failed", stadium 0, game 6 becomes "GAME: Failed - " plus
	/// STADIUM_NAME[0], with key "Game 5 - 6".
	/// </summary>
	private static void LogGameEvent(string p_strLog, int p_iStadium, int p_iGame, string p_sParamVal) {
        Hashtable flurry_params = new Hashtable();
        flurry_params[GetGameGroup(p_iGame)] = p_sParamVal;
        string category = "GAME: " + p_strLog + " - " + Constants.STADIUM_NAME[p_iStadium];
        FlurryManager.logEvent(category, flurry_params);
	}
	private static string GetScoreTier(int p_iScore) {
        string sTier = string.Empty;
        int nUnit = 1000;
        // Integer division drops the remainder: 23456 / 1000 = 23, so the lower bound is 23000 and
        // the upper bound is 23999.
        int nLowerBound = p_iScore / nUnit * nUnit;
        int nUpperBound = nLowerBound + (nUnit - 1);
        // This check comes first, so every score of 60000 or more shares one tier. A score of 1000
        // gives "1000 - 1999", and 999 or anything lower, including negatives, gives "1000 below".
        if(p_iScore >= 60000) {
            sTier = "60000 up";
        } else if(p_iScore >= nUnit) {
            sTier = nLowerBound + " - " + nUpperBound;
        } else {
            sTier = "1000 below";
        }
        return sTier;
	}
	/// <summary>
	/// Pairs consecutive games with the odd number first. Game 4 gives "Game 3 - 4", game 5 gives
	/// "Game 5 - 6", and game 0 gives "Game -1 - 0".
	/// </summary>
	private static string GetGameGroup(int p_iGame) {
		string sGroup = string.Empty;
		if(p_iGame % 2 == 0) {
			sGroup = (p_iGame - 1) + " - " + p_iGame;
		} else {
			sGroup = p_iGame + " - " + (p_iGame + 1);
		}
		return "Game " + sGroup;
	}

    private static string GetUser() {
        // Needs SaveMngr.Instance to exist. A username that is null or reads "NULL" or "0" is
        // replaced by NULL_USER.
        string strUser = SaveMngr.Instance.GetUsername();
        if(strUser == null || strUser.Equals("NULL") || strUser.Equals("0")) {
            strUser = NULL_USER;
        }
        return strUser;
    }
}
