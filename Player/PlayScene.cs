using UnityEngine;

/// <summary>
/// The "Play" scene, made afresh with each load: the level's managers, the board, the candy bar,
/// the characters and the in-level menu; and the prefabs that play instantiates.
/// </summary>
public static class PlayScene
{
	public static void Build()
	{
		HomeScene.Cameras();
	}

	public static void Prefabs()
	{
	}
}
