/*
 * Checks the saved progress rules directly on bare components, without starting any scenes. Story
 * stars keep the better result and open exactly one level ahead. Packs unlock once the star total
 * reaches the threshold. Experience levels follow fixed score thresholds.
 */
using UnityEngine;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void SaveStoryLevelKeepsTheBetterResultAndUnlocksOneLevel()
	{
		// Resets the engine and puts PlayerPrefs back in memory, so no saved progress from an
		// earlier test is read.
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		// Before any save, level 1 reads 0 stars (open but unplayed) and level 2 reads -1
		// (locked).
		Assert.Equal(0, data.GetStarStoryLevel(GameMechanic.Classic, 1));
		Assert.Equal(-1, data.GetStarStoryLevel(GameMechanic.Classic, 2));

		data.SaveStoryLevel(GameMechanic.Classic, 1, 3);
		// A later, worse result of 1 star must not replace the 3 already saved.
		data.SaveStoryLevel(GameMechanic.Classic, 1, 1);
		Assert.Equal(3, data.GetStarStoryLevel(GameMechanic.Classic, 1));
		// Saving level 1 opens level 2 at 0 stars, but level 3 stays locked: one save opens only
		// the next level.
		Assert.Equal(0, data.GetStarStoryLevel(GameMechanic.Classic, 2));
		Assert.Equal(-1, data.GetStarStoryLevel(GameMechanic.Classic, 3));

		data.SaveStoryLevel(GameMechanic.Classic, 2, 2);
		// Three levels count: levels 1 and 2 were saved, and level 3 was opened at 0 stars. The
		// total is 3 + 2 = 5 stars. SweetTooth counts 1 with nothing saved, because its first
		// level is open.
		Assert.Equal(3, data.PlayedLevelNumberOfMechanic(GameMechanic.Classic));
		Assert.Equal(5, data.TotalStars);
		Assert.Equal(1, data.PlayedLevelNumberOfMechanic(GameMechanic.SweetTooth));

		data.SaveStoryLevelScore(GameMechanic.Classic, 1, 300);
		// As with stars, a lower score of 100 leaves the best at 300.
		data.SaveStoryLevelScore(GameMechanic.Classic, 1, 100);
		Assert.Equal(300, data.GetStoryLevelBestScore(GameMechanic.Classic, 1));
	}

	[Fact]
	public void PacksUnlockAtTheirStarThresholds()
	{
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		World.Add<ConfigDataManager>();
		// One engine step runs after both components exist and before the threshold is read.
		Engine.Step();
		int needed = data.StarNumberToUnlockMechanic(GameMechanic.SweetTooth);
		Assert.True(needed > 0);
		Assert.True(data.UnlockStatusOfMechanic(GameMechanic.Classic));
		Assert.False(data.UnlockStatusOfMechanic(GameMechanic.SweetTooth));
		// This saves 3 stars on levels 1 through ceil(needed/3). For example, needed = 10 runs
		// levels 1 to 4 (4*3 = 12 <= 12) for 12 stars, and stops at 5 (15 > 12).
		for (int level = 1; level * 3 <= needed + 2; level++)
		{
			data.SaveStoryLevel(GameMechanic.Classic, level, 3);
		}
		Assert.True(data.TotalStars >= needed);
		Assert.True(data.UnlockStatusOfMechanic(GameMechanic.SweetTooth));
		// The same total must stay below PirateWitch's threshold.
		Assert.False(data.UnlockStatusOfMechanic(GameMechanic.PirateWitch));
	}

	[Fact]
	public void ExperienceLevelsFollowTheThresholds()
	{
		World.Fresh();
		// Each asserted threshold is 2.1 times the one before. The score lookups check the edges:
		// 999 is still level 0, 1000 is level 1, 2099 is still level 1, and 3100 is level 2.
		Assert.Equal(1000, ExperienceManager.ExpAtLevel(1));
		Assert.Equal(2100, ExperienceManager.ExpAtLevel(2));
		Assert.Equal(4410, ExperienceManager.ExpAtLevel(3));
		Assert.Equal(0, ExperienceManager.ExpLevelWithScore(999));
		Assert.Equal(1, ExperienceManager.ExpLevelWithScore(1000));
		Assert.Equal(2, ExperienceManager.ExpLevelWithScore(3100));
		Assert.Equal(1, ExperienceManager.ExpLevelWithScore(2099));
	}
}
