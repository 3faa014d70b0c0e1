/*
 * Checks TileManager's board generation and the background region-rule generator against sudoku
 * rules. AssertSolved is the shared check, also used by LevelTests. It takes accessors for a
 * cell's value and region, so it works both on the SudokuTile lists returned here and on the live
 * ResultTile board. Each test starts from World.Fresh and adds the components it needs. It then
 * sets DataManager's mechanic, chosen level and that level's config record before calling the
 * generator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>Every row, column and region of the solution holds 1..N once.</summary>
	internal static void AssertSolved(int size, System.Func<int, int, int> value, System.Func<int, int, int> region)
	{
		// Each group's values are sorted and compared with 1..size, so a missing or repeated value
		// fails. For example, with size 3, values 2,3,1 sort to 1,2,3 and pass, while 2,2,1 sort
		// to 1,2,2 and fail.
		List<int> all = Enumerable.Range(1, size).ToList();
		for (int i = 0; i < size; i++)
		{
			// This line holds the first index at i and varies the second. The next line swaps the
			// indexes, so both directions of lines are checked.
			Assert.Equal(all, Enumerable.Range(0, size).Select(j => value(i, j)).OrderBy(v => v));
			Assert.Equal(all, Enumerable.Range(0, size).Select(j => value(j, i)).OrderBy(v => v));
		}
		// Every cell of the board: k from 0 to size²-1 is split into k / size and k % size. For
		// example, size 4 and k = 6 give (1, 2).
		IEnumerable<(int x, int y)> cells = Enumerable.Range(0, size * size).Select(k => (k / size, k % size));
		// Cells are grouped by whatever id the region accessor returns, and each group must also
		// hold 1..size exactly once.
		foreach (IGrouping<int, (int x, int y)> group in cells.GroupBy(c => region(c.x, c.y)))
		{
			Assert.Equal(all, group.Select(c => value(c.x, c.y)).OrderBy(v => v));
		}
		Assert.Equal(size, cells.Select(c => region(c.x, c.y)).Distinct().Count());
	}

	/// <summary>TileManager's board for the chosen level: its solution, regions and hints.</summary>
	static List<List<SudokuTile>> GenerateNextLevel(TileManager tiles)
	{
		// GenerateNextLevel is non-public, so it is found by name with instance and non-public
		// flags and invoked with no arguments. If it is renamed, GetMethod returns null and the
		// call throws.
		return (List<List<SudokuTile>>)typeof(TileManager)
			.GetMethod("GenerateNextLevel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tiles, null);
	}

	/// <summary>
	/// Each row pairs a level with the board size its config record must give; the size is asserted
	/// before the board is generated.
	/// </summary>
	[Theory]
	[InlineData(1, 3)]
	[InlineData(6, 4)]
	[InlineData(31, 5)]
	[InlineData(91, 6)]
	public void GenerateNextLevelSolvesTheLevelsBoard(int level, int size)
	{
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		TileManager tiles = World.Add<TileManager>();
		data.curMechanic = GameMechanic.Classic;
		data.curLevelChoose = level;
		data.curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(level);
		Assert.Equal(size, data.currentBoardSize);

		List<List<SudokuTile>> board = GenerateNextLevel(tiles);

		Assert.Equal(size, board.Count);
		AssertSolved(size, (x, y) => board[x][y].value, (x, y) => (int)board[x][y].uniqueType);
		// Filled cells are the hints, and there must be at least the level's hint count.
		Assert.True(board.SelectMany(row => row).Count(t => t.isFill) >= data.currentLevelHintNum);
	}

	[Fact]
	public void GenerateNextLevelSolvesEveryBoardOfABackgroundRule()
	{
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		TileManager tiles = World.Add<TileManager>();
		data.curMechanic = GameMechanic.SweetTooth;
		data.curLevelChoose = 31;
		data.curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(31);
		// A 5 x 5 layout of the background generator, saved for this level and the next.
		string rule = "3,1+4,1+4,2+4,3+4,4|3,4+2,4+1,4+0,4+0,3|1,3+2,3+3,3+3,2+2,2|1,2+0,2+0,1+0,0+1,0|1,1+2,1+2,0+3,0+4,0";
		data.SaveStoryLevelRule(GameMechanic.SweetTooth, 31, rule);
		data.SaveStoryLevelRule(GameMechanic.SweetTooth, 32, rule);
		// Thirty generations in a row on the same TileManager, each checked on its own; any board
		// that breaks a line or region fails.
		for (int i = 0; i < 30; i++)
		{
			List<List<SudokuTile>> board = GenerateNextLevel(tiles);
			AssertSolved(5, (x, y) => board[x][y].value, (x, y) => (int)board[x][y].uniqueType);
		}
	}

	[Fact]
	public void BackgroundRuleGeneratorSavesAPartitionOfTheNextBoard()
	{
		World.Fresh();
		DataManager data = World.Add<DataManager>();
		data.curMechanic = GameMechanic.SweetTooth;
		// The generator is an enumerator, run as a coroutine on DataManager. For arguments 7 and
		// 5, its result is expected under the SweetTooth key for level 7.
		data.StartCoroutine(Singleton<UniqueRuleGenerator>.instance.RunAlgorithmWithSize(7, 5));
		string key = "SweetTooth_storyLevelRule7";
		// Polls for up to 60 seconds of wall time. Each pass advances the engine by 2 seconds and
		// sleeps 50 ms, and polling stops as soon as the key exists.
		System.DateTime end = System.DateTime.Now.AddSeconds(60);
		while (!PlayerPrefs.HasKey(key) && System.DateTime.Now < end)
		{
			Engine.Run(2f);
			System.Threading.Thread.Sleep(50);
		}
		// The saved string splits regions by '|', cells by '+' and coordinates by ','. Five
		// regions of five cells, with 25 distinct cells all in 0..4, form a partition of the 5 x 5
		// board.
		string[] regions = PlayerPrefs.GetString(key).Split('|');
		Assert.Equal(5, regions.Length);
		List<string> cells = regions.SelectMany(r => r.Split('+')).ToList();
		Assert.Equal(25, cells.Distinct().Count());
		Assert.All(regions, r => Assert.Equal(5, r.Split('+').Length));
		Assert.All(cells, c => Assert.True(c.Split(',').All(v => int.Parse(v) >= 0 && int.Parse(v) < 5)));
	}
}
