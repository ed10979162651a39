/// <summary>
/// A panel opened over the menu or game that the back key can close. Panels register with
/// DialogManager when shown and unregister when hidden.
/// </summary>
public interface SecondaryDialog {
	void closeDialog();
}
