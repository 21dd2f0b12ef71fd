/*
 * Shows one group of end-of-game rewards, either level rewards or achievement rewards, as a coin
 * item and a buck item. SetContent fills and activates the group, and AnimateIn schedules its
 * entrance, staggered by index. Animator-driven calls do the rest: after OnAnimateInEvent, the
 * group waits and plays its out animation unless SetAsEnd marked it as last. DoubleTheDisplay
 * flags the group so its visible values tween to double when it enters. ResetContent clears every
 * flag and hides the group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndGameRewardGroup : MonoBehaviour
{
    [SerializeField]
    private Text m_txtTitle = null;

    [SerializeField]
    private GameObject m_itemTemplate = null;

    [SerializeField]
    private Transform m_parent = null;

    /// <summary>
    /// Index 0 is the template itself and index 1 the clone made in Awake; SetContent uses them for
    /// coins and bucks.
    /// </summary>
    private List<EndGameRewardItem> m_items;
    private Animator m_animator;

    private bool m_bHasReward = false;
    private bool m_bIsEndOfList = false;
    private bool m_bWillDouble = false;

    /// <summary>
    /// Seconds per group for entering and for holding. AnimateIn staggers groups by their sum, and
    /// EndGameRewardItem times its drop from ANIM_DURATION_IN.
    /// </summary>
    public static float ANIM_DURATION_IN = 1f;
    public static float ANIM_DURATION_STAY = 1.5f;

    void Awake()
    {
        m_animator = GetComponent<Animator>();

        m_items = new List<EndGameRewardItem>();
        m_items.Add(m_itemTemplate.GetComponent<EndGameRewardItem>());

        // The loop runs once, so the list ends with exactly two items.
        for (int i = 0; i < 1; i++)
        {
            Transform instance = (Instantiate(m_itemTemplate) as GameObject).transform;
            instance.SetParent(m_parent, false);
            m_items.Add(instance.GetComponent<EndGameRewardItem>());
        }
    }

    public void ResetContent()
    {
        m_bHasReward = false;
        m_bIsEndOfList = false;
        m_bWillDouble = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false and does nothing for a group with no reward. The start delay is index × 2.5 s,
    /// so index 2 enters after 5 s. The fanfare plays at once, not after the delay.
    /// </summary>
    public bool AnimateIn(int p_index)
    {
        if (!m_bHasReward)
        {
            return false;
        }

        m_animator.Play("GroupStart", 0, 0);

        Invoke("DelayedAnimateIn", p_index * (ANIM_DURATION_IN + ANIM_DURATION_STAY));
        SfxMngr.PlaySfxUI(SfxUiType.FanfareReward);

        return true;
    }

    private void DelayedAnimateIn()
    {
        // Only active items are doubled, and count is their position among those, so a lone buck
        // item gets index 0 and drops with the shortest delay.
        if (m_bWillDouble)
        {
            int count = 0;
            foreach (EndGameRewardItem item in m_items)
            {
                if (item.gameObject.activeSelf)
                {
                    item.DoubleValue(count);
                    count++;
                }
            }
        }

        m_animator.Play("GroupIn", 0, 0f);
    }

    /// <summary>
    /// After the in animation reports, a group that is not last holds for ANIM_DURATION_STAY
    /// seconds and then plays GroupOut; the last group stays on screen.
    /// </summary>
    private void OnAnimateInEvent()
    {
        if (m_bIsEndOfList)
        {
            return;
        }

        Invoke("DelayedAnimateOut", ANIM_DURATION_STAY);
    }

    private void DelayedAnimateOut()
    {
        m_animator.Play("GroupOut", 0, 0f);
    }

    /// <summary>
    /// Marks the group as last only if it has a reward, and returns whether it did.
    /// </summary>
    public bool SetAsEnd()
    {
        if (m_bHasReward)
        {
            m_bIsEndOfList = true;
            return true;
        }

        return false;
    }

    public void SetContent(bool p_bAchievementReward)
    {
        m_bHasReward = true;
   
        gameObject.SetActive(true);

        m_animator.Play("GroupStart", 0, 0);

        foreach (EndGameRewardItem item in m_items)
        {
            item.gameObject.SetActive(false);
        }

        if (p_bAchievementReward)
        {
            m_txtTitle.text = "ACHIEVEMENTS REWARDS";

            // Achievement amounts come from GameMngr's cached values and level amounts from
            // GetRewards; in both cases index 0 is coins and index 1 bucks.
            CheckForReward(0, true, true, NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins);
            CheckForReward(1, false,true, NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks);
        }
        else
        {
            m_txtTitle.text = "LEVEL REWARDS";

            LevelRewardData rewards = NonMonoManager<GameMngr>.Instance.GetRewards();

            CheckForReward(0, true, false, rewards.iCoins);
            CheckForReward(1, false, false, rewards.iBucks);
        }
    }

    private void CheckForReward(int p_index, bool p_bCoin, bool p_bAchievement, int p_value)
    {
        // A zero or negative amount hides its item; with 0 bucks, only the coin item is visible.
        bool bActive = p_value > 0;
        m_items[p_index].gameObject.SetActive(bActive);

        if (bActive)
        {
            m_items[p_index].SetContent(p_bCoin, p_bAchievement, p_value);
        }
    }

    public void DoubleTheDisplay()
    {
        m_bWillDouble = true;
    }
}
