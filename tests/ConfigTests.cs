/*
 * Loads the shipped config tables through ConfigManager and checks their row counts and lookups by
 * id and key. It also checks that LocalizationManager.StringForKey follows the chosen language.
 */
using Xunit;

public class ConfigTests
{
	[Fact]
	public void ShippedTablesLoadAndAnswerLookups()
	{
		World.Fresh();
		Singleton<ConfigManager>.instance.Init();
		// Both the level and mechanic tables hold 200 rows, so id 201 is past the end and looks up
		// as null.
		Assert.Equal(200, ConfigManager.configMap.count);
		Assert.Equal(200, ConfigManager.configMechanic.count);
		Assert.True(ConfigManager.configEpisode.count >= 7);
		ConfigMapRecord level = ConfigManager.configMap.GetConfigBoardRecordByID(31);
		Assert.Equal(31, level.id);
		// For level 31, size holds two comma-separated parts and hintNum holds five.
		Assert.Equal(2, level.size.Split(',').Length);
		Assert.Equal(5, level.hintNum.Split(',').Length);
		Assert.Equal(5, ConfigManager.configMechanic.GetConfigMechanicByID(10).portal.Split(',').Length);
		Assert.Equal(3, ConfigManager.configEpisode.GetEpisodeRecordByID(3).id);
		Assert.NotNull(ConfigManager.configLocalization.GetLocalizationRecordByKey("Stage"));
		Assert.Null(ConfigManager.configLocalization.GetLocalizationRecordByKey("no such key"));
		Assert.Null(ConfigManager.configMap.GetConfigBoardRecordByID(201));
	}

	[Fact]
	public void StringForKeyFollowsTheChosenLanguage()
	{
		World.Fresh();
		LocalizationManager localization = World.Add<LocalizationManager>();
		localization.chosenLanguage = LanguageType.English;
		Assert.Equal("Stage", LocalizationManager.StringForKey("Stage"));
		localization.chosenLanguage = LanguageType.German;
		string german = LocalizationManager.StringForKey("Stage");
		Assert.False(string.IsNullOrEmpty(german));
		Assert.NotEqual("Stage", german);
		// A key with no record comes back unchanged, here while German is chosen.
		Assert.Equal("Nothing like this", LocalizationManager.StringForKey("Nothing like this"));
	}
}
