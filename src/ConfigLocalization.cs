/// <summary>
/// The localization table, keyed by the text callers pass to LocalizationManager.StringForKey.
/// </summary>
public class ConfigLocalization : ConfigTable<string, ConfigLocalizationRecord>
{
	protected override string KeyOf(ConfigLocalizationRecord record)
	{
		return record.key;
	}

	/// <summary>
	/// Null for an unknown key, so StringForKey can fall back to the key itself.
	/// </summary>
	public ConfigLocalizationRecord GetLocalizationRecordByKey(string key)
	{
		return Find(key);
	}
}
