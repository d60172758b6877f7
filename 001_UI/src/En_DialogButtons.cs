/// <summary>
/// The button a dialog was closed with (DialogBase.Ev_Buttons). Hardware back and the OK-only
/// dialog report CANCELED.
/// </summary>
public enum En_DialogButtons
{
    CANCELED,
    NEGATIVE,
    POSITIVE
}
