/// <summary>
/// Languages with explicit values; None is 0, the rest run 1 to 11.
/// </summary>
public enum LanguageType 
{
	None = 0,
	English = 1,
	Portugese = 2,
	Japanese = 3,
	Chinese = 4,
	Spanish = 5,
	Russian = 6,
	Korean = 7,
	Italian = 8,
	German = 9,
	French = 10,
	Vietnamese = 11
}
