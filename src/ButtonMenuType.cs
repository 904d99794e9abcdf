/// <summary>
/// Kinds of menu button; BOMB_BUTTON is the only member, with value 0.
/// </summary>
public enum ButtonMenuType {
	BOMB_BUTTON
}
