/*
 * Loading overlay that always uses sorting order 299, whatever order is requested, and raises
 * activateSimpleLoadingScreen after both Open and Close without saying which.
 */
using UnityEngine;

public class LoadingOverlay : BaseOverlay<LoadingOverlay>
{
    public delegate void SimpleLoadingScreenEvent();
    public static event SimpleLoadingScreenEvent activateSimpleLoadingScreen;

    public override void SetSortingOrder(int p_order)
	{
		base.SetSortingOrder(299);
	}

	public override void Open()
	{
		base.Open();

        if(activateSimpleLoadingScreen != null)
            activateSimpleLoadingScreen();
	}

	public override void Close()
	{
		base.Close();

        if(activateSimpleLoadingScreen != null)
            activateSimpleLoadingScreen();
	}
}
