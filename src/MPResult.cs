/// <summary>
/// The sign of the score difference against the opponent.
/// </summary>
public enum MPResult
{
    Lose = -1,
    Draw = 0,
    Win = 1,
}
