using System.Collections.Generic;

/// <summary>
/// A gift bundle from the server: its id, name, message and the gifts it holds.
/// </summary>
public class Bundle
{
    public int id;
    public string bundleName;
    public string message;
    public List<Gift> gifts;
}
