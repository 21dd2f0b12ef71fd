/// <summary>
/// Lists the challenge statuses, with pending as the default.
/// </summary>
public class ChallengePlayer 
{
	public enum Status
	{
		CS_Pending  = 0,
		CS_Completed 	= 1,
		CS_Aborted  	= 2,
        CS_Declined     = 3,
        CS_Accepted     = 4,
        CS_Invalid      = 5,
		CS_Default 		= CS_Pending,
	}
}
