using FileHelpers;

/// <summary>
/// One text of Config/ConfigLocalization.txt: the key callers pass (the English source text) and
/// one column per LanguageType.
/// </summary>
[DelimitedRecord("\t"), IgnoreFirst(1), IgnoreEmptyLines]
public class ConfigLocalizationRecord
{
	public string key;
	public string english;
	public string portugese;
	public string japanese;
	public string chinese;
	public string spanish;
	public string russian;
	public string korean;
	public string italian;
	public string german;
	public string french;
	public string vietnamese;
}
