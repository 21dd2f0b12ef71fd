/// <summary>
/// Index of the server status strings {"pending", "completed", "cancelled", "declined", "accepted"}.
/// </summary>
public enum MultiplayerChallengeStatusType
{
    eSTATUS_INVALID = -1,
    eSTATUS_PENDING = 0,
    eSTATUS_COMPLETED,
    eSTATUS_ABORTED,
    eSTATUS_DECLINED,
    eSTATUS_ACCEPTED,
}
