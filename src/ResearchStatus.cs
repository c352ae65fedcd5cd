/// <summary>
/// State of the dig game.
/// </summary>
public enum ResearchStatus
{
    INIT,
    PLAYING,
    PAUSE,
    RESULT,
}
