/// <summary>
/// SYNC_DATA_NULL is the zero default; SYNC_DATA_TO_SERVER is 1, SYNC_DATA_FROM_SERVER 2.
/// </summary>
public enum SyncType
{
    SYNC_DATA_NULL = 0,
    SYNC_DATA_TO_SERVER,
    SYNC_DATA_FROM_SERVER,
}
