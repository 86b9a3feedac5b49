/// <summary>
/// Holds the layer names as string constants. Const values are copied into each caller at compile
/// time, so callers must be rebuilt after any value changes. Case and the spaces in names such as
/// "hero top" are part of each value.
/// </summary>
public static class LayersId {
    public const string Background = "background";
    public const string Targets = "targets";
    public const string Fighters = "fighters";
    public const string UI = "UI";
    public const string Particles0 = "particles0";
    public const string Particles1 = "particles1";
    public const string Projectiles = "projectiles";
    public const string Particles2 = "particles2";
    public const string HeroTop = "hero top";
    public const string AgentTop = "agent top";
    public const string Particles3 = "particles3";
    public const string UITop = "UI top";
    public const string Particles4 = "particles4";
    public const string UIOverlay = "UI overlay";
}
