/*
 * Builds the boost shop's list of boost entries under this object's transform, then rearranges
 * their on-screen sibling order from each boost's bonuses. Awake stores the transform in a static
 * field, creates one entry per boost number from a prefab, and reorders children while it swaps
 * entries in a copy of the boost database. During onboarding the first entry is hidden, a separate
 * tutorial boost is shown, and the hidden entry is registered for the tutorial arrow.
 * ReloadBoostList removes the entries and repeats the build. UpdateAllBoostView refreshes every
 * entry's owned count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BoostShopManager : MonoBehaviour
{
    public Transform m_PanelSelectBoostRef;
    public Text m_TextCoin;

    public static int ActiveSlotIndex = 0;

    /// <summary>
    /// Entries are added in creation order, so index n-1 holds boost n. The sibling reordering in
    /// LoadBoostList moves only transforms and never changes this list.
    /// </summary>
    public List<GameObject> BoostInstances;

    public bool m_bInTutorial;

    [SerializeField]
    private SliderContentBoost m_fakeTutorialBoost;

    /// <summary>
    /// Loaded through Resources.Load once per entry, so the prefab must sit at this path under a
    /// Resources folder.
    /// </summary>
    private string FPATH_BOOST_CONTENT = "Prefabs/Card/SliderDisplay/SliderContentBoost";

    // INSTANCES
    public static Transform instanceShopManager;

    void Awake()
    {
        // This is set before LoadBoostList and OnEnable use it. Boost entries reach this component
        // through this static transform, so the most recently awakened shop is the one they find.
        instanceShopManager = this.transform;
        BoostInstances = new List<GameObject>();
        LoadBoostList();
    }

    void OnEnable()
    {
        instanceShopManager.localPosition = Vector3.zero;
    }

    private void LoadBoostList()
    {
        // The flag is read once per build, so finishing onboarding mid-build does not change which
        // entry is hidden.
        bool isOnBoarding = !UserSettingsManager.Instance.IsOnboardingDone;

        // Numbers run from 1, matching the boost database keys and the m_BoosterIndex values that
        // entries use for lookups.
        for (int i = 1; i <= Constants.BOOST_COUNT; ++i){
            GameObject toCreate = Instantiate(Resources.Load(FPATH_BOOST_CONTENT)) as GameObject;
            toCreate.transform.SetParent(instanceShopManager);

            // During onboarding, display the fake boost
            if (isOnBoarding && i == 1){
                // Only boost 1 is affected. Its real entry stays in BoostInstances and in the
                // sibling order, just inactive.
                m_fakeTutorialBoost.gameObject.SetActive(true);
                toCreate.gameObject.SetActive(false);
            }

            // Reset to default scale
            toCreate.transform.localScale = Vector3.one;
            toCreate.GetComponent<SliderContentBoost>().m_BoosterIndex = i;
            BoostInstances.Add(toCreate);

            // Register Arrow for tutorial step
            if (isOnBoarding && i == 1){
                // Handle the transition to the arrow
                BaseCanvas<SelectBoostsOverlay>.Instance.GetComponent<CardsBoostsTutorialHelper>().AddToDictionary(
                    CardsBoostsTutorialSteps.ArrowHeavyHitter,
                    toCreate.transform
                );
            }
        }

        // RE-ALLIGN TO THE LIST OF BOOSTERS
        Dictionary<int, boost.BoostInfo> mAllBoostInfos = new Dictionary<int, boost.BoostInfo>(boost.Database.Instance().GetAllBoostInfo());

        // Copying into a new dictionary keeps the swaps below out of the database's own
        // dictionary. The loops treat keys 1 to Count as boost numbers, and any absent key in that
        // range is skipped.
        int numBooster = mAllBoostInfos.Count;

        // Both default to 0. If neither is ever set, the final move is
        // GetChild(0).SetSiblingIndex(0), which changes nothing.
        int iPowerContactSlot = 0;
        int iContactOnlySlot = 0;
        
        for (int i = 1; i < numBooster; i++){
            boost.BoostInfo boostInfo01;
            if (!mAllBoostInfos.TryGetValue(i, out boostInfo01))
                continue;

            // Slot i is compared with every later slot j. After a swap, boostInfo01 takes the
            // winner, so the remaining j values compare against it. For example, with powers 0.1
            // at key 1 and 0.3 at key 2, i=1 and j=2 swap, and key 1 then holds 0.3.
            for (int j = i + 1; j <= numBooster; j++){
                boost.BoostInfo boostInfo02;
                if (!mAllBoostInfos.TryGetValue(j, out boostInfo02))
                    continue;

                // These are recorded on every j pass from the entry currently at slot i, before
                // any swap for that j.
                if (boostInfo01.m_fBonusPower > 0 && boostInfo01.m_fBonusContact > 0){
                    iPowerContactSlot = i;
                }
                else if (boostInfo01.m_fBonusContact > 0){
                    iContactOnlySlot = i;
                }

                // Higher power always wins. Each swap moves the child transforms and also swaps
                // the two dictionary entries, so later comparisons read the moved data.
                if (boostInfo01.m_fBonusPower < boostInfo02.m_fBonusPower){
                    instanceShopManager.GetChild(j).SetSiblingIndex(i);
                    instanceShopManager.GetChild(i + 1).SetSiblingIndex(j);
                    mAllBoostInfos[i] = boostInfo02;
                    mAllBoostInfos[j] = boostInfo01;
                    boostInfo01 = boostInfo02;
                }
                else 
                if (boostInfo01.m_fBonusPower == 0 && boostInfo01.m_fBonusContact < boostInfo02.m_fBonusContact){
                    instanceShopManager.GetChild(j).SetSiblingIndex(i);
                    instanceShopManager.GetChild(i + 1).SetSiblingIndex(j);
                    mAllBoostInfos[i] = boostInfo02;
                    mAllBoostInfos[j] = boostInfo01;
                    boostInfo01 = boostInfo02;
                }
                else if (boostInfo01.m_fBonusPower == 0 && boostInfo01.m_fBonusContact == 0 && boostInfo01.m_fBonusScore < boostInfo02.m_fBonusScore){
                    instanceShopManager.GetChild(j).SetSiblingIndex(i);
                    instanceShopManager.GetChild(i + 1).SetSiblingIndex(j);
                    mAllBoostInfos[i] = boostInfo02;
                    mAllBoostInfos[j] = boostInfo01;
                    boostInfo01 = boostInfo02;
                }
                else if (boostInfo01.m_fBonusPower == 0 && boostInfo01.m_fBonusContact == 0 && boostInfo01.m_fBonusScore == 0 && boostInfo01.m_fBonusCoins < boostInfo02.m_fBonusCoins){
                    instanceShopManager.GetChild(j).SetSiblingIndex(i);
                    instanceShopManager.GetChild(i + 1).SetSiblingIndex(j);
                    mAllBoostInfos[i] = boostInfo02;
                    mAllBoostInfos[j] = boostInfo01;
                    boostInfo01 = boostInfo02;
                }
            }
        }

        // Moves the child at the recorded power-and-contact slot to the recorded contact-only
        // slot's sibling position.
        instanceShopManager.GetChild(iPowerContactSlot).SetSiblingIndex(iContactOnlySlot);
    }

    public void ReloadBoostList()
    {
        int count = BoostInstances.Count;
        for (int i = 0; i < count; ++i){
            // Destroy is deferred to the end of the frame, so the old children are detached first
            // to keep them out of child positions while LoadBoostList sorts the new ones.
            BoostInstances[i].transform.SetParent(null);
            Destroy(BoostInstances[i].gameObject);
        }

        if (BoostInstances.Count > 0){
            BoostInstances.Clear();
        }            

        // This rebuilds from scratch, so the onboarding state and database order are read again.
        LoadBoostList();
    }

    public void UpdateAllBoostView()
    {
        for (int i = 0; i < BoostInstances.Count; ++i){
            // Re-reads each entry's owned count from the database, for example after a purchase.
            BoostInstances[i].GetComponent<SliderContentBoost>().UpdateCounter();
        }
    }

    public void CallbackButton()
    {
        m_PanelSelectBoostRef.GetComponent<SelectBoostsOverlay>().OnClickBack();
    }
}
