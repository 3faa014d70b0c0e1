/// <summary>
/// Colors valued 1 to 6 and None -1, so 0 has no member.
/// </summary>
public enum UniqueType {None = -1, Orange = 1, Green = 2, Blue = 3, Yellow = 4, Purple = 5, Red = 6}
