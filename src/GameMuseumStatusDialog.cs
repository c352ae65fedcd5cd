/*
 * Shows museum status in two tabs. A base tab holds the museum, player and tool level parts, and a
 * cleaner tab holds six floor cleaner parts. Init binds each part to its data, a live value getter
 * and a display format, and hooks both tab contents' OnShow events. Those events are unhooked in
 * OnDestroy. Each tab handler refreshes the info badges and the parts, then moves the close button
 * and resizes the frame to fit the lowest visible content.
 */
using UnityEngine;
using DG.Tweening;

public class GameMuseumStatusDialog : GameFrameDialog
{
    public enum Type
    {
        NONE,
        MUSEUM,
        PLAYER,
        TOOL,
    }

	[Space(10)]
    [SerializeField]
    protected WorldButton _closeBtn;
    [SerializeField]
    protected GameTabButton _baseBtn;
    [SerializeField]
    protected GameTabButton _cleanerBtn;

	[Space(10)]
	[SerializeField]
	protected GameTabContent _baseTabContents;
	[SerializeField]
	protected GameTabContent _cleanerTabContents;

	[Space(10)]
	[SerializeField]
	protected GameLevelPart _muLvPart;
	[SerializeField]
	protected GameLevelPart _plLvPart;
	[SerializeField]
	protected GameLevelPart _tlLvPart;

	[Space(10)]
	[SerializeField]
	protected GameLevelCleanerPart _cleaner1Part;
	[SerializeField]
	protected GameLevelCleanerPart _cleaner2Part;
	[SerializeField]
	protected GameLevelCleanerPart _cleaner3Part;
	[SerializeField]
	protected GameLevelCleanerPart _cleaner4Part;
	[SerializeField]
	protected GameLevelCleanerPart _cleaner5Part;
	[SerializeField]
	protected GameLevelCleanerPart _cleaner6Part;

	[Space(10)]
	[SerializeField]
	protected WorldText _floor0Txt;
	[SerializeField]
	protected WorldText _floor1Txt;

    protected SpriteRenderer _frameRdr;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public override bool Init()
    {
        if(!base.Init()){ return false; }

		DataManager dtMgr=DataManager.Instance;
		MuseumData muDt=dtMgr.Museum.Current;

		// Requires the base `_frame` object to carry a SpriteRenderer. `UpdateCloseBtn` resizes
		// it.
		_frameRdr=_frame.GetComponent<SpriteRenderer>();

		_baseTabContents.OnShow+=OnBaseTabContentsShow;
		_cleanerTabContents.OnShow+=OnCleanerTabContentsShow;

		// Each part receives data, a getter read at update time and a formatter. For example, a
		// visitor percent of 15 displays as "+15%".
		_muLvPart.Init(dtMgr.Museum.Current,()=>{ return dtMgr.Museum.Current.VisitorNum.Percent; },(value)=>{ return string.Format("+{0}%",value); });
		_plLvPart.Init(dtMgr.Player,()=>{ return dtMgr.Player.Stamina.Value; },(value)=>{ return string.Format("{0}",value); });
		_tlLvPart.Init(dtMgr.Tool.Default.Target,()=>{ return dtMgr.Tool.Default.Target.Level.Value; },(value)=>{ return string.Format("{0}",value); });

		// Looks up one floor's cleaner data once and binds the part to that data's level value.
		System.Action<GameLevelCleanerPart,CleanerId> ClSetting=(clPart,clId)=>
			{
				CleanerData clDt=muDt.GetCleaner(clId);
				clPart.Init(clDt,()=>{ return clDt.Level.Value; },(value)=>{ return string.Format("{0}",value); });
			};

		ClSetting(_cleaner1Part,CleanerId.FLOOR_1);
		ClSetting(_cleaner2Part,CleanerId.FLOOR_2);
		ClSetting(_cleaner3Part,CleanerId.FLOOR_3);
		ClSetting(_cleaner4Part,CleanerId.FLOOR_4);
		ClSetting(_cleaner5Part,CleanerId.FLOOR_5);
		ClSetting(_cleaner6Part,CleanerId.FLOOR_6);

        return true;
    }

	/// <summary>
	/// 削除
	/// </summary>
	public void OnDestroy()
	{
		_baseTabContents.OnShow-=OnBaseTabContentsShow;
		_cleanerTabContents.OnShow-=OnCleanerTabContentsShow;
	}

