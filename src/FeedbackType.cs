/// <summary>
/// Strength of the haptic feedback of OSManager.RunFeedback.
/// </summary>
public enum FeedbackType
{
    Light,
    Medium,
}
