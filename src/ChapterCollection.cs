/// <summary>
/// Chapters of the test level-data generator, whose values it sends as pack ids (1 upwards, as
/// GameMechanic's); it walks China to Mayan and skips Japanese and Roman.
/// </summary>
public enum ChapterCollection
{
	ChinaChapter = 1,
	JapaneseChapter,
	RomanChapter,
	MayanChapter
}
