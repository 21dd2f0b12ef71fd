/// <summary>
/// Single-player tutorial clips; the value is the number of consecutive pages
/// TutorialOverlay.Open shows from the saved page.
/// </summary>
public enum TUTORIAL_CLIP
{
    SINGLE_SLIDER = 1,
    SINGLE_REDBLOCK = 2,
}
