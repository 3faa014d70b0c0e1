using UnityEngine;

/// <summary>
/// The developer's test scene of TestGenerateSudoku (no scene name in src; opened with --scene).
/// </summary>
public static class TestScene
{
	public static void Build()
	{
		HomeScene.Cameras();
	}
}
