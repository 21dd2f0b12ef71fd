/// <summary>
/// Two values: IDLE, the zero default, and BUSY at 1.
/// </summary>
public enum ServerStatus
{
    IDLE = 0,
    BUSY,
}
