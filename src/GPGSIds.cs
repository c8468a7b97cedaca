/// <summary>
/// Google Play Games resource ids; the values are placeholders.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// One achievement per pack, reported when the pack is finished.
    /// </summary>
    public static readonly string[] Achievements =
    {
        "<ACHIEVEMENT_PACK_1_ID>", "<ACHIEVEMENT_PACK_2_ID>", "<ACHIEVEMENT_PACK_3_ID>", "<ACHIEVEMENT_PACK_4_ID>",
        "<ACHIEVEMENT_PACK_5_ID>", "<ACHIEVEMENT_PACK_6_ID>", "<ACHIEVEMENT_PACK_7_ID>", "<ACHIEVEMENT_PACK_8_ID>",
        "<ACHIEVEMENT_PACK_9_ID>", "<ACHIEVEMENT_PACK_10_ID>", "<ACHIEVEMENT_PACK_11_ID>", "<ACHIEVEMENT_PACK_12_ID>",
        "<ACHIEVEMENT_PACK_13_ID>"
    };
}
