/// <summary>
/// Six values numbered 0 to 5, from EGT_NEXT_PITCH to EGT_MULTIPLAYER, in declaration order.
/// </summary>
public enum EndGameType
{
    EGT_NEXT_PITCH = 0,
    EGT_NEXT_GAME,
    EGT_NEXT_STAGE,
    EGT_END_GAME,
    EGT_LOSE_GAME,
    EGT_MULTIPLAYER,
}
