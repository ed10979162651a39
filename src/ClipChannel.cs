/// <summary>
/// Dedicated AudioManager channel numbers named by the code; kept clear of the numbered channels
/// 0, 1, 2, 11, 101 and 102.
/// </summary>
public enum ClipChannel {
	SFX_BUTTON_02 = 202
}
