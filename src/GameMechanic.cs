/// <summary>
/// Game mechanics; None is 0 and the rest count up to RandomMode at 9.
/// </summary>
public enum GameMechanic {None = 0, Classic, Portal, SweetTooth, MagicBubble, MagicGlobe, PirateWitch, SlotWheel, Tutorial, RandomMode}
