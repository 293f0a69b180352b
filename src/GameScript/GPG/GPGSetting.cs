/*
 * Holds the string identifiers for one leaderboard and eighty-one achievements as public const
 * fields of a static class, with achievements numbered 1 to 81 and each number used once. Each
 * value follows its name: the number in the field name is the number in the value, as
 * achievement_54_golden_officialfirst holds ACHIEVEMENT_54_ID. Titles with tiers end in first,
 * second or third.
 */
namespace GameScript.GPG
{
    /// <summary>
    /// Because these are const, each value is copied into the calling code when that code is
    /// compiled, so a changed value takes effect only after those callers are rebuilt. Fields are
    /// declared out of numeric order; find one by the number in its name.
    /// </summary>
    public static class GPGSetting
    {
        /// <summary>
        /// golden_official has only first and second tiers, at 54 and 55, and master_instrument
        /// likewise sits at 52 and 53.
        /// </summary>
        public const string achievement_54_golden_officialfirst = "ACHIEVEMENT_54_ID";
        /// <summary>
        /// The only leaderboard identifier; every other field here is an achievement.
        /// </summary>
        public const string leaderboard_1_ranking = "LEADERBOARD_1_ID";
        /// <summary>
        /// Titles beginning with invincible fill the unbroken range 30 to 47, from garden_defender
        /// at 30 to chi_demon at 47.
        /// </summary>
        public const string achievement_35_invinciblecelestial_dominator = "ACHIEVEMENT_35_ID";
        public const string achievement_17_sound_of_beingssecond = "ACHIEVEMENT_17_ID";
        public const string achievement_70_talisman_of_mightthird = "ACHIEVEMENT_70_ID";
        public const string achievement_63_talisman_of_ferocitysecond = "ACHIEVEMENT_63_ID";
        public const string achievement_45_invincibleroc = "ACHIEVEMENT_45_ID";
        /// <summary>
        /// Numbers 22, 23 and 24 all carry the title the_rainbowthird, so only the number tells
        /// these three apart.
        /// </summary>
        public const string achievement_23_the_rainbowthird = "ACHIEVEMENT_23_ID";
        /// <summary>
        /// Tiers of one title take consecutive numbers: sound_of_beings first, second and third are
        /// 16, 17 and 18, just as kirin is 1 to 3 and requiem 19 to 21.
        /// </summary>
        public const string achievement_16_sound_of_beingsfirst = "ACHIEVEMENT_16_ID";
        public const string achievement_37_invinciblecreator = "ACHIEVEMENT_37_ID";
        public const string achievement_19_the_requiemfirst = "ACHIEVEMENT_19_ID";
        public const string achievement_21_the_requiemthird = "ACHIEVEMENT_21_ID";
        public const string achievement_15_edges_of_skythird = "ACHIEVEMENT_15_ID";
        /// <summary>
        /// The six talisman titles, longevity, knowledge, ferocity, reinforcement, might and
        /// protection, take three tiers each and fill 56 to 73 in that order, so knowledge first is
        /// 59, which is 56 plus 3.
        /// </summary>
        public const string achievement_59_talisman_of_knowledgefirst = "ACHIEVEMENT_59_ID";
        public const string achievement_3_the_kirinthird = "ACHIEVEMENT_3_ID";
        public const string achievement_20_the_requiemsecond = "ACHIEVEMENT_20_ID";
        public const string achievement_71_talisman_of_protectionfirst = "ACHIEVEMENT_71_ID";
        public const string achievement_2_the_kirinsecond = "ACHIEVEMENT_2_ID";
        /// <summary>
        /// 81 is the highest number in use.
        /// </summary>
        public const string achievement_81_perseverance = "ACHIEVEMENT_81_ID";
        public const string achievement_44_invinciblecursed_rampage = "ACHIEVEMENT_44_ID";
        public const string achievement_31_invinciblethunderstormer = "ACHIEVEMENT_31_ID";
        public const string achievement_76_wealthy = "ACHIEVEMENT_76_ID";
        /// <summary>
        /// continuous, unstoppable, supreme and unbeatable take 48 to 51 in that order.
        /// </summary>
        public const string achievement_49_unstoppable = "ACHIEVEMENT_49_ID";
        public const string achievement_73_talisman_of_protectionthird = "ACHIEVEMENT_73_ID";
        public const string achievement_8_educatedsecond = "ACHIEVEMENT_8_ID";
        public const string achievement_18_sound_of_beingsthird = "ACHIEVEMENT_18_ID";
        public const string achievement_50_supreme = "ACHIEVEMENT_50_ID";
        /// <summary>
        /// hardened titles run from 25 to 28: regulus, jade, creator, napollo.
        /// </summary>
        public const string achievement_26_hardenedjade = "ACHIEVEMENT_26_ID";
        public const string achievement_11_reveredsecond = "ACHIEVEMENT_11_ID";
        public const string achievement_60_talisman_of_knowledgesecond = "ACHIEVEMENT_60_ID";
        public const string achievement_61_talisman_of_knowledgethird = "ACHIEVEMENT_61_ID";
        public const string achievement_7_educatedfirst = "ACHIEVEMENT_7_ID";
        /// <summary>
        /// small_savings, loaded and wealthy take 74, 75 and 76 in that order.
        /// </summary>
        public const string achievement_74_small_savings = "ACHIEVEMENT_74_ID";
        public const string achievement_5_blossomsecond = "ACHIEVEMENT_5_ID";
        public const string achievement_4_blossomfirst = "ACHIEVEMENT_4_ID";
        public const string achievement_58_talisman_of_longevitythird = "ACHIEVEMENT_58_ID";
        public const string achievement_32_invinciblefierce_mishap = "ACHIEVEMENT_32_ID";
        public const string achievement_9_educatedthird = "ACHIEVEMENT_9_ID";
        public const string achievement_27_hardenedcreator = "ACHIEVEMENT_27_ID";
        public const string achievement_29_i_am_above_all = "ACHIEVEMENT_29_ID";
        public const string achievement_42_invinciblethe_avatar_of_the_sun = "ACHIEVEMENT_42_ID";
        public const string achievement_47_invinciblechi_demon = "ACHIEVEMENT_47_ID";
        public const string achievement_72_talisman_of_protectionsecond = "ACHIEVEMENT_72_ID";
        public const string achievement_55_golden_officialsecond = "ACHIEVEMENT_55_ID";
        public const string achievement_36_invinciblecrimson_ru = "ACHIEVEMENT_36_ID";
        public const string achievement_30_invinciblegarden_defender = "ACHIEVEMENT_30_ID";
        public const string achievement_64_talisman_of_ferocitythird = "ACHIEVEMENT_64_ID";
        /// <summary>
        /// cicada_hunter and cicada_summer_solstice sit at 78 and 79.
        /// </summary>
        public const string achievement_78_cicada_hunter = "ACHIEVEMENT_78_ID";
        public const string achievement_53_master_instrumentsecond = "ACHIEVEMENT_53_ID";
        public const string achievement_68_talisman_of_mightfirst = "ACHIEVEMENT_68_ID";
        public const string achievement_24_the_rainbowthird = "ACHIEVEMENT_24_ID";
        public const string achievement_79_cicada_summer_solstice = "ACHIEVEMENT_79_ID";
        public const string achievement_46_invinciblechi = "ACHIEVEMENT_46_ID";
        public const string achievement_6_blossomthird = "ACHIEVEMENT_6_ID";
        public const string achievement_10_reveredfirst = "ACHIEVEMENT_10_ID";
        public const string achievement_67_talisman_of_reinforcementthird = "ACHIEVEMENT_67_ID";
        public const string achievement_56_talisman_of_longevityfirst = "ACHIEVEMENT_56_ID";
        public const string achievement_33_invincibleyan = "ACHIEVEMENT_33_ID";
        public const string achievement_41_invincibledemon_serpent = "ACHIEVEMENT_41_ID";
        public const string achievement_13_edges_of_skyfirst = "ACHIEVEMENT_13_ID";
        public const string achievement_77_motor_mouth = "ACHIEVEMENT_77_ID";
        public const string achievement_69_talisman_of_mightsecond = "ACHIEVEMENT_69_ID";
        public const string achievement_39_invinciblechaos = "ACHIEVEMENT_39_ID";
        public const string achievement_14_edges_of_skysecond = "ACHIEVEMENT_14_ID";
        public const string achievement_51_unbeatable = "ACHIEVEMENT_51_ID";
        public const string achievement_65_talisman_of_reinforcementfirst = "ACHIEVEMENT_65_ID";
        public const string achievement_38_invinciblemythoelk = "ACHIEVEMENT_38_ID";
        public const string achievement_52_master_instrumentfirst = "ACHIEVEMENT_52_ID";
        public const string achievement_1_the_kirinfirst = "ACHIEVEMENT_1_ID";
        public const string achievement_43_invinciblegreen_spirit = "ACHIEVEMENT_43_ID";
        public const string achievement_12_reveredthird = "ACHIEVEMENT_12_ID";
        public const string achievement_40_invinciblecursed_hunter = "ACHIEVEMENT_40_ID";
        public const string achievement_48_continuous = "ACHIEVEMENT_48_ID";
        public const string achievement_34_invincibleglutton = "ACHIEVEMENT_34_ID";
        public const string achievement_28_hardenednapollo = "ACHIEVEMENT_28_ID";
        public const string achievement_22_the_rainbowthird = "ACHIEVEMENT_22_ID";
        public const string achievement_80_wellwritten = "ACHIEVEMENT_80_ID";
        public const string achievement_66_talisman_of_reinforcementsecond = "ACHIEVEMENT_66_ID";
        public const string achievement_75_loaded = "ACHIEVEMENT_75_ID";
        public const string achievement_62_talisman_of_ferocityfirst = "ACHIEVEMENT_62_ID";
        public const string achievement_25_hardenedregulus = "ACHIEVEMENT_25_ID";
        public const string achievement_57_talisman_of_longevitysecond = "ACHIEVEMENT_57_ID";
    }
}
