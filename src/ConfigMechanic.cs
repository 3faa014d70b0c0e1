/// <summary>
/// The mechanic table, keyed by the same level ids as the board table.
/// </summary>
public class ConfigMechanic : ConfigTable<int, ConfigMechanicRecord>
{
	protected override int KeyOf(ConfigMechanicRecord record)
	{
		return record.id;
	}

	public ConfigMechanicRecord GetConfigMechanicByID(int id)
	{
		return Find(id);
	}
}
