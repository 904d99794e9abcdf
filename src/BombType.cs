/// <summary>
/// Kinds of bomb, with NULL as the first (zero) value.
/// </summary>
public enum BombType {
	NULL,
	DYNAMITE,
	BOMB,
	POWDER
}
