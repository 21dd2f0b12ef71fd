/// <summary>
/// Two multiplayer challenge directions, incoming as zero and outgoing as one.
/// </summary>
public enum MultiplayerChallengeType
{
    eTYPE_Incoming = 0,
    eTYPE_Outgoing,
}
