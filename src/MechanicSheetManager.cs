/// <summary>
/// Level counts of the mechanics: 200 levels in Classic, 160 in each other mechanic.
/// </summary>
public static class MechanicSheetManager
{
	public const int MAX_LEVEL_FOR_NORMAL_MECHANIC = GameConfig.LEVEL_NUMBER_EACH_MECHANIC;
	public const int MAX_LEVEL_FOR_CLASSIC_MECHANIC = GameConfig.LEVEL_NUMBER_OF_CLASSIC_MECHANIC;
}
