/// <summary>
/// Tutorial ids that GameTutorial.ShowTutorial is asked for at a given moment; OPEN, when the
/// museum opens, shows again the step that points at the edit button (id 2).
/// </summary>
public static class TutorialCategoryTrigger
{
    public const int OPEN = 2;
}
