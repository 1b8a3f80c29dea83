/// <summary>
/// Holds Play Games identifiers as compile-time string constants: one for each achievement and one
/// for a leaderboard. Callers refer to them by field name. Because they are const fields, each
/// value is inlined at every place it is used. The entries are not grouped in any order.
/// </summary>
public static class GPGSIds
{
    public const string achievement_pickaxe_novice = "ACHIEVEMENT_PICKAXE_NOVICE_ID";
    public const string achievement_pickaxe = "ACHIEVEMENT_PICKAXE_ID";
    public const string achievement_welcome = "ACHIEVEMENT_WELCOME_ID";
    public const string achievement_bucket_novice = "ACHIEVEMENT_BUCKET_NOVICE_ID";
    public const string achievement_bucket_master = "ACHIEVEMENT_BUCKET_MASTER_ID";
    public const string achievement_axe_expert = "ACHIEVEMENT_AXE_EXPERT_ID";
    public const string achievement_pickaxe_expert = "ACHIEVEMENT_PICKAXE_EXPERT_ID";
    public const string achievement_the_basics = "ACHIEVEMENT_THE_BASICS_ID";
    public const string achievement_power_crystal = "ACHIEVEMENT_POWER_CRYSTAL_ID";
    public const string achievement_the_town = "ACHIEVEMENT_THE_TOWN_ID";
    public const string achievement_idle_turrets = "ACHIEVEMENT_IDLE_TURRETS_ID";
    public const string achievement_energy_crystal = "ACHIEVEMENT_ENERGY_CRYSTAL_ID";
    public const string achievement_double_tap = "ACHIEVEMENT_DOUBLE_TAP_ID";
    /// <summary>
    /// This is the only leaderboard entry; every other constant here names an achievement.
    /// </summary>
    public const string leaderboard_maximum_taps = "LEADERBOARD_MAXIMUM_TAPS_ID";
    public const string achievement_axe = "ACHIEVEMENT_AXE_ID";
    public const string achievement_idle_prize = "ACHIEVEMENT_IDLE_PRIZE_ID";
    public const string achievement_stone = "ACHIEVEMENT_STONE_ID";
    public const string achievement_pickaxe_master = "ACHIEVEMENT_PICKAXE_MASTER_ID";
    public const string achievement_unknown_flying_miner = "ACHIEVEMENT_UNKNOWN_FLYING_MINER_ID";
    public const string achievement_bucket = "ACHIEVEMENT_BUCKET_ID";
    public const string achievement_axe_novice = "ACHIEVEMENT_AXE_NOVICE_ID";
    public const string achievement_axe_master = "ACHIEVEMENT_AXE_MASTER_ID";
    public const string achievement_wood = "ACHIEVEMENT_WOOD_ID";
    public const string achievement_bucket_expert = "ACHIEVEMENT_BUCKET_EXPERT_ID";
    public const string achievement_portal_to_unknown = "ACHIEVEMENT_PORTAL_TO_UNKNOWN_ID";
}
