using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The developer's test scene of TestGenerateSudoku (no scene name in src; opened with --scene).
/// It solves an empty 6 × 6 board with six jigsaw regions on start and shows the grid as NGUI
/// labels named "x:y" under TestGenerateSudoku/Result (the candidate lists under SampleSpace).
/// </summary>
public static class TestScene
{
	/// <summary>The regions, as "x,y" cells joined by '+', regions by '|'.</summary>
	private const string Regions = "1,1+2,1+3,1+4,1+5,1+5,2|5,3+5,4+5,5+4,5+3,5+2,5|1,5+0,5+0,4+1,4+2,4+3,4"
		+ "|4,4+4,3+4,2+3,2+3,3+2,3|2,2+1,2+1,3+0,3+0,2+0,1|0,0+1,0+2,0+3,0+4,0+5,0";

	public static void Build()
	{
		HomeScene.Cameras();
		// The prefabs it instantiates: a result label, and a cell of six candidate labels.
		UILabel label = Make.Label(null, "Label");
		GameObject space = Make.Go("SampleSpace");
		for (int k = 0; k < 6; k++)
		{
			Make.Label(space.transform, "Candidate" + k);
		}
		Engine.MarkAsset(label.gameObject);
		Engine.MarkAsset(space);

		GameObject root = Make.Go("TestGenerateSudoku");
		Make.Go("Result", root.transform);
		Make.Go("SampleSpace", root.transform);
		root.Add<TestGenerateSudoku>(t =>
		{
			t.WHScreen = new Vector2(720, 1280);
			t.WHTitle = new Vector2(100, 100);
			t.deepCount = 10000;
			t.label = label;
			t.sampleSpace = space.transform;
			List<int>[] columns = new List<int>[6];
			for (int i = 0; i < 6; i++)
			{
				columns[i] = new List<int> { 0, 0, 0, 0, 0, 0 };
			}
			t.column1 = columns[0];
			t.column2 = columns[1];
			t.column3 = columns[2];
			t.column4 = columns[3];
			t.column5 = columns[4];
			t.column6 = columns[5];
			List<Location>[] rules = new List<Location>[6];
			string[] regions = Regions.Split('|');
			for (int i = 0; i < 6; i++)
			{
				rules[i] = new List<Location>();
				foreach (string cell in regions[i].Split('+'))
				{
					string[] xy = cell.Split(',');
					rules[i].Add(new Location { x = int.Parse(xy[0]), y = int.Parse(xy[1]) });
				}
			}
			t.uniqueRule1 = rules[0];
			t.uniqueRule2 = rules[1];
			t.uniqueRule3 = rules[2];
			t.uniqueRule4 = rules[3];
			t.uniqueRule5 = rules[4];
			t.uniqueRule6 = rules[5];
		});
	}
}
