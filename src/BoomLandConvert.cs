/// <summary>
/// Converts between the bomb menu's button types and the bomb types; anything else gives NULL.
/// </summary>
public class BoomLandConvert
{
	public static BombType convert(ButtonType type)
	{
		switch (type)
		{
			case ButtonType.DYNAMITE:
				return BombType.DYNAMITE;
			case ButtonType.BOMB:
				return BombType.BOMB;
			case ButtonType.POWDER:
				return BombType.POWDER;
		}
		return BombType.NULL;
	}

	public static ButtonType convert(BombType type)
	{
		switch (type)
		{
			case BombType.DYNAMITE:
				return ButtonType.DYNAMITE;
			case BombType.BOMB:
				return ButtonType.BOMB;
			case BombType.POWDER:
				return ButtonType.POWDER;
		}
		return ButtonType.NULL;
	}
}
