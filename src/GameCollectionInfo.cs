/*
 * Fills a collection entry's info panel with an n/total counter, a group-item id, the name and
 * three play statistics. Init sets the localized titles and the sorting layer once. UpdateView
 * masks every field when there is no data or the owned percentage is 0 or below. Otherwise it
 * fills in the values and starts a tween that refreshes the visitor count every second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameCollectionInfo : ObjectBase
{
    [Space(10)]
    [Space(10)]
    [SerializeField]
    protected Transform _nameTf;
    [SerializeField]
    protected WorldText _idTxt;
    [SerializeField]
    protected GameGroupText _groupTxt;
    [SerializeField]
    protected WorldText _nameTxt;

    [Space(10)]
    [SerializeField]
    protected Transform _infoTf;
    [Space(5)]
    [SerializeField]
    protected WorldText _compTitleTxt;
    [SerializeField]
    protected WorldText _playTitleTxt;
    [SerializeField]
    protected WorldText _visitorTitleTxt;

    [Space(5)]
    [SerializeField]
    protected WorldText _compTxt;
    [SerializeField]
    protected WorldText _playTxt;
    [SerializeField]
    protected WorldText _visitorTxt;
    [SerializeField]
    protected SortingLayerControl _sorting;
    public SortingLayerControl Sorting { get => _sorting; }
    protected Tween _tw;

    public int Num { get; protected set; }
    public int NumTotal { get; protected set; }
    public CollectionData Data { get; protected set; }

    public override bool Init()
    {
        if (!base.Init())
        {
            return false;
        }

        _compTitleTxt.Text = Utils.Localize("cll_comp");
        _playTitleTxt.Text = Utils.Localize("cll_play");
        _visitorTitleTxt.Text = Utils.Localize("cll_visitor");
        Sorting.UpdateLayer(SortingLayerName.CollectionDialog, MaskInteraction.VisibleInsideMask);
        return true;
    }
    public void UpdateView(int total, int num, CollectionData cllDt)
    {
        // Releases the previous refresh tween handle before this entry's data replaces the old
        // data.
        _tw.Clear();
        _tw = null;

        this.Data = cllDt;
        Num = num;
        NumTotal = total;
        // A num of 3 and a total of 40 give "3/40 ", with a trailing space before the id.
        string cntStr = string.Format("{0}/{1} ", num, total);
        if (cllDt == null
                || 0 >= cllDt.Target.OwnPercent.Value)
        {
            _idTxt.Text = cntStr + "????";
            _groupTxt.UpdateView(null);
            _nameTxt.UpdateText("????", 100);
            _nameTxt.Color = Constants.CLR_NAME_SECRET;

            _compTxt.Text = "---";
            _playTxt.Text = "---";
            _visitorTxt.Text = "---";
        }
        else
        {
            string cllIdStr = cllDt.Target.Id.ToString();
            // Reads one digit at index 1 as the group and two digits at indices 2 and 3 as the
            // item. An Id of 1205 gives "3/40 2-5", which requires at least four digits.
            int groupId = int.Parse(cllIdStr.Substring(1, 1));
            int cllId = int.Parse(cllIdStr.Substring(2, 2));
            _idTxt.Text = cntStr + string.Format("{0}-{1}", groupId, cllId);

            _groupTxt.UpdateView(cllDt.Target);
            _nameTxt.UpdateText(cllDt.Target.NameRaw, cllDt.Target.NamePercent);

            _compTxt.Text = cllDt.Target.CompCnt.Value.ToString();
            _playTxt.Text = cllDt.Target.PlayCnt.Value.ToString();
            _visitorTxt.Text = cllDt.Target.VistorCnt.Value.ToString();

            // Revealed name characters are drawn white and "?" placeholders in the secret colour.
            for (int i = 0; i < _nameTxt.PartList.Count; i++)
            {
                WorldTextPart wkPart = _nameTxt.PartList[i];
                if (wkPart.Text != "?")
                {
                    wkPart.Renderer.color = Color.white;
                }
                else
                {
                    wkPart.Renderer.color = Constants.CLR_NAME_SECRET;
                }
            }


            // Repeats every second without end and reads this.Data when it fires, so it tracks
            // whichever entry is current. Only the visitor count is refreshed.
            _tw = DOVirtual.DelayedCall(1, () =>
            {
                if (this.Data != null)
                {
                    _visitorTxt.Text = this.Data.Target.VistorCnt.Value.ToString();
                }
            }, false).SetLoops(-1);
        }

    }
}
