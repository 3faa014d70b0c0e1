/// <summary>
/// Three platform values, numbered 0 to 2 in declaration order.
/// </summary>
public enum Platform {ios, ad, fb}
