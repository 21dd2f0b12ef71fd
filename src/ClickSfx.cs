/*
 * Plays a UI click sound of an inspector-chosen kind on pointer click, but only when the same
 * GameObject has a Button that is currently interactable.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class ClickSfx : MonoBehaviour, IPointerClickHandler
{
	enum ClickSfxType 
    { 
        Positive, 
        Negative, 
        Neutral,  
        Button 
    }
	
    [SerializeField]
    private ClickSfxType m_type = ClickSfxType.Positive;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Looked up on every click; without a Button no sound plays at all.
        Button button = GetComponent<Button>();

        if (button == null)
        {
            return;
        }

        if (!button.IsInteractable())
        {
            return;
        }

        switch (m_type)
        {
            case ClickSfxType.Positive:
                SfxMngr.PlaySfxUI(SfxUiType.Positive);
                break;
            case ClickSfxType.Negative:
                SfxMngr.PlaySfxUI(SfxUiType.Negative);
                break;
            case ClickSfxType.Neutral:
                SfxMngr.PlaySfxUI(SfxUiType.Neutral);
                break;
            // The Button kind has no sound of its own and reuses the neutral one.
            case ClickSfxType.Button:
                SfxMngr.PlaySfxUI(SfxUiType.Neutral);
                break;
            default: break;
        }
    }
}
