/*
 * A button handler plays the unequip sound, removes the boost from the boost database, hides the
 * child named "card", and refreshes the overlay bars.
 */
using UnityEngine;

public class UnequipCard : MonoBehaviour
{
    public void UnequipBooster()
    {
        SfxMngr.PlaySfxUI(SfxUiType.CardUnequip);
        boost.Database.Instance().RemoveBoost();
        UpdateBoosterView();
    }

    public void UpdateBoosterView()
    {
        Transform cardChild = this.gameObject.transform.FindChild("card");
        cardChild.gameObject.SetActive(false);

        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();
    }
}
