/// <summary>
/// A script with text of its own to refresh after a language change; the "LoadText" broadcast
/// reaches it.
/// </summary>
public interface ILocalizable {
	void LoadText();
}
