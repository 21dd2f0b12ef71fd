/// <summary>
/// An overlay the OverlayMngr stacks and the top bar drives.
/// </summary>
public interface ICanvasInteractable
{
    void OnClickBack();
    void OnClickShop();
    void SetSortingOrder(int p_order);
    void TopOverlayRefresh();
}
