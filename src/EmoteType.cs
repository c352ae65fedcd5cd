/// <summary>
/// Balloon emote of a visitor.
/// </summary>
public enum EmoteType
{
    NONE,
    NORMAL,
    GOOD,
    SMILE,
    EXCITE,
    QUESTION,
    QUESTION_REVERSE,
    SURPRISE,
    REGRET,
    CRY,
}
