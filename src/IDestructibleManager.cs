/// <summary>
/// A manager that can be torn down.
/// </summary>
public interface IDestructibleManager
{
    void Destroy();
}
