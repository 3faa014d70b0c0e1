/// <summary>
/// Numbers dialogs with explicit values 0 to 17 in an unbroken run, plus None at -1. Because every
/// value is written out, reordering members keeps their numbers.
/// </summary>
public enum DialogIndex {None = -1, BaseOK = 0, TutorialOK = 1, Confirmation = 2, BasicTutorial = 3, TutorialFinish = 4, PortalTutorialDialog = 5, 
	SweetToothTutorialDialog = 6, BubbleWizardTutorialDialog = 7, PirateWitchTutorialDialog = 8, SlotWheelTutorialDialog = 9, MagicGlobeTutorialDialog = 10,
		LoginFacebookDialog = 11, ShopDialog = 12, MoreStarsDialog = 13, IceCubeTutorialDialog = 14, RemoveAdSuggestionDialog = 15, CompletePackageDialog = 16, RateUsDialog = 17}
