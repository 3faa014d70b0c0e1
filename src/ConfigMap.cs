/// <summary>
/// The board table, one record per level id.
/// </summary>
public class ConfigMap : ConfigTable<int, ConfigMapRecord>
{
	protected override int KeyOf(ConfigMapRecord record)
	{
		return record.id;
	}

	public ConfigMapRecord GetConfigBoardRecordByID(int id)
	{
		return Find(id);
	}
}
