/*
 * Offers an extra pitch for bucks when the pitches run out. Buying deducts the price and resets
 * the round so one pitch remains. Skipping ends the game through ContinueOverlay. The price is
 * reset on every Restart game state through an event subscription that lasts for the object's
 * whole lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyMorePitchOverlay : BaseAnimatedOverlay<BuyMorePitchOverlay>
{
    [SerializeField] Text m_txtPitchPrice = null;

    protected override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so Restart events still reset the price
        // while the overlay is hidden.
        InGameEventListener.updateGameState += UpdateGameState;
    }

    protected override void OnDestroy()
    {
        InGameEventListener.updateGameState -= UpdateGameState;

        base.OnDestroy();
    }

    /// <summary>
    /// The back button acts like Skip and ends the game.
    /// </summary>
    protected override void CheckDeviceBackButton() { if (ShouldTriggerBackButton(false)) Skip(); }

    void UpdateGameState(int p_gameState)
    {
        GameState gameState = (GameState)p_gameState;

        switch (gameState)
        {
            case GameState.Restart:
                NonMonoManager<GameMngr>.Instance.ResetExtraPitchPrice();
                break;
        }
    }

    public override void Open()
    {
        base.Open();
        m_txtPitchPrice.text = NonMonoManager<GameMngr>.Instance.GetExtraPitchPrice().ToString();
    }
    #region Button

    public void BuyExtraPitch()
    {
        // A balance exactly equal to the price is enough to buy. With too few bucks, a currency
        // confirmation is shown whose callback is OpenShop.
        if (NonMonoManager<GameMngr>.Instance.ExtraPitchPrice <= NonMonoManager<PlayerDataMngr>.Instance.Bucks)
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(NonMonoManager<GameMngr>.Instance.ExtraPitchPrice);
            // Sets the pitch counter to one below the maximum, which leaves one pitch to play.
            NonMonoManager<GameMngr>.Instance.CurrentPitch = NonMonoManager<GameMngr>.Instance.MaxPitch - 1; 
            NonMonoManager<ScoreMngr>.Instance.ClearScore();
            BaseEventListener<InGameEventListener>.Instance.ResetGame();
            Analytics.GameExtraPitch(NonMonoManager<GameMngr>.Instance.CurrentStage,
                NonMonoManager<GameMngr>.Instance.CurrentGamePerStage,
                NonMonoManager<GameMngr>.Instance .MaxPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches);
            Analytics.RecordTransaction(Analytics.TransactionType.PurchaseExtraPitch, "Pitch " + (NonMonoManager<GameMngr>.Instance.MaxPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches));
            Close();
        }
        else
        {
            Utilities.CurrencyConfirmation(true,OpenShop);
        }

    }

    public void Skip()
    {
        BaseCanvas<ContinueOverlay>.Instance.EndGame();
        Close();
    }
    #endregion

    public override void Close()
    {
        base.Close();
    }

    public void OpenShop()
    {
        // Auto-scrolls the shop and logs the source only when Utilities.OpenShop returns true.
        if (Utilities.OpenShop()) {
            BaseCanvas<ShopOverlay>.Instance.AutoScroll(true);
            Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.InsufficientCurrencyBuyPitch);
        }
    }
}
