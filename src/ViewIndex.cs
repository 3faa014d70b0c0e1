/// <summary>
/// View indexes with explicit values 0 to 13 in an unbroken run, plus None at -1.
/// </summary>
public enum ViewIndex {None = -1, EmptyView = 0, VictoryView = 1, HomeView = 2, GameOver = 3, PauseView = 4, ConfigView = 5, ShopView = 6, 
	RankingView = 7, InviteFriendView = 8, TutorialView = 9, LevelPackageView = 10, OutOfStarView = 11,
	ChangeLanguageView = 12, LevelUpCongratsView = 13}
