/// <summary>
/// Sorting layers, Default 0 through UI 4 in declaration order.
/// </summary>
public enum SortingLayer {Default = 0, Template, Text, Effect, UI}
