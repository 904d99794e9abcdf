/// <summary>
/// Play Games achievement and leaderboard ids. Being const, each value is compiled into its call
/// sites, so changing one needs those callers rebuilt.
/// </summary>
public static class BoomLandGPGIds { 
	public const string achievement_fast_man = "YOUR_ACHIEVEMENT_FAST_MAN_ID" ;
	/// <summary>
	/// leaderboard_best_players is the only leaderboard id; every other constant here names an
	/// achievement.
	/// </summary>
	public const string leaderboard_best_players = "YOUR_LEADERBOARD_BEST_PLAYERS_ID" ;
	public const string achievement_100_stars = "YOUR_ACHIEVEMENT_100_STARS_ID" ;
	public const string achievement_200_stars = "YOUR_ACHIEVEMENT_200_STARS_ID" ;
	public const string achievement_100_bombs = "YOUR_ACHIEVEMENT_100_BOMBS_ID" ;
	public const string achievement_combo_master_i = "YOUR_ACHIEVEMENT_COMBO_MASTER_I_ID" ;
	public const string achievement_glass_block_smasher_i = "YOUR_ACHIEVEMENT_GLASS_BLOCK_SMASHER_I_ID" ;
	public const string achievement_glass_block_smasher_ii = "YOUR_ACHIEVEMENT_GLASS_BLOCK_SMASHER_II_ID" ;
	public const string achievement_rock_block_smasher_i = "YOUR_ACHIEVEMENT_ROCK_BLOCK_SMASHER_I_ID" ;
	public const string achievement_rock_block_smasher_ii = "YOUR_ACHIEVEMENT_ROCK_BLOCK_SMASHER_II_ID" ;
	public const string achievement_500_bombs = "YOUR_ACHIEVEMENT_500_BOMBS_ID" ;
	public const string achievement_1000_bombs = "YOUR_ACHIEVEMENT_1000_BOMBS_ID" ;
	public const string achievement_combo_master_ii = "YOUR_ACHIEVEMENT_COMBO_MASTER_II_ID" ;
	public const string achievement_levels_in_a_row_ii = "YOUR_ACHIEVEMENT_LEVELS_IN_A_ROW_II_ID" ;
	public const string achievement_game_complete = "YOUR_ACHIEVEMENT_GAME_COMPLETE_ID" ;
	public const string achievement_levels_in_a_row_i = "YOUR_ACHIEVEMENT_LEVELS_IN_A_ROW_I_ID" ;
}
