/// <summary>
/// The multiplayer request CYVERAServer is busy with; REQUEST_IDLE when none.
/// </summary>
public enum ServerProcess
{
    REQUEST_IDLE = 0,
    REQUEST_SEND_CHALLENGE,
    REQUEST_RESPOND_TO_CHALLENGE,
    REQUEST_RETRIEVE_MULTIPLAYER_CHALLENGES,
}
