using UnityEngine;
using DG.Tweening;

/// <summary>
/// One hint row of the study dialog: which fossil's dig yields the piece, and how many of its
/// pieces came from there out of the most it can give.
/// </summary>
public class GameStudyHint : ObjectBase
{
    [SerializeField] protected WorldText _nameTxt;
    [SerializeField] protected ScoreText _cntTxt;
    [SerializeField] protected ObjectRenderer _checkRdr;

    protected Tween _tw;

    protected void OnDestroy()
    {
        DOTweenEx.Clear(_tw);
    }

    /// <summary>
    /// Shows the dig fossil's name (as far as it is revealed), "cnt/max", and the check once cnt
    /// reaches max.
    /// </summary>
    public void UpdateView(PieceDetailEntity et, int cnt, bool isAnim)
    {
        DOTweenEx.Clear(_tw, true);
        _tw = null;

        CollectionData collDt = DataManager.Instance.Collection.GetById((int)et.DigFossilId);
        if (collDt != null)
        {
            _nameTxt.UpdateText(collDt.Target.NameRaw, collDt.Target.NamePercent);
        }
        else
        {
            _nameTxt.UpdateText("????", 100);
        }

        _cntTxt.Text = string.Format("{0}/{1}", Mathf.Min(cnt, et.DigCntMax), et.DigCntMax);

        bool isDone = et.DigCntMax <= cnt;
        if (!isDone)
        {
            _checkRdr.Hide(false);
        }
        else if (isAnim && !_checkRdr.Visible)
        {
            // The check pops in: 1.3x, back to 1x.
            _checkRdr.Show(false);
            _checkRdr.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            _tw = _checkRdr.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.Linear);
        }
        else
        {
            _checkRdr.Show(false);
        }
    }
}
