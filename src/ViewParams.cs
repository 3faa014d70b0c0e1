/// <summary>
/// Base of the parameters a view can be set up with; ViewManager passes null.
/// </summary>
public class ViewParams
{
}
