/// <summary>
/// Base of the parameters DialogManager.Show hands to a dialog's Setup; each dialog casts it to
/// its own type.
/// </summary>
public class DialogParams
{
}
