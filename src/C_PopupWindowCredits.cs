/// <summary>
/// Popup that uses only C_PopupWindow's showing, hiding and OK handling.
/// </summary>
public class C_PopupWindowCredits : C_PopupWindow {
}
