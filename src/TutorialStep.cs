/// <summary>
/// In-game tutorial page numbers (1-based, as TutorialOverlay counts them).
/// </summary>
public enum TutorialStep
{
    SwipeHomeRun = 5,
    SwipeHomeRunAgain = 6,
    BuySomething = 10,
}
