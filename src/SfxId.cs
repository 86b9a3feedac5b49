/// <summary>
/// Sound ids for Sfx.Play, named after their Master Audio groups.
/// </summary>
public static class SfxId {
	public const string MushyEat = Sfx.Town.MushyEat;
	public const string StatsUp = Sfx.Jingle.StatsUp;
	public const string Swing = Sfx.UI.Swing;
}
