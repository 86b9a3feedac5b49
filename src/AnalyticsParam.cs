/// <summary>
/// Holds three analytics parameter keys, each a string equal to its own name.
/// </summary>
public static class AnalyticsParam
{
	public const string DynamicId = "DynamicId";
	public const string StaticId = "StaticId";
	public const string Value = "Value";
}
