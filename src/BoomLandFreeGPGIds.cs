/// <summary>
/// Holds ten compile-time string constants, one per achievement or leaderboard, each found by its
/// field name. Because they are const, each value is copied into the code that reads it at compile
/// time. Changing a value therefore means recompiling every assembly that uses it.
/// </summary>
public static class BoomLandFreeGPGIds { 
	public const string achievement_fast_man = "YOUR_ACHIEVEMENT_FAST_MAN_ID" ;
	public const string achievement_rock_block_smasher = "YOUR_ACHIEVEMENT_ROCK_BLOCK_SMASHER_ID" ;
	public const string achievement_levels_in_a_row = "YOUR_ACHIEVEMENT_LEVELS_IN_A_ROW_ID" ;
	public const string achievement_glass_block_smasher = "YOUR_ACHIEVEMENT_GLASS_BLOCK_SMASHER_ID" ;
	public const string achievement_combo_master = "YOUR_ACHIEVEMENT_COMBO_MASTER_ID" ;
	public const string achievement_500_bombs = "YOUR_ACHIEVEMENT_500_BOMBS_ID" ;
	public const string leaderboard_best_players = "YOUR_LEADERBOARD_BEST_PLAYERS_ID" ;
	public const string achievement_combo_master_ii = "YOUR_ACHIEVEMENT_COMBO_MASTER_II_ID" ;
	public const string achievement_game_complete = "YOUR_ACHIEVEMENT_GAME_COMPLETE_ID" ;
	public const string achievement_100_bombs = "YOUR_ACHIEVEMENT_100_BOMBS_ID" ;
}
