using System;

/// <summary>
/// Contents of one tab; OnShow tells the owner to fill them when the tab comes to the front.
/// </summary>
public class GameTabContent : ObjectBase
{
    public Action<bool> OnShow;

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);

        if (OnShow != null) { OnShow(isAnim); }
    }
}
