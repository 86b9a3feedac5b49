/// <summary>
/// Lists hair color choices as numbered shades per hue, from Blond1 to Pink5.
/// </summary>
public enum HairColor
{
	Blond1,
	Blond2,
	Blond3,
	Brown1,
	Brown2,
	Brown3,
	Brown4,
	White,
	Grey1,
	Grey2,
	Black,
	Blue1,
	Blue2,
	Blue3,
	Blue4,
	Blue5,
	Green1,
	Green2,
	Green3,
	Green4,
	Red1,
	Red2,
	Red3,
	Red4,
	Red5,
	Pink1,
	Pink2,
	Pink3,
	Pink4,
	Pink5

}