    /// <summary>
    /// 表示
    /// </summary>
	/// <param name="isAnim"></param>
    public override void Show(bool isAnim)
    {
		// 表示
		base.Show(isAnim);

		// 清掃員タブ表示判定
		if(_cleaner1Part.IsRelease)
		{
			_baseBtn.Show(false);
			_cleanerBtn.Show(false);
		}
		else
		{
			_baseBtn.Hide(false);
			_cleanerBtn.Hide(false);
		}

		// Refreshes whichever tab is currently in front. Otherwise the content would show stale
		// values from the last opening.
		if(_cleanerBtn.State==TabButtonState.FRONT){ OnCleanerTabContentsShow(false); }
		else{ OnBaseTabContentsShow(false); }

		_floor0Txt.Text=Utils.Localize("floor_0");
		_floor1Txt.Text=Utils.Localize("floor_1");
    }

    /// <summary>
    /// 非表示
    /// </summary>
	/// <param name="isAnim"></param>
    public override void Hide(bool isAnim)
    {
		// Restores the UI tab bar before the base hide runs.
		GameReference.Instance.UI.ShowTab(true);

        base.Hide(isAnim);
    }

    /// <summary>
    /// ベースパーツの表示サイズ更新
    /// </summary>
    protected void UpdateSize()
    {
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="isAnim"></param>
    public void UpdateView(bool isAnim)
    {
		
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    protected void UpdateInfo()
    {
        // データマネージャー
        DataManager dtMgr=DataManager.Instance;

        // --------------------------------------------------
        // 情報

        _baseBtn.UpdateInfo(dtMgr.Museum.Current.GetCommonInfoType());
        // Each tab button gets its own info type from the current museum. This could, for
        // instance, flag something to check on that tab.
        _cleanerBtn.UpdateInfo(dtMgr.Museum.Current.GetCleanerInfoType());
    }

    /// <summary>
    /// 閉じるボタンの位置更新
    /// </summary>
    protected void UpdateCloseBtn(float closeBtnPosY)
    {
		_closeBtn.transform.LocalPositionY(closeBtnPosY);

		Vector2 s=_frameRdr.size;
		// Frame height follows the close button. A position of -149 gives a height of 149+32=181.
		s.y=Mathf.Abs(closeBtnPosY)+32;
		_frameRdr.size=s;
    }

	/// <summary>
	/// 共通タブ表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void OnBaseTabContentsShow(bool isAnim)
	{
		UpdateInfo();

		// パーツの位置調整
		_muLvPart.UpdateView(isAnim);
		_plLvPart.UpdateView(isAnim);
		_tlLvPart.UpdateView(isAnim);

		// The base tab has a fixed layout, so the close button always sits at -149.
		UpdateCloseBtn(-149);
	}

	/// <summary>
	/// 清掃員タブ表示
	/// </summary>
	/// <param name="isAnim"></param>
	protected void OnCleanerTabContentsShow(bool isAnim)
	{
		UpdateInfo();

		// パーツの位置調整
		_cleaner1Part.UpdateView(isAnim);
		_cleaner2Part.UpdateView(isAnim);
		_cleaner3Part.UpdateView(isAnim);
		_cleaner4Part.UpdateView(isAnim);
		_cleaner5Part.UpdateView(isAnim);
		_cleaner6Part.UpdateView(isAnim);

		// Once four or more floors exist, the cleaner list shifts up from -3 to -22.
		if(_cleaner4Part.IsRelease){ _cleanerTabContents.transform.LocalPositionY(-22); }
		else{ _cleanerTabContents.transform.LocalPositionY(-3); }

		// 各床H+ステータスパーツ底辺位置
		float posY=-149;

		// Finds the highest-numbered released cleaner and places the close button 56 below it. For
		// example, a part at y=-200 gives -256 and a frame height of 288. If no cleaner is
		// released, the position stays at -149.
		if(_cleaner6Part.IsRelease){ posY=_cleaner6Part.transform.localPosition.y-56; }
		else if(_cleaner5Part.IsRelease){ posY=_cleaner5Part.transform.localPosition.y-56; }
		else if(_cleaner4Part.IsRelease){ posY=_cleaner4Part.transform.localPosition.y-56; }
		else if(_cleaner3Part.IsRelease){ posY=_cleaner3Part.transform.localPosition.y-56; }
		else if(_cleaner2Part.IsRelease){ posY=_cleaner2Part.transform.localPosition.y-56; }
		else if(_cleaner1Part.IsRelease){ posY=_cleaner1Part.transform.localPosition.y-56; }

		UpdateCloseBtn(posY);
	}
}
