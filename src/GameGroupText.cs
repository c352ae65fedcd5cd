/*
 * Shows a fossil's group label: gray with ???? until some of the fossil is owned, then the group's
 * name and color, with the text always taking its backing sprite's color.
 */
using UnityEngine;

public class GameGroupText : ObjectBase
{
    [Space(10f)]
    [SerializeField] protected SpriteRenderer _groupRdr;
    [SerializeField] protected WorldText _groupTxt;

    /// <summary>
    /// 分類名を更新
    /// </summary>
    /// <param name="fossilDt"></param>
    public void UpdateView(FossilData fossilDt)
    {
        if(fossilDt == null || fossilDt.OwnPercent.Value <= 0) {
            _groupRdr.color = new Color(0.8f, 0.8f, 0.8f);
            _groupTxt.Color = _groupRdr.color;
            _groupTxt.UpdateText("????", 100);
        } else {
            _groupRdr.color = fossilDt.GroupColor;
            _groupTxt.Color = _groupRdr.color;
            _groupTxt.Text = fossilDt.GroupName;
        }
    }
}
