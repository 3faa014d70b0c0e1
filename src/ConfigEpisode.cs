/// <summary>
/// The episode table.
/// </summary>
public class ConfigEpisode : ConfigTable<int, ConfigEpisodeRecord>
{
	protected override int KeyOf(ConfigEpisodeRecord record)
	{
		return record.id;
	}

	/// <summary>
	/// Null when no episode has that id; of duplicate ids, the last loaded record wins.
	/// </summary>
	public ConfigEpisodeRecord GetEpisodeRecordByID(int id)
	{
		return Find(id);
	}
}
