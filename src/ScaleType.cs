/// <summary>
/// Three fit modes: whole container (zero), container height, or container width.
/// </summary>
public enum ScaleType
{
    FitContainer = 0,
    FitContainerHeight,
    FitContainerWidth,
}
