/// <summary>
/// Names are the particle prefab names under Prefabs/Particles. BuildingWindows plays the raw
/// values 9 and 10, the two glass effects.
/// </summary>
public enum PfxImpactType
{
    None = 0,
    ImpactCoins,
    Dust,
    BallDust,
    Destruction01,
    DestructionMedium,
    Leaves,
    LeavesBlossom,
    Sparkles,
    Glass = 9,
    GlassBig = 10,
    Sparks,
    UfoGlass,
    UfoLightsDestroyed,
}
