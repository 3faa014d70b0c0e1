using FileHelpers;

/// <summary>
/// One episode (pack) of Config/ConfigEpisode.txt; ids run from 1 without gaps.
/// </summary>
[DelimitedRecord("\t"), IgnoreFirst(1), IgnoreEmptyLines]
public class ConfigEpisodeRecord
{
	public int id;
	public string name;
	public string description;
}
