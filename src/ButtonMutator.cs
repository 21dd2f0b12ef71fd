/*
 * Switches a button between its normal and disabled looks by swapping the Image sprite and the
 * Outline colour together, using pairs set in the inspector.
 */
using UnityEngine;

using UnityEngine.UI;

public class ButtonMutator : MonoBehaviour
{
    [SerializeField]
    private Sprite m_spriteNormal = null; 
    
    [SerializeField]
    private Sprite m_spriteDisabled = null; 

    [SerializeField]
    private Color m_colorNormal;

    [SerializeField]
    private Color m_colorDisabled;

    [SerializeField]
    private Image m_image = null;

    [SerializeField]
    private Outline m_outline = null;

    /// <summary>
    /// True selects the normal sprite and colour, false the disabled ones; m_image and m_outline
    /// must both be assigned.
    /// </summary>
    public void ChangeToNormal(bool p_bNormal)
    {
        m_image.sprite = p_bNormal ? m_spriteNormal : m_spriteDisabled;
        m_outline.effectColor = p_bNormal ? m_colorNormal : m_colorDisabled;
    }
}
