using FileHelpers;

/// <summary>
/// One level of the board table (Config/ConfigBoard.txt). The first seven columns are the ones
/// ConfigView writes in its header; nextSize, hintNum and classicMode follow and may be missing.
/// Sizes and flags are "classicValue,otherValue": Classic reads the first, the other modes the
/// second. hintNum is "classic,sweetTooth,magicBubble,pirateWitch,slotWheel".
/// configStringResult is the region layout for the second size, "x,y+x,y+...|...".
/// </summary>
[DelimitedRecord("\t"), IgnoreFirst(1), IgnoreEmptyLines]
public class ConfigMapRecord
{
	public int id;
	public string size;
	public float scale;
	public int move;
	public int move3Star;
	public int move2Star;
	public string configStringResult;
	[FieldOptional]
	public string nextSize;
	[FieldOptional]
	public string hintNum;
	[FieldOptional]
	public string classicMode;
}
