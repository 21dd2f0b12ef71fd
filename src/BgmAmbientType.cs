/// <summary>
/// Indexes the music list of BgmGameMngr.
/// </summary>
public enum BgmAmbientType
{
    None = 0,
    Stadium,
}
