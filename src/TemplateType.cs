/// <summary>
/// Template kinds: Ice 0, Rock 1, and None at -1.
/// </summary>
public enum TemplateType 
{
	None = -1,
	Ice = 0,
	Rock = 1
}
