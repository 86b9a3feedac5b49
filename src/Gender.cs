/// <summary>
/// Lists three gender values with explicit underlying numbers 0, 1 and 2.
/// </summary>
public enum Gender
{
    Male = 0,

    Female = 1,
		
    Other = 2
}
