/*
 * Controls whether the gift button is shown and clickable. Outside the main menu, Awake disables
 * it. In the main menu it is checked at once, and after AllowShow it is checked again every 3 s
 * until shown. It appears only when allowed, logged in to the server, past the tutorial, and at
 * least one gift bundle exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GiftCheck : MonoBehaviour
{
    private static GiftCheck m_instance = null;
    [SerializeField]
    private GameObject m_graphic = null;

    private bool m_bAllowed = false;

    public static GiftCheck Instance { get { return m_instance; } }

    void OnDestroy()
    {
        CancelInvoke("WillShowGiftButton");
        m_instance = null;
    }

    void Awake()
    {
        m_instance = this;

        if (Utilities.IsInMainMenu())
        {
            WillShowGiftButton();
        }
        else
        {
            GetComponent<Button>().interactable = false;
            m_graphic.SetActive(false);
        }
    }

    private void WillShowGiftButton()
    {
        // Once every condition holds, the repeating check is cancelled, so the button stays shown
        // until AllowShow starts the checks again.
        if (m_bAllowed && CYVERAServer.IsLogin && Profile.GetPreGameTutCurrPage() >= (int)CardsBoostsTutorialSteps.Ongoing && GiftManager.Instance.Bundles.Count > 0)
        {
            GetComponent<Button>().interactable = true;
            m_graphic.SetActive(true);
            CancelInvoke("WillShowGiftButton");
        }
        else
        {
            GetComponent<Button>().interactable = false;
            m_graphic.SetActive(false);
        }
    }

    public void AllowShow(bool p_bAllow)
    {
        m_bAllowed = p_bAllow;
        if (Utilities.IsInMainMenu())
        {
            CancelInvoke("WillShowGiftButton");
            // First repeat after 1 s, then every 3 s; the direct call below gives a result without
            // waiting.
            InvokeRepeating("WillShowGiftButton", 1f, 3f);

            WillShowGiftButton();
        }
    }

    public void OnClickGift()
    {
        // Checks stop when the overlay opens, so the button keeps its current state until
        // AllowShow is called again.
        CancelInvoke("WillShowGiftButton");
        BaseCanvas<GiftOverlay>.Instance.Open();
    }
}
