using System.Collections.Generic;
using FileHelpers;

/// <summary>
/// A config table read with FileHelpers from tab-separated text that starts with a header line.
/// BeginLoadAppend starts an empty table, each LoadFromString appends the records of one text, and
/// EndLoadAppend indexes them by key; a later record with the same key wins the lookup.
/// </summary>
public abstract class ConfigTable<TKey, TRecord> where TRecord : class
{
	private readonly FileHelperEngine<TRecord> engine = new FileHelperEngine<TRecord>();
	private readonly Dictionary<TKey, TRecord> index = new Dictionary<TKey, TRecord>();
	public readonly List<TRecord> records = new List<TRecord>();

	public int count
	{
		get
		{
			return records.Count;
		}
	}

	public void BeginLoadAppend()
	{
		records.Clear();
		index.Clear();
	}

	public void LoadFromString(string text)
	{
		records.AddRange(engine.ReadString(text));
	}

	public void EndLoadAppend()
	{
		foreach (TRecord record in records)
		{
			index[KeyOf(record)] = record;
		}
	}

	protected abstract TKey KeyOf(TRecord record);

	/// <summary>
	/// Null when no record has the key.
	/// </summary>
	protected TRecord Find(TKey key)
	{
		TRecord record;
		index.TryGetValue(key, out record);
		return record;
	}
}
