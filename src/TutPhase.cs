/// <summary>
/// Pre-game tutorial pages, numbered as CardsBoostsTutorialSteps.
/// </summary>
public enum TutPhase
{
    /// <summary>
    /// The closing notice that sends the player into the game.
    /// </summary>
    PreGameNotice_Suggestion = (int)CardsBoostsTutorialSteps.PopupGoodLuck,
}
