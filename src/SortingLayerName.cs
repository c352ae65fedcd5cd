/// <summary>
/// Unity sorting layers; the name (ToString) is the layer name, _Parent keeps the renderer's own.
/// </summary>
public enum SortingLayerName
{
    _Parent = -1,
    Default = 0,
    MapDialog,
    ResearchDialog,
    StudyDialog,
    CollectionDialog,
    DisplayStatusDialog,
    Dialog,
    UI,
    PauseDialog,
    Overlay,
}
