using UnityEngine;

/// <summary>
/// Tab button: a tap brings it to the front and sends the other tabs under the same parent to the
/// back; a front tab shows its contents.
/// </summary>
public class GameTabButton : WorldButton
{
    /// <summary>
    /// Tint of a tab at the back.
    /// </summary>
    protected static readonly Color CLR_BACK = new Color(0.75f, 0.75f, 0.75f);

    [Space(10f)]
    [SerializeField] protected TabButtonState _state = TabButtonState.BACK;
    [SerializeField] protected GameTabContent _contents;

    public TabButtonState State { get { return _state; } }

    public virtual void RunFront(bool isAnim)
    {
        _state = TabButtonState.FRONT;
        UpdateColor();

        if (_contents != null) { _contents.Show(isAnim); }
    }

    public virtual void RunBack(bool isAnim)
    {
        _state = TabButtonState.BACK;
        UpdateColor();

        if (_contents != null) { _contents.Hide(false); }
    }

    /// <summary>
    /// Tap (bound to the button's click): the other tabs beside it go back, this one comes to the
    /// front. A tab already in front does nothing.
    /// </summary>
    public void OnTap()
    {
        if (_state == TabButtonState.FRONT) { return; }

        if (transform.parent != null)
        {
            GameTabButton[] tabArr = transform.parent.GetComponentsInChildren<GameTabButton>(true);
            for (int i = 0; i < tabArr.Length; i++)
            {
                if (tabArr[i] != this && tabArr[i].transform.parent == transform.parent)
                {
                    tabArr[i].RunBack(true);
                }
            }
        }
        RunFront(true);
    }

    /// <summary>
    /// Front tabs are drawn in full colour, back tabs tinted.
    /// </summary>
    protected override Color GetColor()
    {
        return (_btnEnable && _state == TabButtonState.BACK) ? CLR_BACK : base.GetColor();
    }
}
