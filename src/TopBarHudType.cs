/// <summary>
/// Eleven values, 0 to 10, for TopBarHud.ShowFor; StadiumSelectOverlay passes Transition.
/// </summary>
public enum TopBarHudType
{
    Title = 0,
    Home,
    ModeSelect,
    Shop,
    InGame,
    InGameOverlay,
    Pause,
    NoBack,
    Transition,
    Loading,
    Stack,
}
