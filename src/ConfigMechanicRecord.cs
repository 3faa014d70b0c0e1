using FileHelpers;

/// <summary>
/// The helpers of one level (Config/ConfigMechanic.txt). portal, iceCube and magicGlobe hold five
/// comma-separated entries for Classic, SweetTooth, MagicBubble, PirateWitch and SlotWheel, "0|0"
/// meaning none: portal "mode|superPortalCount", iceCube one '|' part of moves-to-thaw per ice
/// block, magicGlobe "count|distance". sweetTooth is the candy count to feed ("0" for none),
/// magicBubble the bubble count, pirateWitch the hint count, and slotWheel above 0 picks the
/// three-slot wheel.
/// </summary>
[DelimitedRecord("\t"), IgnoreFirst(1), IgnoreEmptyLines]
public class ConfigMechanicRecord
{
	public int id;
	public string portal;
	public string iceCube;
	public string magicGlobe;
	public string sweetTooth;
	public int magicBubble;
	public int pirateWitch;
	public int slotWheel;
}
