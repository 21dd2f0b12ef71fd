/// <summary>
/// Pre-game (cards and boosts) tutorial steps, persisted as the "CardsBoostsTutorial" page. The
/// manager advances by adding 1, so the steps are consecutive; names sharing a value are the same
/// page seen from another screen. Steps from Ongoing on mean onboarding is done; 14 is the page
/// written for a finished tutorial.
/// </summary>
public enum CardsBoostsTutorialSteps
{
    None = -1,
    PopupAwardThousandCoins = 0,
    ArrowPackShop,
    PopupOpenPackShop,
    openShopCards = PopupOpenPackShop,
    ArrowRookiePack,
    OpenCardPack = ArrowRookiePack,
    PopupEquipCard,
    ArrowEquipCard,
    ArrowPopupStats,
    CollectCardsWindow = ArrowPopupStats,
    PopupAddBoost,
    ArrowAddBoost,
    ArrowHeavyHitter,
    PopupBoostInstruction,
    PopupGoodLuck,
    ArrowPlay,
    EXIT_GAME,
    Ongoing = EXIT_GAME,
    End,
}
