/*
 * Runs the main game overlay. Each frame it reads touch or mouse input to collect coins, invite
 * visitors in the current room or drag the museum vertically. It slides the menu tab, floor
 * buttons, reward panels, share and tutorial buttons in and out with DOTween. Init wires the floor
 * buttons and sets start positions. It also starts a one-second repeating tween (CheckRewardAds)
 * that alternates the ad-reward window and shows or hides the reward panels, and schedules an
 * hourly server-time refresh. Showing the tab also refreshes the floor buttons and reward panels,
 * and hiding it hides them. The class also holds screenshot sharing, cloud backup and restore
 * through OS dialogs, and test hooks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json;
using Mivera;

//--------------------------------------------------
// メインUIクラス
//--------------------------------------------------
[DefaultExecutionOrder(1)]
public class GameUI : ObjectBase
{
	//--------------------------------------------------
	// メンバ変数
	//--------------------------------------------------
	/// <summary>
	/// カバー画像
	/// </summary>
	[SerializeField]
	protected ObjectRenderer
		_cover = null;								/// カバー画像

	/// <summary>
	/// 階段(カバー)
	/// </summary>
	[SerializeField]
	protected GameStairsCover
		_stairsCover = null;						/// 階段(カバー)

	/// <summary>
	/// ヘッダ
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected Transform
		_headerTf = null;							/// ヘッダ

	/// <summary>
	/// フッタ
	/// </summary>
	[SerializeField]
	protected Transform
		_footerTf = null;							/// フッタ

	/// <summary>
	/// メニュータブ
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected ObjectBase
		_tabTf = null;								/// メニュータブ

	/// <summary>
	/// 編集グループ
	/// </summary>
	[SerializeField]
	protected Transform
		_editGrp = null;							/// 編集グループ

	/// <summary>
	/// レベルアップ
	/// </summary>
	[SerializeField]
	protected WorldButton
		_levelupBtn = null;							/// レベルアップ

	/// <summary>
	/// アイテム
	/// </summary>
	[SerializeField]
	protected WorldButton
		_itemBtn = null;							/// アイテム

	/// <summary>
	/// 掃除で小判布閉じる
	/// </summary>
	[SerializeField]
	protected WorldButton
		_rewardCloseBtn = null;						/// 掃除で小判布閉じる

	/// <summary>
	/// 掃除で小判布閉じる
	/// </summary>
	[SerializeField]
	protected ScoreText
		_rewardCloseTxt = null;						/// 掃除で小判布閉じる

	/// <summary>
	/// 報酬
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected ObjectBase
		_rewardPersonContents = null;				/// 報酬

	/// <summary>
	/// 報酬
	/// </summary>
	[SerializeField]
	protected ObjectBase
		_rewardRouletteContents = null;				/// 報酬

	/// <summary>
	/// 報酬
	/// </summary>
	[SerializeField]
	protected ObjectBase
		_rewardCloseContents = null;				/// 報酬

	/// <summary>
	/// 報酬移動コンテンツ
	/// </summary>
	[SerializeField]
	protected Transform
		_rewardMoveContents = null;					/// 報酬移動コンテンツ

	/// <summary>
	/// 現在の報酬タイプ
	/// </summary>
	protected RewardType
		_lastRewardType = RewardType.VISITOR;		/// 現在の報酬タイプ

	/// <summary>
	/// チュートリアルボタン
	/// </summary>
	[SerializeField]
	protected ObjectBase
		_tutorialBtn = null;						/// チュートリアルボタン

	/// <summary>
	/// シェアボタン
	/// </summary>
	[SerializeField]
	protected ObjectBase
		_shareContents = null;						/// シェアボタン

	/// <summary>
	/// 移動ボタン右
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected WorldButton
		_floorRightBtn = null;						/// 移動ボタン右

	/// <summary>
	/// 移動ボタン左
	/// </summary>
	[SerializeField]
	protected WorldButton
		_floorLeftBtn = null;						/// 移動ボタン左

	/// <summary>
	/// 移動ボタン中央
	/// </summary>
	[SerializeField]
	protected WorldButton
		_floorUpBtn = null;							/// 移動ボタン中央

	/// <summary>
	/// 移動ボタン下
	/// </summary>
	[SerializeField]
	protected WorldButton
		_floorDownBtn = null;						/// 移動ボタン下

	/// <summary>
	/// ゲインメータ
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected GameMoneyGauge
		_moneyGauge = null;							/// ゲインメータ

	/// <summary>
	/// フロアテキスト
	/// </summary>
	[Space( 10 )]
	[SerializeField]
	protected Transform
		_floorTxtGrpTf = null;						/// フロアテキスト

	/// <summary>
	/// フロアテキスト
	/// </summary>
	[SerializeField]
	protected Transform
		_floorTxtMoveGrpTf = null;					/// フロアテキスト

	/// <summary>
	/// フロアテキスト
	/// </summary>
	[SerializeField]
	protected WorldText
		_floor0Txt = null;							/// フロアテキスト

	/// <summary>
	/// フロアテキスト
	/// </summary>
	[SerializeField]
	protected WorldText
		_floor1Txt = null;							/// フロアテキスト

	/// <summary>
	/// フロアテキストリスト
	/// </summary>
	protected List<Tween>
		_floorTxtTwList = new List<Tween>();		/// フロアテキストリスト

	/// <summary>
	/// フロアテキスト実行中かどうか
	/// </summary>
	protected bool
		_isRunningFloorTxt = false;					/// フロアテキスト実行中かどうか

	/// <summary>
	/// タップ時の位置
	/// </summary>
	protected Vector2
		_prevTapPos = Vector2.zero;					/// タップ時の位置

	/// <summary>
	/// 掴んでいるかどうか
	/// </summary>
	protected bool
		_isDrag = false;							/// 掴んでいるかどうか

	/// <summary>
	/// ドラッグ種類
	/// </summary>
	protected DragType
		_dragType = DragType.NONE;					/// ドラッグ種類

	/// <summary>
	/// メニュータブ
	/// </summary>
	protected bool
		_isTab = false;								/// メニュータブ

	/// <summary>
	/// フロア移動用Tween
	/// </summary>
	protected List<Tween>
		_moveFloorPartTwList = new List<Tween>();	/// フロア移動用Tween

	/// <summary>
	/// フロア移動用Tween
	/// </summary>
	protected Tween
		_moveFloorFadeTw = null;					/// フロア移動用Tween

	/// <summary>
	/// ヘッダコントロール
	/// </summary>
	protected Tween
		_headerTw = null;							/// ヘッダコントロール

	/// <summary>
	/// フッタコントロール
	/// </summary>
	protected Tween
		_footerTw = null;							/// フッタコントロール

	/// <summary>
	/// フッタコントロール
	/// </summary>
	protected Tween
		_tabTw = null;								/// フッタコントロール

	/// <summary>
	/// 広告報酬
	/// </summary>
	protected Tween
		_rewardPersonTw = null;						/// 広告報酬

	/// <summary>
	/// 掃除の閉館報酬
	/// </summary>
	protected Tween
		_rewardCloseTw = null;						/// 掃除の閉館報酬

	/// <summary>
	/// 広告報酬
	/// </summary>
	protected Tween
		_rewardStaminaTw = null;					/// 広告報酬

	/// <summary>
	/// 広告報酬
	/// </summary>
	protected Tween
		_rewardAdsTw = null;						/// 広告報酬

	/// <summary>
	/// セーフティーエリアの底辺
	/// </summary>
	protected float
		_screenSafeBottom = 0f;						/// セーフティーエリアの底辺

	/// <summary>
	/// 報酬コンテンツ表示内容
	/// </summary>
	protected bool
		_isShowRewardContents = false;				/// 報酬コンテンツ表示内容

	/// <summary>
	/// 報酬移動Tween
	/// </summary>
	protected Tween
		_rewardMoveTw = null;						/// 報酬移動Tween

	/// <summary>
	/// シェアTween
	/// </summary>
	protected Tween
		_shareTw = null;							/// シェアTween

	/// <summary>
	/// シェアTween
	/// </summary>
	protected Tween
		_tutorialTw = null;							/// シェアTween

	/// <summary>
	/// 一時停止
	/// </summary>
	protected bool _isTogglePause = false;

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------
	/// <summary>
	/// Cover
	/// </summary>
	public ObjectRenderer Cover
	{
		get { return _cover; }
	}

	/// <summary>
	/// StairsCover
	/// </summary>
	public GameStairsCover StairsCover
	{
		get { return _stairsCover; }
	}

	/// <summary>
	/// MoneyGauge
	/// </summary>
	public GameMoneyGauge MoneyGauge
	{
		get { return _moneyGauge; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override bool Init()
	{
		// If base initialization fails, nothing below runs: no button handlers, no reward timer
		// tween, no login check. ShowTab2 also returns early while _isInit is false.
		if( !base.Init() ) { return false; }

		// All four floor buttons send OnWillClick to one handler, which only restarts the button
		// fade without animation. The actual room changes live in the OnTapMoveFloor* methods.
		// OnDestroy removes these four subscriptions.
		_floorRightBtn.OnWillClick += OnMoveFloorDown;
		_floorLeftBtn.OnWillClick += OnMoveFloorDown;
		_floorUpBtn.OnWillClick += OnMoveFloorDown;
		_floorDownBtn.OnWillClick += OnMoveFloorDown;

		// The cover starts fully opaque, and FadeoutCover later fades it to 0 and hides it.
		// FadeinCover starts again from alpha 0.
		_cover.Renderer.Alpha( 1f );
		// These offsets are set inside _rewardMoveContents: 25 for the visitor and roulette
		// panels, 60 for the close-reward panel. UpdateRewardPos then moves the whole container to
		// Y 0 or -35.
		_rewardPersonContents.transform.LocalPositionY( 25f );
		_rewardRouletteContents.transform.LocalPositionY( 25f );
		_rewardCloseContents.transform.LocalPositionY( 60f );

		// フレーム表示を初期化
		HideHeader( false );

		// メニュータブ非表示
		HideTab( false );

		// シェアコンテンツを表示
		HideShare( false );

		// チュートリアルコンテンツを表示
		HideTutorialBtn( false );

		// 変数
		DataManager dtMgr = DataManager.Instance;
		// netDt is captured here so the hourly closure below can compare against the stored server
		// time.
		NetworkData netDt = DataManager.Instance.Network;

		// 報酬時間を表示
		TimeData adsDt = dtMgr.RewardAdsTime;

		// If the ad-reward window is active, its timer limit is the run length, otherwise the rest
		// length. This is the same pairing CheckRewardAds uses when a window expires and flips to
		// the other state.
		if( adsDt.Enable.Value )
		{
			adsDt.SecLeftLimit = GameRewardDialog.REWARD_VISITOR_RUN_SEC;
		}
		else
		{
			adsDt.SecLeftLimit = GameRewardDialog.REWARD_VISITOR_REST_SEC;
		}

		// With -1 loops, CheckRewardAds runs every second of unscaled time for the life of this
		// object, even while timeScale is 0. The GamePerson.ID_TWEEN id ties it to whatever
		// operates on that tween id, and OnDestroy clears it.
		_rewardAdsTw = DOVirtual.DelayedCall
		(
			1f,
			CheckRewardAds,
			ignoreTimeScale: true
		)
		.SetLoops( -1 )
		.SetId( GamePerson.ID_TWEEN );
		// 報酬時間を表示

		// セーフティーエリアの取得
		WebMediator.ScreenInfo scInfo = WebMediator.GetScreenInfo();

		// Compared directly against Input.mousePosition.y in CheckTap. A first press that catches
		// nothing and has a Y at or above this value becomes a museum scroll.
		_screenSafeBottom = scInfo.Yper;

		// 1分後に3600秒ごとにサーバー時間を更新
		DOVirtual.DelayedCall( 60f, () =>
		{
			// The outer call fires once after 60 seconds and the inner one then loops every 3600
			// seconds. The first server-time check therefore happens about 3660 seconds after
			// Init, then hourly.
			DOVirtual.DelayedCall( 3600f, () =>
			{
				DateTime prevDate = netDt.UtcDateNow;
				DateTime curDate = DateTime.UtcNow;
				TimeSpan span = curDate - prevDate;
				// The span is device UTC minus the stored network UTC. A result under 10 seconds,
				// including any negative span where the stored time is ahead, skips the server
				// request.
				long diffSec = Utils.GetNsecToSec( span.Ticks );

				// 前の時間を10sec以上たったら再取得する
				if( diffSec < 10 )
				{
					Debug.Log( "NetworkManager: 時間は最新です。" );
					return;
				}

				// サーバー時間を取得
				NetworkManager.Instance.GetUtcDate( ( tempDate ) =>
				{
					// A server reply equal to the default DateTime is rejected, so only a real
					// timestamp replaces the stored network time.
					if( new DateTime() < tempDate )
					{
						netDt.UpdateUtcDate( tempDate );

						Debug.Log( "NetworkManager: サーバー時間を更新しました。" );
					}
					else
					{
						Debug.Log( "NetworkManager: サーバーの問題があります。" );
					}

					return;
				});

				return;
			})
			.SetLoops( -1 )
			;

			return;
		});

		// プレゼントは後でチェック
		bool isPresent = false;

		// 新しいシステム移行し片付けていない展示がある場合
		if( !dtMgr.Game.IsVer1_2_0.Value )
		{
			// These saves have not yet been marked as 1.2.0. Upgraded players get the info dialog
			// after 0.5 s and, through isPresent, skip the ending and login checks for this
			// launch. Everyone else is migrated immediately and then falls through to those
			// checks.
			if( dtMgr.Game.IsUpgrade.Value )
			{
				DOVirtual.DelayedCall
				(
					0.5f,
					() =>
					{
						GameReference.Instance.InfoDialog.Show( true );
					}
				);

				// プレゼントはあとでチェック
				isPresent = true;
			}
			else
			{
				// After migration, isPresent is still false, so the ending or login check below
				// still runs in the same Init.
				dtMgr.Upgrade1_2_0();
			}
		}

		if( !isPresent )
		{
			// A reserved ending wins over the login present. ShowEnding runs after 1 s, but
			// returns without retrying if a dialog is open or the museum is not in AUTO at that
			// moment.
			if( dtMgr.Game.IsReserveEnding.Value )
			{
				DOVirtual.DelayedCall( 1f, () =>
				{ 
					ShowEnding();
				});
			}
			else
			{
				// ログインプレゼントチェックを遅らせる
				CheckLogin( 1f );
			}
		}

		// Init returns true even when none of the delayed dialogs end up showing.
		return true;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	protected void OnDestroy()
	{
		// Tween停止
		_rewardAdsTw.Clear();

		// 停止
		_floorRightBtn.OnWillClick -= OnMoveFloorDown;
		// Removes the same handler from each floor button, matching the four subscriptions made in
		// Init.
		_floorLeftBtn.OnWillClick -= OnMoveFloorDown;
		_floorUpBtn.OnWillClick -= OnMoveFloorDown;
		_floorDownBtn.OnWillClick -= OnMoveFloorDown;
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected void Update()
	{
		// タップ確認
		CheckTap();

        // Androidの戻るボタン
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// Escape is the Android back key. OnClickBackBtn either closes a dialog from
			// GameDialog's back list or saves and quits.
			OnClickBackBtn();
		}
	}

	/// <summary>
	/// アプリケーションポーズ
	/// </summary>
	protected void OnApplicationPause( bool pauseStatus )
	{
		NetworkData netDt = DataManager.Instance.Network;
		DataManager dtMgr = DataManager.Instance;

		// 停止
		if( pauseStatus )
		{
			// Going to the background runs the same steps OnClickBackBtn uses before quitting:
			// refresh and hide the pause dialog, record the close time, save base data.
			GameReference.Instance.PauseDialog.UpdateReward();
			GameReference.Instance.PauseDialog.Hide( true );

			// 前回起動時間更新
			netDt.UpdateCloseUtcDate();

			// セーブ
			dtMgr.Save( DataType.BASE );

			Debug.LogFormat( "OnApplicationPause: true (停止)" );
		}
		// 再開
		else
		{
			// プレイ時間を更新
			dtMgr.PlayTime.UpdateLastTime();

			// バックグラウンド時間とミュージアム時間を更新
			dtMgr.Game.ClearPauseTime();

			// On resume the museum recalculates its close reward. Within a second, CheckRewardAds
			// shows or hides the close-reward panel from IsCloseReward.
			GameReference.Instance.Museum.UpdateRewardClose();

			Debug.LogFormat( "OnApplicationPause: false (再開)" );
		}
	}

	/// <summary>
	/// ログイン確認
	/// </summary>
	public void CheckLogin( float delay )
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 遅延実行
		DOVirtual.DelayedCall
		(
			delay,
			() =>
			{
				// バックボタンが残っている場合
				if( 0 < GameDialog.BackBtnList.Count )
				{
					// Each guard drops this check without retrying, so a later caller must call
					// CheckLogin again for the present to appear.
					return;
				}

				// ミュージアム移動中
				if( GameReference.Instance.Museum.MoveType != MuseumMoveType.AUTO )
				{
					// Only a museum in AUTO movement counts as idle enough for the first-login
					// dialog.
					return;
				}

				// 展示がない場合
				if( dtMgr.Collection.GetCompCntAll() <= 0 )
				{
					// A save with zero completed exhibits never gets the present from here.
					return;
				}

				// ログインボーナス表示中
				if( !dtMgr.Game.IsFirstLogin() )
				{
					// Shows the dialog only when IsFirstLogin returns true; otherwise the check
					// ends quietly.
					return;
				}

				// 初回報酬ダイアログ表示
				GameReference.Instance.PresentFirstDialog.Show( true );

				return;
			}
		);
	}

	//--------------------------------------------------
	// タップ処理
	//--------------------------------------------------
	/// <summary>
	/// タップ確認
	/// </summary>
	protected void CheckTap()
	{
		// 変数
		GameMuseum mu = GameReference.Instance.Museum;

		// タップ終了
		Action OnTapped = () =>
		{
			// ミュージアム移動制限
			if( mu.MoveType != MuseumMoveType.RUNNING )
			{
				// Releasing input hands the museum back to AUTO with no lock, except while it is
				// RUNNING, which this path leaves alone.
				mu.UpdateMoveType( MuseumMoveType.AUTO, MuseumMoveLock.NONE );
			}

			// もしドラッグしている場合
			if( _dragType != DragType.NONE )
			{
				// Ending a MONEY or MOVE drag replays the animated fade: the floor buttons are
				// fully visible, then fade out after 2 s.
				FadeinMoveFloor( true );
			}

			// This reset runs on every frame without input, so OnTapped is effectively the idle
			// path of CheckTap, not a one-shot release event.
			_isDrag = false;
			_dragType = DragType.NONE;

			// タブが表示中じゃない場合
			if( 0 < GameDialog.BackBtnList.Count )
			{
			}
			else
			{
				// The tab returns only with no back-list dialog open and the museum in AUTO.
				// Calling ShowTab2 every idle frame is cheap because it returns at once while
				// _isTab is true.
				if( mu.MoveType == MuseumMoveType.AUTO )
				{
					ShowTab2( true );
				}
			}
		};

		// UIをタップしている場合
		if( WorldButton.IsTapping )
		{
			// ミュージアムを移動する
			OnTapped();

			// While any WorldButton is being pressed, the press counts as released, so pressing a
			// UI button never collects coins or scrolls the museum.
			return;
		}

		// 最初の1回目
		bool isFirstDrag = false;

		// ダイアログが表示されていない場合
		if( 0 >= GameDialog.BackBtnList.Count )
		{
			// 入力が確認
			if
			(
				0 < Input.touchCount ||
				Input.GetMouseButton( 0 )
			)
			{
				// 初めてドラッグした場合
				if( !_isDrag )
				{
					// 高速で移動中の場合
					if( mu.MoveType == MuseumMoveType.RUNNING )
					{
						// In RUNNING mode a press becomes a coin-collecting drag at once, with no
						// first-frame classification and no floor-button fade-in.
						_isDrag = true;

						// お金を取る
						_dragType = DragType.MONEY;
					}
					else
					{
						// Otherwise the drag type is left undecided and set below from what the
						// first frame hits. The floor buttons are shown at full alpha without the
						// timed fade.
						_isDrag = true;

						// 初期値は未定義
						_dragType = DragType.NONE;

						// 初めてドラッグしたので
						isFirstDrag = true;

						// フロア移動フロアを表示
						FadeinMoveFloor( false );
					}
				}
			}
			// ドラッグしていない場合
			else
			{
				// ミュージアムを移動する
				OnTapped();

				return;
			}
		}
		// ダイアログが表示中の場合(基本: 一時バックボタン)
		else
        {
			// ミュージアムを移動する
			OnTapped();

			return;
		}

		// ドラッグしている場合
		if( _isDrag )
		{
			// Input.mousePosition is used for both mouse and touch input. Touch positions are not
			// read separately.
			Vector2 tapPos = Input.mousePosition;

			// 変換
			Vector2 tapWorldPos = Camera.main.ScreenToWorldPoint( tapPos );

			// お金をキャッチする場合
			if( isFirstDrag || _dragType == DragType.MONEY )
			{
				// 変数
				bool isCatchMoney = false;
				// These flags only matter on the first frame of a press, where they pick the drag
				// type.
				bool isCatchPerson = false;

				// 掴んだお金配列
				GameMuseumRoom curRoom = GameReference.Instance.Museum.Current;
				// The tap is converted into MoneyContainer local space so it can be compared with
				// each coin's localPosition. The same local point is also compared with each
				// person's localPosition.
				Vector2 moneyPos = curRoom.MoneyContainer.InverseTransformPoint
				(
					tapWorldPos
				);

				// 掴んだお金配列
				for( int i = 0; i < curRoom.MoneyList.Count; ++i )
				{
					// Every tappable coin within 36 units of the tap is caught, so one press can
					// collect several coins. A MONEY drag keeps collecting on every following
					// frame.
					GameMoney moneyCtl = curRoom.MoneyList[i];

					// スポーン直後はタップ範囲外
					if( !moneyCtl.CanTap ) { continue; }

					// 距離チェック
					if( Vector2.Distance( moneyPos, moneyCtl.transform.localPosition ) <= 36f )
					{
						// 掴んだお金配列に入れる
						mu.Current.CatchMoney( moneyCtl );

						// Coins that are still not tappable right after spawning are skipped and
						// do not set this flag.
						isCatchMoney = true;
					}
				}

				// 掴んだ人配列
				for( int i = 0; i < curRoom.PersonList.Count; ++i )
				{
					// 人チェック
					GamePerson prsCtl = curRoom.PersonList[i];

					// スポーン直後はタップ範囲外
					if( !prsCtl.CanTap ) { continue; }

					// 距離チェック
					if( Vector2.Distance( moneyPos, prsCtl.transform.localPosition ) <= 36f )
					{
						// 人を招待する
						prsCtl.RunInvate();

						// Every tappable person within the same 36-unit radius gets RunInvate.
						// This can happen alongside catching coins in the same frame.
						isCatchPerson = true;
					}
				}

				// お金をつかんだ時が最初の1回目の場合
				if( isCatchMoney )
				{
					// 効果音を再生
					SoundManager.Instance.PlaySound( SoundType.MoneyGet, false );
				}

				// 最初の1回目の場合
				if( isFirstDrag )
				{
					// お金をつかんだ場合
					if( isCatchMoney )
					{
						// First-frame priority is coins, then people, then scroll zone. Example:
						// nothing is hit, tapPos.y is 500 and _screenSafeBottom is 100, so 100 <=
						// 500 and the drag becomes MOVE.
						_dragType = DragType.MONEY;
					}
					// 人をキャッチした場合
					else if( isCatchPerson )
					{
						// A press that invites a person stays a tap and does not scroll.
						_dragType = DragType.NONE;
					}
					// 下端ではじめてタッチした場合
					else if( _screenSafeBottom <= tapPos.y )
					{
						// MOVE is chosen only on the first frame. A press that started below the
						// threshold never turns into a scroll later.
						_dragType = DragType.MOVE;
					}
					// それ以外
					else
					{
						// With NONE, _isDrag stays true but later frames neither collect nor
						// scroll, because the block above needs isFirstDrag or MONEY.
						_dragType = DragType.NONE;
					}
				}

				// 報酬開始
				DataManager.Instance.Game.ClearPauseTime();
			}

			// 移動する場合
			if( _dragType == DragType.MOVE )
			{
				// 最初なら
				if( isFirstDrag )
				{
					// The first MOVE frame switches the museum to MANUAL and seeds _prevTapPos, so
					// the first delta is zero. After that only the vertical world delta is added:
					// a finger moving from y 2.0 to 2.5 raises the museum by 0.5.
					mu.UpdateMoveType( MuseumMoveType.MANUAL );

					// タップ位置
					_prevTapPos = tapWorldPos;
				}

				// 変数
				Vector2 moveVt = mu.transform.localPosition;

				// Y軸を変更
				moveVt.y += tapWorldPos.y - _prevTapPos.y;

				// ミュージアム位置
				mu.UpdatePosition( moveVt, isAnim: false );

				// タップ位置
				_prevTapPos = tapWorldPos;
			}
		}
	}

	//--------------------------------------------------
	// 制御
	//--------------------------------------------------
	/// <summary>
	/// カバーをフェードイン
	/// </summary>
	public void FadeinCover( float dur = 1f, Action OnComplete = null )
	{
		// The cover is shown and reset to alpha 0 before fading to 1 over dur. OnComplete runs
		// only when that fade finishes.
		Cover.Show( false );

		// フェードアウト
		Cover.Renderer.Alpha( 0f );

		// The fade tween is not stored, so nothing else in this class can stop it.
		Cover.Renderer.DOFade( 1f, dur )
		.OnComplete( () =>
		{
			if( OnComplete != null )
			{
				OnComplete();
			}

			return;
		} );
	}

	/// <summary>
	/// カバーをフェードアウト
	/// </summary>
	public void FadeoutCover( float dur = 1f, Action OnComplete = null )
	{
		// Fades from the current alpha to 0 and deactivates the cover only at the end, then runs
		// OnComplete.
		Cover.Renderer.DOFade( 0f, dur )
		.OnComplete( () =>
		{
			Cover.Hide( false );

			if( OnComplete != null )
			{
				OnComplete();
			}

			return;
		} );
	}

	/// <summary>
	/// ヘッダを表示
	/// </summary>
	public void ShowHeader( bool isAnim )
	{
		// The header is activated first. Both branches leave it at local Y 0.
		_headerTf.gameObject.SetActive( true );

		if( isAnim )
		{
			_headerTf.LocalPositionY( 0f );

			_headerTf.DOLocalMoveY( 0f, 0.5f ); ;
		}
		else
		{
			_headerTf.LocalPositionY( 0f );
		}
	}

	/// <summary>
	/// ヘッダを非表示
	/// </summary>
	public void HideHeader( bool isAnim )
	{
		// アニメーションしながら
		if( isAnim )
		{
			// The animated hide tweens to local Y 0 and deactivates at completion. The instant
			// path, used by Init, deactivates right away.
			_headerTf.DOLocalMoveY( 0f, 0.5f )
			.OnComplete( () =>
			{ 
				_headerTf.gameObject.SetActive( false );
			});
		}
		// 瞬時に消す
		else
		{
			_headerTf.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// タブを表示
	/// </summary>
	public void ShowTab( bool isAnim )
	{
		return;
	}

	/// <summary>
	/// タブを表示
	/// </summary>
	public void ShowTab2( bool isAnim )
	{
		// Returns before base initialization and while the tab is already shown. This is what lets
		// CheckTap call it on every idle frame without restarting tweens.
		if( !_isInit ) { return; }

        // 現在表示中なら
        if (_isTab)
        {
			return;
        }

		// 変数
		DataManager dtMgr = DataManager.Instance;

		// タブ本体が
		_tabTw.Clear();

		// The tab must be shown before the reward calls below, because ShowRewardPerson and
		// ShowRewardClose return early when _tabTf is not visible. The animated path starts 100
		// below and slides to 0 in 0.5 s.
		_tabTf.Show( false );

		if( isAnim )
		{
			_tabTf.transform.LocalPositionY( -100f );
			_tabTw = _tabTf.transform.DOLocalMoveY( 0f, 0.5f );
		}
		else
		{
			_tabTf.Show( false );
			_tabTf.transform.LocalPositionY( 0f );
		}

		// 移動フロアを表示
		ShowMoveRoom( isAnim );

		// 広告報酬を表示
		ShowRewardPerson( isAnim );

		// 掃除の閉館報酬を表示
		ShowRewardClose( isAnim );

		// ミュージアムに展示が存在する場合
		if( 0 < DataManager.Instance.Collection.GetCompCntAll() )
		{
			// 情報タイプ
			InformationType levelupInfoType = dtMgr.Museum.Current.GetCleanerInfoType();
			// The level-up badge combines the cleaner and common info types of the current museum
			// data. With exhibits present, the level-up and item buttons show and the edit group
			// sits at X -150; without them it moves to X -70.
			levelupInfoType = Information.Merge( levelupInfoType, dtMgr.Museum.Current.GetCommonInfoType() );

			// レベルアップ表示
			_levelupBtn.Show( false );
			// Runs only when at least one exhibit is complete. Tutorial step 7 is also requested
			// on this branch.
			_levelupBtn.UpdateInfo( levelupInfoType );

			// アイテム表示
			_itemBtn.Show( false );
			// The item button's badge comes straight from the stored ItemInfoType value.
			_itemBtn.UpdateInfo( dtMgr.Game.ItemInfoType.Value );

			// 編集グループのX位置を変更
			_editGrp.transform.LocalPositionX( -150 );

			// チュートリアル
			GameReference.Instance.Tutorial.ShowTutorial( 7 );
		}
		else
		{
			// レベルアップ非表示
			_levelupBtn.Hide( false );

			// アイテム非表示
			_itemBtn.Hide( false );

			// 編集グループのX位置を変更
			_editGrp.transform.LocalPositionX( -70 );
		}

		// タブ表示中
		_isTab = true;
	}

	/// <summary>
	/// タブを非表示
	/// </summary>
	public void HideTab( bool isAnim )
	{
		// 変数
		_tabTw.Clear();

		// The flag clears at once, even during an animated hide, so ShowTab2 can run again before
		// the slide-out ends. It clears _tabTw first, which stops that slide.
		_isTab = false;

		if( isAnim )
		{
			// The hide slides the tab to -100 and deactivates it when the tween completes.
			_tabTw = _tabTf.transform.DOLocalMoveY( -100f, 0.5f )
			.OnComplete( () =>
			{
				_tabTf.Hide( false );
			});
		}
		else
		{
			_tabTf.Hide( false );
		}

		// 移動フロアを非表示
		HideMoveFloor( isAnim );

		// 広告報酬を非表示
		HideRewardPerson( isAnim );

		// 掃除の閉館報酬を非表示
		HideRewardClose( isAnim );
	}

	/// <summary>
	/// 部屋更新
	/// </summary>
	public void UpdateRoom( int floor, bool isAnim )
	{
		// 表示関数
		Action<WorldText, float, bool> Show = ( txt, endVal, isAnim2 ) =>
		{
			// アニメーションありなら
			if( isAnim2 )
			{
				// 透明度を指定して下へ移動
				_floorTxtTwList.Add(
					DOVirtual.Float( txt.Alpha, endVal, 0.5f, ( value ) =>
					{
						// Each alpha tween runs 0.5 s from the text's current alpha and is added
						// to _floorTxtTwList, so the next UpdateRoom call clears it.
						txt.Alpha = value;
					} ) );
			}
			else
			{
				// 透明度を指定して下へ移動
				txt.Alpha = endVal;
			}
		};

		// フロアテキスト
		DOTweenEx.Clear( _floorTxtTwList, false );

		// アニメーションありなら
		if( isAnim )
		{
			// While this flag is true, FadeinMoveFloor skips its own UpdateRoom so it does not
			// snap the text mid-slide. The group moves -8 units per floor: floor 0 sits at 0,
			// floor 1 at -8.
			_isRunningFloorTxt = true;

			// フロアを変更して下へ移動
			_floorTxtTwList.Add(
				_floorTxtMoveGrpTf.DOLocalMoveY( -8f * floor, 0.5f )
				.OnComplete( () =>
				{
					// The flag clears only when the slide completes.
					_isRunningFloorTxt = false;
				} ) );
		}
		// アニメーションなし
		else
		{
			// The instant path clears the flag and places the group at -8 per floor with no tween.
			_isRunningFloorTxt = false;

			// フロアを変更して下へ移動
			_floorTxtMoveGrpTf.LocalPositionY( -8f * floor );
		}

		// 特殊条件
		switch( floor )
		{
			// テキスト0を表示、テキスト1を非表示
			case 0:
				// Only floors 0 and 1 have alpha rules: the current floor's text is at 1 and the
				// other at 0.3. Any other floor leaves both alphas as they were.
				Show( _floor0Txt, 1f, isAnim );
				Show( _floor1Txt, 0.3f, isAnim );
				break;

			// テキスト0を非表示、テキスト1を表示
			case 1:
				Show( _floor0Txt, 0.3f, isAnim );
				Show( _floor1Txt, 1f, isAnim );
				break;
		}
	}

	/// <summary>
	/// フロア移動を表示(パーツ)
	/// </summary>
	protected void ShowRoomPart( Transform tf, Vector2 endPos, bool isAnim )
	{
		// The part is activated before it moves, so it is visible for the whole slide.
		tf.gameObject.SetActive( true );

		// アニメーションしながら
		if( isAnim )
		{
			// Added to _moveFloorPartTwList so ShowMoveRoom's Clear can stop it.
			_moveFloorPartTwList.Add( tf.DOLocalMove( endPos, 0.5f ) );
		}
		else
		{
			// The instant path sets the final position directly.
			tf.localPosition = endPos;
		}
	}

	/// <summary>
	/// フロア移動を表示(パーツ)
	/// </summary>
	protected void ShowRoomXPart( Transform tf, float x, bool isAnim )
	{
		// Only x changes. Because endPos is a Vector2, the resulting local z is 0.
		Vector2 endPos = tf.localPosition;
		endPos.x = x;

		// Passes the adjusted position to ShowRoomPart, which handles both animated and instant
		// moves.
		ShowRoomPart( tf, endPos, isAnim );
	}

	/// <summary>
	/// フロア移動を表示(パーツ)
	/// </summary>
	protected void ShowRoomYPart( Transform tf, float y, bool isAnim )
	{
		// Only y changes, with z again becoming 0 through the Vector2.
		Vector2 endPos = tf.localPosition;
		endPos.y = y;

		// Uses the same path as ShowRoomXPart for the vertical variant.
		ShowRoomPart( tf, endPos, isAnim );
	}

	/// <summary>
	/// フロア移動を非表示(パーツ)
	/// </summary>
	protected void HideRoomPart( Transform tf, Vector2 endPos, bool isAnim )
	{
		// アニメーションしながら
		if( isAnim )
		{
			// The part stays active during the slide and deactivates only when the tween
			// completes.
			_moveFloorPartTwList.Add
			(
				tf.DOLocalMove( endPos, 0.5f )
				.OnComplete( () =>
				{ 
					tf.gameObject.SetActive( false );
				})
			);
		}
		else
		{
			// The instant hide deactivates without moving the part.
			tf.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// フロア移動を非表示(パーツ)
	/// </summary>
	protected void HideRoomXPart( Transform tf, float x, bool isAnim )
	{
		// Keeps the current y, so a hidden right or left button is parked only along x.
		Vector2 endPos = tf.localPosition;
		endPos.x = x;

		// HideRoomPart decides between the animated and instant hide.
		HideRoomPart( tf, endPos, isAnim );
	}

	/// <summary>
	/// フロア移動を非表示(パーツ)
	/// </summary>
	protected void HideRoomYPart( Transform tf, float y, bool isAnim )
	{
		// Keeps the current x, so up, down and the floor text are parked only along y.
		Vector2 endPos = tf.localPosition;
		endPos.y = y;

		// Shares HideRoomPart with the horizontal variant.
		HideRoomPart( tf, endPos, isAnim );
	}

	/// <summary>
	/// フロア移動を表示
	/// </summary>
	public void ShowMoveRoom( bool isAnim )
	{
		// 変数
		GameMuseumRoom nowRoom = GameReference.Instance.Museum.Current;

		// Tween停止
		DOTweenEx.Clear( _moveFloorPartTwList, false );

		// どれか表示する場合
		bool isShow = false;

		// フロア移動を上下に表示
		bool isUpDown = false;

		#region フロア移動ボタンに関する処理
		// 表示期間
		// 右ボタンの部屋がある場合
		if
		(
			nowRoom.RightRoom != null &&
			nowRoom.RightRoom.Data.IsRelease
		)
		{
			// フロア移動を表示
			ShowRoomXPart( _floorRightBtn.transform, -30f, isAnim );

			// The right button sits at X -30 when shown and is parked at +30 when hidden; the left
			// button uses the mirrored values. A side button is usable only if its neighbour
			// exists and is released.
			_floorRightBtn.BtnControllable = true;

			isShow = true;
		}
		// 右ボタンの部屋がない場合
		else
		{
			// フロア移動を非表示
			HideRoomXPart( _floorRightBtn.transform, 30f, isAnim );

			// A disabled side button is also slid out, unlike up and down, which stay in place but
			// dimmed.
			_floorRightBtn.BtnControllable = false;
		}

		// 左ボタンの部屋がある場合
		if
		(
			nowRoom.LeftRoom != null &&
			nowRoom.LeftRoom.Data.IsRelease
		)
		{
			// フロア移動を表示
			ShowRoomXPart( _floorLeftBtn.transform, 30f, isAnim );

			// Any usable button sets isShow, which later starts the timed fade.
			_floorLeftBtn.BtnControllable = true;

			isShow = true;
		}
		// それ以外
		else
		{
			// フロア移動を非表示
			HideRoomXPart( _floorLeftBtn.transform, -30f, isAnim );

			// The left button is disabled when there is no left room or it is not released.
			_floorLeftBtn.BtnControllable = false;
		}

		// 上下処理
		Action<GameMuseumRoom, WorldButton> ShowUpDown
		= ( updownRoom, targetBtn ) =>
		{
			// 表示するかどうか
			bool isShowUpDown = false;

			// ゲームルームが設定されている場合
			if( updownRoom != null )
			{
				// 展示スタンドを見つけた場合
				if( updownRoom.Data.IsRelease )
				{
					// An up or down neighbour counts if it is released itself, or if its FloorRoot
					// is released. OnTapMoveFloor applies the same rule and moves to FloorRoot in
					// the second case.
					isShowUpDown = true;
				}
				// 扉部屋の場合
				else if
				(
					updownRoom.FloorRoot != null &&
					updownRoom.FloorRoot.Data.IsRelease
				)
				{
					// Covers the case where the neighbour is not released but its FloorRoot is.
					isShowUpDown = true;
				}
			}

			// 表示
			if( isShowUpDown )
			{
				// These writes go to isShow and isUpDown captured by the lambda, so the checks
				// after the two calls see them.
				targetBtn.BtnControllable = true;

				isShow = true;

				isUpDown = true;

				// A usable up or down button gets alpha 0.6. Otherwise it gets 0.25, the same pair
				// FadeinMoveFloor uses.
				targetBtn.Alpha = 0.6f;
			}
			// 非表示
			else
			{
				targetBtn.BtnControllable = false;

				// The button stays on screen but cannot be pressed.
				targetBtn.Alpha = 0.25f;
			}
		};

		// Up is evaluated first, then down. Either one alone is enough to bring in the whole
		// vertical group.
		ShowUpDown( nowRoom.UpRoom, _floorUpBtn );
		ShowUpDown( nowRoom.DownRoom, _floorDownBtn );

		// 上下ボタンを表示する場合
		if( isUpDown )
		{
			// The up button, down button and floor text move together: shown at Y -55 or parked at
			// 30. One usable direction shows both buttons, with the unusable one dimmed.
			ShowRoomYPart( _floorUpBtn.transform, -55f, isAnim );
			ShowRoomYPart( _floorDownBtn.transform, -55f, isAnim );
			ShowRoomYPart( _floorTxtGrpTf, -55f, isAnim );
		}
		else
		{
			// Neither direction is usable, so the whole vertical group is parked.
			HideRoomYPart( _floorUpBtn.transform, 30f, isAnim );
			HideRoomYPart( _floorDownBtn.transform, 30f, isAnim );
			HideRoomYPart( _floorTxtGrpTf, 30f, isAnim );
		}
		#endregion // フロア移動ボタンに関する処理

		// どれか表示している場合
		if( isShow )
		{
			// ボタンをフェードイン
			FadeinMoveFloor( true );
		}
	}

	/// <summary>
	/// フロア移動を非表示
	/// </summary>
	public void HideMoveFloor( bool isAnim )
	{
		// Parks all five parts with the same values ShowMoveRoom uses, without touching
		// BtnControllable.
		HideRoomXPart( _floorRightBtn.transform, 30f, isAnim );
		HideRoomXPart( _floorLeftBtn.transform, -30f, isAnim );
		HideRoomYPart( _floorUpBtn.transform, 30f, isAnim );
		HideRoomYPart( _floorDownBtn.transform, 30f, isAnim );
		HideRoomYPart( _floorTxtGrpTf, 30f, isAnim );
	}

	/// <summary>
	/// フロア移動をフェードイン
	/// </summary>
	public void FadeinMoveFloor( bool isAnim )
	{
		// 変数
		GameMuseum museum = GameReference.Instance.Museum;
		// The room is captured now. The fade callback below reads its Floor on every step.
		GameMuseumRoom room = museum.Current;

		// Tween停止
		_moveFloorFadeTw.Clear();
		// Stops any earlier fade so two sequences never fight over the same alphas.
		_moveFloorFadeTw = null;

		// ミュージアム移動制限がかかっている場合
		if( !museum.CanUpdateMoveType( MuseumMoveLock.NONE ) )
		{
			// 全て非表示にする
			HideMoveFloor( isAnim );

			// While the museum's move lock does not allow NONE, the buttons are hidden instead of
			// faded.
			return;
		}

		// 不透明にする
		_floorRightBtn.Alpha = 0.6f;
		_floorLeftBtn.Alpha = 0.6f;
		// The up and down buttons keep the dimmed 0.25 level when disabled, matching ShowMoveRoom.
		_floorUpBtn.Alpha = _floorUpBtn.BtnControllable ? 0.6f : 0.25f;
		_floorDownBtn.Alpha = _floorDownBtn.BtnControllable ? 0.6f : 0.25f;

		// フロアが更新されていない場合
		if( !_isRunningFloorTxt )
		{
			// フロアを更新
			UpdateRoom( room.Floor, false );
		}

		// アニメーションしながら
		if( isAnim )
		{
			// The sequence waits 2 s, then runs rate from 1 to 0 over 1 s, scaling each base
			// alpha. Example: at rate 0.5 an enabled button is 0.3, a disabled one 0.125, the
			// current floor text 0.5 and the other 0.15. The instant path leaves everything at
			// full alpha.
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval( 2 );
			seq.Append( DOVirtual.Float( 1f, 0f, 1f, ( rate ) =>
			{
				// フォワードボタンを停止
				_floorRightBtn.Alpha = rate * 0.6f;
				_floorLeftBtn.Alpha = rate * 0.6f;
				_floorUpBtn.Alpha = rate * ( _floorUpBtn.BtnControllable ? 0.6f : 0.25f );
				_floorDownBtn.Alpha = rate * ( _floorDownBtn.BtnControllable ? 0.6f : 0.25f );

				// Only floors 0 and 1 have their text faded. On any other floor the floor texts
				// keep their alpha.
				switch( room.Floor )
				{
					// テキスト0を表示、テキスト1を非表示
					case 0:
						_floor0Txt.Alpha = rate;
						_floor1Txt.Alpha = rate * 0.3f;

						break;

					// テキスト0を非表示、テキスト1を表示
					case 1:
						_floor0Txt.Alpha = rate * 0.3f;
						_floor1Txt.Alpha = rate;

						break;
				}
			} ));

			// アニメーションに追加
			_moveFloorFadeTw = seq;
		}
	}

	//--------------------------------------------------
	// フロア移動
	//--------------------------------------------------
	/// <summary>
	/// フロア移動をタップ(右)
	/// </summary>
	protected void OnMoveFloorDown( WorldButton btn )
	{
		// ボタンをフェードイン
		FadeinMoveFloor( false );
	}

	//--------------------------------------------------
	// 報酬
	//--------------------------------------------------
	/// <summary>
	/// 広告報酬を更新
	/// </summary>
	public void UpdateRewardType()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// ルーレット期間だった場合
		if( dtMgr.Game.IsRoulette() && Utils.GetRandom( 1, 10 ) <= 3 )
		{
			// Roulette is picked only during the roulette period and when the 1-to-10 draw is 3 or
			// less. CheckRewardAds calls this once at the start of each active window, so the
			// choice stays fixed for the whole window.
			_lastRewardType = RewardType.ROULETTE;
		}
		// ルーレット期間外
		else
		{
			// Any other case falls back to the visitor panel.
			_lastRewardType = RewardType.VISITOR;
		}
	}

	/// <summary>
	/// 広告報酬を表示
	/// </summary>
	public void ShowRewardPerson( bool isAnim )
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 画面が非表示の場合
		if( !_tabTf.Visible )
		{
			// Needs the tab to be visible, which ShowTab2 ensures by showing it before calling
			// here.
			return;
		}

		// 広告報酬が表示中の場合
		if( _rewardPersonContents.Visible || _rewardRouletteContents.Visible )
		{
			// Returns if either visitor panel is already up, so repeated calls from the one-second
			// timer do not restart the slide-in.
			return;
		}

		// バックボタンが残っている場合
		if( 0 < GameDialog.BackBtnList.Count )
		{
			// No panel while any back-list dialog is open.
			return;
		}

		// 展示がない場合
		if( dtMgr.Collection.GetCompCntAll() <= 0 )
		{
			// Needs at least one completed exhibit.
			return;
		}

		// バスがいる
		if( GameReference.Instance.Museum.IsBus )
		{
			// No panel while the museum reports a bus.
			return;
		}

		// 広告が存在する場合
		if( AdsManager.Instance.Video.Enable && GameAdManager.Instance.getRewardOK() )
		{
		}
		// アップグレードしてる場合
		else
		{
			// Without a video ad ready, the panel still appears for upgraded players.
			if( !dtMgr.Game.IsUpgrade.Value )
			{
				return;
			}
		}


		// 報酬時間を表示
		if( !dtMgr.RewardAdsTime.Enable.Value )
		{
			// Only during the active reward window.
			return;
		}

		// Tweenを停止
		_rewardPersonTw.Clear();
		ObjectBase targetObj = null;

		// The panel drawn for this period (UpdateRewardType): the visitor bus or the roulette.
		targetObj = ( _lastRewardType == RewardType.ROULETTE ) ? _rewardRouletteContents : _rewardPersonContents;

		// Only the panel chosen for this window is shown; the other stays as it was.
		targetObj.Show( false );

		// アニメーションしながら
		if( isAnim )
		{
			// Slides in from X -100 to 0 over 0.5 s.
			targetObj.transform.LocalPositionX( -100f );
			_rewardPersonTw = targetObj.transform.DOLocalMoveX( 0, 0.5f );
		}
		else
		{
			targetObj.transform.LocalPositionX( 0f );
		}

		// 報酬の表示位置を変更
		UpdateRewardPos( isAnim );
	}

	/// <summary>
	/// 掃除の閉館報酬を表示
	/// </summary>
	public void ShowRewardClose( bool isAnim )
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 画面が非表示の場合
		if( !_tabTf.Visible )
		{
			// Same tab-visible guard as the visitor panel.
			return;
		}

		// 掃除の閉館報酬が表示中の場合
		if( _rewardCloseContents.Visible )
		{
			// An already visible close-reward panel is left alone, so the one-second timer does
			// not re-animate it.
			return;
		}

		// バックボタンが残っている場合
		if( 0 < GameDialog.BackBtnList.Count )
		{
			// No panel while any back-list dialog is open.
			return;
		}

		// 掃除の閉館報酬がない場合
		if( !dtMgr.Game.IsCloseReward )
		{
			// No panel while there is no close reward to collect.
			return;
		}

		// Tweenを停止
		_rewardCloseTw.Clear();
		ObjectBase targetObj = _rewardCloseContents;

		targetObj.Show( false );
		// The button is enabled on show. HideRewardClose and OnTapRewardClose disable it again.
		_rewardCloseBtn.BtnControllable = true;
		// Refreshes the amount text each time the panel is shown.
		UpdateRewardCloseTxt();

		// アニメーションしながら
		if( isAnim )
		{
			// Slides in from X -100 to 0 over 0.5 s.
			targetObj.transform.LocalPositionX( -100f );
			_rewardCloseTw = targetObj.transform.DOLocalMoveX( 0, 0.5f );
		}
		else
		{
			targetObj.transform.LocalPositionX( 0f );
		}

		// 報酬の表示位置を変更
		UpdateRewardPos( isAnim );
	}

	/// <summary>
	/// 報酬テキスト更新
	/// </summary>
	public void UpdateRewardCloseTxt()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// The text is "+" followed by the formatted CloseReward amount.
		_rewardCloseTxt.Text = "+" + Utils.GetScoreString( dtMgr.Game.CloseReward.Value );
	}

	/// <summary>
	/// 報酬の表示位置を変更
	/// </summary>
	protected void UpdateRewardPos( bool isAnim )
	{
		// 変数
		float posY = 0f;

		// Tweenを停止
		_rewardMoveTw.Clear();

		// 掃除の
		if( _rewardCloseContents.Visible )
		{
			// タブを
			if( _rewardPersonContents.Visible || _rewardRouletteContents.Visible )
			{
				// Only one case moves the container: close-reward panel visible with neither
				// visitor panel visible gives -35. All other combinations give 0.
				posY = 0f;
			}
			else
			{
				// The -35 case applies when only the close-reward panel is showing.
				posY = -35f;
			}
		}
		else
		{
			if( _rewardPersonContents.Visible || _rewardRouletteContents.Visible )
			{
				posY = 0f;
			}
			else
			{
				posY = 0f;
			}
		}

		// アニメーションしながら
		if( isAnim )
		{
			// Visible is read now. During an animated hide a panel still counts as visible until
			// its OnComplete runs, so the position reflects the state before the hide.
			_rewardMoveTw = _rewardMoveContents.transform.DOLocalMoveY( posY, 0.2f );
		}
		else
		{
			// The instant path sets the Y position directly.
			_rewardMoveContents.transform.LocalPositionY( posY );
		}
	}

	/// <summary>
	/// 広告報酬を非表示
	/// </summary>
	public void HideRewardPerson( bool isAnim )
	{
		// Tweenを停止
		_rewardPersonTw.Clear();

		// アニメーションしながら
		if( isAnim )
		{
			// 表示されている場合
			if( _rewardPersonContents.Visible )
			{
				// Both panels share _rewardPersonTw. If both are visible, only the roulette tween
				// stays referenced after this block.
				_rewardPersonTw = _rewardPersonContents.transform.DOLocalMoveX( -100f, 0.5f )
				.OnComplete( () =>
				{
					// The panel is hidden only once its slide to -100 completes.
					_rewardPersonContents.Hide( false );
				});
			}

			// 表示されている場合
			if( _rewardRouletteContents.Visible )
			{
				_rewardPersonTw = _rewardRouletteContents.transform.DOLocalMoveX( -100f, 0.5f )
				.OnComplete( () =>
				{
					// The roulette panel is hidden once its slide completes.
					_rewardRouletteContents.Hide( false );
				});
			}
		}
		else
		{
			// The instant path hides both panels whether or not they were visible.
			_rewardPersonContents.Hide( false );
			_rewardRouletteContents.Hide( false );
		}

		// 報酬の表示位置を変更
		UpdateRewardPos( isAnim );
	}

	/// <summary>
	/// 掃除の閉館報酬を非表示
	/// </summary>
	public void HideRewardClose( bool isAnim )
	{
		// Tweenを停止
		_rewardCloseTw.Clear();
		// The button is disabled at once, before any animation, so the panel cannot be tapped
		// while it slides out.
		_rewardCloseBtn.BtnControllable = false;

		// アニメーションしながら
		if( isAnim )
		{
			// 表示されている場合
			if( _rewardCloseContents.Visible )
			{
				// Slides the panel to -100 and hides it when the tween completes.
				_rewardCloseTw = _rewardCloseContents.transform.DOLocalMoveX( -100f, 0.5f )
				.OnComplete( () =>
				{
					// The panel stays visible until the slide finishes.
					_rewardCloseContents.Hide( false );
				});
			}
		}
		else
		{
			// The instant path hides the panel at once.
			_rewardCloseContents.Hide( false );
		}

		// 報酬の表示位置を変更
		UpdateRewardPos( isAnim );
	}

	/// <summary>
	/// お金をキャッチ
	/// </summary>
	public GameMoney CatchMoney( int gold, Vector2 worldPos )
	{
		// 変数
		GameMoney moneyCtl = GameMoney.Create( gold, MoneyType.MONEY_BAG, GameReference.Instance.UI.transform );
		// Creates a money bag under the UI transform and places it at worldPos on the PauseDialog
		// sorting layer. It rises 12 units relative over 0.5 s, then RunCatch flies it to the
		// gauge. The method returns the object immediately, before any of that animation.
		moneyCtl.Init();

		// 座標を座標に
		moneyCtl.transform.position = worldPos;

		// 最前面に
		moneyCtl.Sorting.UpdateLayer( SortingLayerName.PauseDialog );

		// 上に移動する用のアニメーション
		moneyCtl.transform.DOLocalMoveY( 12, 0.5f )
		.SetRelative()
		.OnComplete( () =>
		{
			// The target is read when the rise ends, so any gauge movement during the rise is
			// taken into account.
			Vector3 catchPos = GameReference.Instance.UI.MoneyGauge.CatchPosition;

			// お金をキャッチ
			moneyCtl.RunCatch
			(
				catchPos,
				() =>
				{
					// 金額を保存
					DataManager.Instance.Save( DataType.BASE );
				}
			);

			// The layer drops back to UI as soon as the catch flight starts. The base save runs
			// only from RunCatch's completion callback.
			moneyCtl.Sorting.UpdateLayer( SortingLayerName.UI );

			return;
		});

		// Callers get the object back before it is caught.
		return moneyCtl;
	}

	//--------------------------------------------------
	// シェア
	//--------------------------------------------------
	/// <summary>
	/// シェアを表示
	/// </summary>
	public void ShowShare( bool isAnim )
	{
		// Tweenを停止
		_shareTw.Clear();

		// Shown before the slide, so it is visible while moving in from X -100.
		_shareContents.Show( false );

		if( isAnim )
		{
			_shareContents.transform.LocalPositionX( -100f );
			// Slides to X 0 over 0.5 s.
			_shareTw = _shareContents.transform.DOLocalMoveX( 0f, 0.5f );
		}
		else
		{
			// The instant path places it at X 0.
			_shareContents.transform.LocalPositionX( 0f );
		}
	}

	/// <summary>
	/// シェアを非表示
	/// </summary>
	public void HideShare( bool isAnim )
	{
		// Tweenを停止
		_shareTw.Clear();

		if( isAnim )
		{
			// Stays visible until the slide to -100 completes.
			_shareTw = _shareContents.transform.DOLocalMoveX( -100f, 0.5f )
			.OnComplete( () =>
			{
				// Deactivated only when the slide ends.
				_shareContents.Hide( false );
			});
		}
		else
		{
			// The instant path hides it at once.
			_shareContents.Hide( false );
		}
	}

	//--------------------------------------------------
	// チュートリアル
	//--------------------------------------------------
	/// <summary>
	/// シェアを表示
	/// </summary>
	public void ShowTutorialBtn( bool isAnim )
	{
		// Tweenを停止
		_tutorialTw.Clear();

		// Same pattern as the share button but on the Y axis, from -100 to 0.
		_tutorialBtn.Show( false );

		if( isAnim )
		{
			_tutorialBtn.transform.LocalPositionY( -100f );
			// Slides up to Y 0 over 0.5 s.
			_tutorialTw = _tutorialBtn.transform.DOLocalMoveY( 0f, 0.5f );
		}
		else
		{
			// The instant path places it at Y 0.
			_tutorialBtn.transform.LocalPositionY( 0f );
		}
	}

	/// <summary>
	/// シェアを非表示
	/// </summary>
	public void HideTutorialBtn( bool isAnim )
	{
		// Tweenを停止
		_tutorialTw.Clear();

		if( isAnim )
		{
			// Slides down to -100 and hides at completion.
			_tutorialTw = _tutorialBtn.transform.DOLocalMoveY( -100f, 0.5f )
			.OnComplete( () =>
			{
				// Deactivated only when the slide ends.
				_tutorialBtn.Hide( false );
			});
		}
		else
		{
			// The instant path hides it at once.
			_tutorialBtn.Hide( false );
		}
	}

	//--------------------------------------------------
	// ツイート
	//--------------------------------------------------
	/// <summary>
	/// ツイートに書き込み(非同期)
	/// </summary>
	public static void DoTweet( MonoBehaviour obj )
	{
		// 保存中の場合
		if( m_ImageSaving )
		{
			// m_ImageSaving is static, so a share already running on any instance makes every
			// other call return until it ends.
			return;
		}

		// ツイート(指定) 
		obj.StartCoroutine( Share() );
	}

	/// <summary>
	/// ツイート
	/// </summary>
	protected static bool m_ImageSaving = false;

	/// <summary>
	/// ツイート
	/// </summary>
	private static IEnumerator Share()
	{
		// 多重処理防止
		m_ImageSaving = true;

		// 作成ファイル名
		string file = "screenshot.png";

		// 保存先
		string path = Application.persistentDataPath + "/" + file;

		// ディレクトリがある場合
		if( System.IO.Directory.Exists( Application.persistentDataPath ) )
		{
			// 読み込んでいる場合はファイルを削除
			System.IO.File.Delete( path );

			// スクリーンショット待ち
			yield return new WaitForEndOfFrame();

			// 経過時間
			float time = 0f;

			// タイムアウトまでファイルが消えるのを待つ
			for( ; time < 5f; time += Time.deltaTime )
			{
				// Waits frame by frame, up to 5 s in total, for the deleted screenshot file to
				// actually disappear before capturing again.
				yield return null;

				// ファイル情報
				System.IO.FileInfo fi = new System.IO.FileInfo( path );

				// ファイルがなくなった場合
				if( fi == null || !fi.Exists )
				{
					break;
				}
			}

			// タイムアウトしていた場合
			if( time >= 5f )
			{
				// If the old file never disappears, the share goes ahead with no image path.
				path = null;
			}
			else
			{
				// スクリーンショット
				ScreenCapture.CaptureScreenshot( file );

				// 変数
				long filesize = 0;
				// The capture uses a bare file name while the polling checks persistentDataPath.
				// The loop waits up to 5 s until that file exists with a nonzero length.
				time = 0f;

				// ファイルができるまで待つ
				for( ; filesize == 0 && time < 5f; time += Time.deltaTime )
				{
					yield return null;

					// ファイル情報
					System.IO.FileInfo fi = new System.IO.FileInfo( path );

					// ファイルがある場合
					if( fi != null && fi.Exists )
					{
						// ファイルサイズを更新
						filesize = fi.Length;
					}
				}

				// ファイル作成に失敗した場合
				if( filesize == 0 )
				{
					// An empty or missing file after the wait also means a text-only share.
					path = null;
				}
			}
		}
		else
		{
			// Without the data directory, no capture is tried.
			path = null;
		}

		// ツイート文
		string text = string.Format( " {0} ", Utils.Localize( "share_cmt" ) );

		// The native share chooser opens only when WebMediator.no_native is false. Otherwise the
		// coroutine just finishes.
		if( !WebMediator.no_native )
		{
			// シェア
			SWorker.SocialWorker.CreateChooser(
				text,
				path
			);
		}

		// Reset on every path, so a failed capture does not block later shares.
		m_ImageSaving = false;
	}

	//--------------------------------------------------
	// その他
	//--------------------------------------------------
	/// <summary>
	/// 編集画面
	/// </summary>
	public void OnTapEdit()
	{
		// チュートリアル
		GameReference.Instance.Tutorial.UpdateTutorial( 2 );

		// The museum recenters over 1 s before the select dialog opens. Like the other menu taps,
		// the tab is hidden and comes back only through CheckTap's idle path.
		GameReference.Instance.Museum.UpdateCenterPosition( true, 1f );
		GameReference.Instance.SelectDialog.Show( true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// 現在の状態
	/// </summary>
	public void OnTapStatus()
	{
		// チュートリアル
		GameReference.Instance.Tutorial.UpdateTutorial( 7 );

		// Tutorial step 7 is advanced before the status dialog opens.
		GameReference.Instance.MuseumStatusDialog.Show( true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// アイテムボタン(ミュージアム)
	/// </summary>
	public void OnTapItemInMuseum()
	{
		// The same shop dialog opens with the museum use type.
		GameReference.Instance.ShopDialog.Show( ItemUseType.MUSEUM, true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// アイテムボタン(発掘)
	/// </summary>
	public void OnTapItemInDig()
	{
		// The same shop dialog opens with the dig use type.
		GameReference.Instance.ShopDialog.Show( ItemUseType.DIG, true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// 設定
	/// </summary>
	public void OnTapSettring()
	{
		// The config dialog opens and the tab is hidden.
		GameReference.Instance.ConfigDialog.Show( true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// 共有
	/// </summary>
	public void OnTapShare()
	{
		// Passes this component to run the share coroutine.
		DoTweet( this );
	}

	/// <summary>
	/// フロアを移動(右)
	/// </summary>
	public void OnTapMoveFloorRight()
	{
		// フロア移動
		OnTapMoveFloor( MuseumRoomDirection.RIGHT );

		// ボタンをフェードイン
		FadeinMoveFloor( true );
	}

	/// <summary>
	/// フロアを移動(左)
	/// </summary>
	public void OnTapMoveFloorLeft()
	{
		// フロア移動
		OnTapMoveFloor( MuseumRoomDirection.LEFT );

		// ボタンをフェードイン
		FadeinMoveFloor( true );
	}

	/// <summary>
	/// フロアを移動(中央)
	/// </summary>
	public void OnTapMoveFloorUp()
	{
		// フロア移動
		OnTapMoveFloor( MuseumRoomDirection.UP );

		// ボタンをフェードイン
		FadeinMoveFloor( true );
	}

	/// <summary>
	/// フロアを移動(下)
	/// </summary>
	public void OnTapMoveFloorDown()
	{
		// フロア移動
		OnTapMoveFloor( MuseumRoomDirection.DOWN );

		// ボタンをフェードイン
		FadeinMoveFloor( true );
	}

	/// <summary>
	/// フロアを移動(タップ)
	/// </summary>
	protected void OnTapMoveFloor( MuseumRoomDirection dr )
	{
		// 変数
		GameMuseum museum = GameReference.Instance.Museum;
		// The current room is read at tap time and used for the neighbour lookups below.
		GameMuseumRoom room = museum.Current;

		// 移動ロック中の場合
		if( !museum.CanUpdateMoveType( MuseumMoveLock.NONE ) )
		{
			// A locked museum ignores the tap. The caller still runs FadeinMoveFloor, which hides
			// the buttons in that state.
			return;
		}

		switch( dr )
		{
			// 右へ
			case MuseumRoomDirection.RIGHT:
				// ゲームルームが設定されている場合
				if( room.RightRoom != null )
				{
					// Unlike the button display, left and right moves need only a non-null
					// neighbour, not a released one.
					museum.MoveRoom( room.RightRoom, true );
				}

				break;

			// 左へ
			case MuseumRoomDirection.LEFT:
				// ゲームルームが設定されている場合
				if( room.LeftRoom != null )
				{
					museum.MoveRoom( room.LeftRoom, true );
				}

				break;

			// 上へ
			case MuseumRoomDirection.UP:
				// ゲームルームが設定されている場合
				GameMuseumRoom upRoom = room.UpRoom;

				if( upRoom != null )
				{
					// 展示スタンドを見つけた場合
					if( upRoom.Data.IsRelease )
					{
						// Up moves to the neighbour if it is released, or else to its released
						// FloorRoot. Otherwise the tap does nothing.
						museum.MoveRoom( upRoom, true );
					}
					// 扉部屋の場合
					else if
					(
						upRoom.FloorRoot != null &&
						upRoom.FloorRoot.Data.IsRelease
					)
					{
						// Moves to FloorRoot rather than the up room itself.
						museum.MoveRoom( upRoom.FloorRoot, true );
					}
				}

				break;

			// 下へ
			case MuseumRoomDirection.DOWN:
				// ゲームルームが設定されている場合
				GameMuseumRoom downRoom = room.DownRoom;

				if( downRoom != null )
				{
					// 展示スタンドを見つけた場合
					if( downRoom.Data.IsRelease )
					{
						// Down follows the same rule as up.
						museum.MoveRoom( downRoom, true );
					}
					// 扉部屋の場合
					else if
					(
						downRoom.FloorRoot != null &&
						downRoom.FloorRoot.Data.IsRelease
					)
					{
						// Moves to FloorRoot rather than the down room itself.
						museum.MoveRoom( downRoom.FloorRoot, true );
					}
				}

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// ルーレット
	/// </summary>
	public void OnTapRoulette()
	{
		// Opens the roulette reward dialog and hides the tab.
		GameReference.Instance.RewardDialog.ShowRoulette( true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// 報酬を受け取る
	/// </summary>
	public void OnTapReward()
	{
		// Opens the visitor reward dialog with the value 50 and hides the tab.
		GameReference.Instance.RewardDialog.ShowVisitor( 50 );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// 閉館報酬を受け取る
	/// </summary>
	public void OnTapRewardClose( WorldButton btn )
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// お金を取得
		long oldReward = dtMgr.Game.CloseReward.Value;

		// 報酬をクリア
		dtMgr.Game.ClearCloseReward();
		// The stored reward is cleared before the coin animation. The cast to int for CatchMoney
		// keeps only the low 32 bits when the amount exceeds the int range in an unchecked
		// context. The base save happens when the coin reaches the gauge.
		Debug.LogFormat( "バックグラウンド報酬(受取)：{0}", oldReward );

		// お金を取る
		CatchMoney( ( int )oldReward,
			btn.transform.position + new Vector3( 0f, 0f, 0f ) );

		// タップ許可
		btn.BtnControllable = false;

		// 掃除の閉館報酬を非表示
		HideRewardClose( true );
	}

	/// <summary>
	/// 地図
	/// </summary>
	public void OnTapMap()
	{
		// 地図ダイアログ表示
		GameReference.Instance.MapDialog.Show( StandType.TYPE_2, 1, true );
	}

	/// <summary>
	/// バックボタンを押した場合
	/// </summary>
	public void OnClickBackBtn()
	{
		// The quit path below runs only when GameDialog.BackBtnHide reports that nothing was
		// closed.
		NetworkData netDt = DataManager.Instance.Network;

		// ダイアログをなにも隠すことができない場合
		if( !GameDialog.BackBtnHide() )
		{
			// ポーズダイアログを閉じさせる
			GameReference.Instance.PauseDialog.UpdateReward();
			// Before quitting, runs the same steps as OnApplicationPause(true): pause reward
			// refresh, close-time record and base save.
			GameReference.Instance.PauseDialog.Hide( true );

			// 前回起動時間更新
			netDt.UpdateCloseUtcDate();

			// 閉じる前に保存しておく
			DataManager.Instance.Save( DataType.BASE );

			// バックグラウンドに行かせる
			Application.runInBackground = false;
			// Background running is turned off before WebMediator.Quit.
			WebMediator.Quit();
		}
	}

	/// <summary>
	/// ポーズ
	/// </summary>
	public void OnTogglePause()
	{
		// Each call flips the state, so paired calls pause and then resume the museum.
		_isTogglePause = !_isTogglePause;

		// 一時停止
		if( _isTogglePause )
		{
			GameReference.Instance.Game.PauseMuseum();
		}
		// 再開
		else
		{
			GameReference.Instance.Game.ResumeMuseum();
		}
	}

	/// <summary>
	/// エンディングトリガー
	/// </summary>
	public void ShowEnding()
	{
		// ダイアログが残っている場合
		if( 0 < GameDialog.BackBtnList.Count )
		{
			// No ending while a back-list dialog is open, and nothing retries the call.
			return;
		}

		// ミュージアム移動中
		if( GameReference.Instance.Museum.MoveType != MuseumMoveType.AUTO )
		{
			// Also skipped unless the museum is in AUTO.
			return;
		}

		// エンディングダイアログを表示
		GameReference.Instance.EndingDialog.Show( true );

		// タブを非表示
		HideTab( true );
	}

	/// <summary>
	/// レビューダイアログ
	/// </summary>
	public void ShowReview()
	{
		// Runs the same dialog and movement guards as ShowEnding, plus the exhibit and rated
		// checks.
		DataManager dtMgr = DataManager.Instance;

		// ダイアログが残っている場合
		if( 0 < GameDialog.BackBtnList.Count )
		{
			return;
		}

		// ミュージアム移動中
		if( GameReference.Instance.Museum.MoveType != MuseumMoveType.AUTO )
		{
			return;
		}
		// 展示が2個より少ない場合
		if( dtMgr.Collection.GetCompCntAll() < 2 )
		{
			// Needs at least 2 completed exhibits.
			return;
		}

		// 既にレビュー済み
		if( dtMgr.Game.IsRated.Value )
		{
			// The flag blocks any further review prompt.
			return;
		}

		// レビューダイアログを表示
		GameReference.Instance.ReviewDialog.Show( true );

		// レビュー済みに変更
		dtMgr.Game.IsRated.Value = true;
	}

	//--------------------------------------------------
	// テスト
	//--------------------------------------------------
	/// <summary>
	/// お金テスト
	/// </summary>
	public void OnTestMoney()
	{
		// Adds 10000 gold; the false argument is passed through to GoldAmount.Add.
		DataManager.Instance.GoldAmount.Add( 10000, false );
	}

	/// <summary>
	/// ドラッグ処理
	/// </summary>
	public void OnTestDialogRelease()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 展示をすべてレベルアップ
		List<DisplayData> dpList = dtMgr.Museum.Current.Display.List;

		for( int i = 0; i < dpList.Count; ++i )
		{
			// Calls MakeStand on every display of the current museum, then saves base data and
			// refreshes the room's displays with the value 6.
			dpList[i].MakeStand();
		}

		// データセーブ
		dtMgr.Save( DataType.BASE );

		// ミュージアム更新
		GameReference.Instance.Museum.Current.UpdateDisplay( 6 );
	}

	/// <summary>
	/// デバッグ用段差
	/// </summary>
	public void OnTestDebugTile()
	{
		// Turns on the debug tile flag of the current room.
		GameMuseum museum = GameReference.Instance.Museum;

		// デバッグ用段差表示
		museum.Current.IsDebugTile = true;
	}

	/// <summary>
	/// アップグレードキー
	/// </summary>
	public void OnTestUpgrade()
	{
		// 広告マネージャ更新
		AdsManager.Instance.ReleaseUpgrade();
	}

	/// <summary>
	/// アップグレードキー
	/// </summary>
	public void OnTestAds()
	{
		// Opens the ad manager's test suite.
		AdsManager.Instance.ShowTestSuite();
	}

	/// <summary>
	/// アナリティクス
	/// </summary>
	public void OnTestAnalytics()
	{
	}

	/// <summary>
	/// 発掘到達テスト
	/// </summary>
	public void OnTestReachFossil()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 現在選択している展示
		DisplayData dpData = dtMgr.Museum.Current.Display.Selected;

		// 選択展示が設定されていない場合
		if( dpData == null || dpData.Own.Target == null )
		{
			// Nothing happens without a selected display that has a target.
			return;
		}

		// 完成している場合
		if( dpData.Own.Target.IsComplete )
		{
			// A complete target is left unchanged.
			return;
		}

		// 最初の一個があるかどうか
		bool isFirstOwn = false;

		// 探しているパーツを発見する
		for( int i = 0; i < dpData.Own.Target.PartList.Count; ++i )
		{
			// 変数
			FossilPartData ftData = dpData.Own.Target.PartList[i];

			// いずれかのパーツが見つかっていない場合
			if( !isFirstOwn && !ftData.IsOwn )
			{
				// The first unowned part is skipped and every other part gets AddPartCnt,
				// including parts already owned. Example: parts [owned, missing, missing] add
				// parts 0 and 2, leaving part 1 missing.
				isFirstOwn = true;
			}
			// 化石パーツを見つける
			else
			{
				// Every part other than the first unowned one is added here.
				dpData.Own.Target.AddPartCnt( ftData.Id, true );
			}
		}

		// プレイ時間を設定して今すぐ共有ボタン表示
		dpData.Own.Target.AddPlayCnt( 5, true );
	}

	/// <summary>
	/// クラウド: シグアウト
	/// </summary>
	public void OnTestCloudSignOut()
	{
		// クラウド
		CloudManager clMgr = CloudManager.Instance;

		clMgr.SignOut( () =>
		{
			// Logs the sign-out result.
			Debug.Log( "CloudManager: ログアウトしました。" );

			return;
		});
	}

	/// <summary>
	/// クラウド: リスト取得
	/// </summary>
	public void OnTestCloudList()
	{
		// クラウド
		CloudManager clMgr = CloudManager.Instance;

		// ログイン
		clMgr.SignIn( ( isSuccess, errStr ) =>
		{
			// ログイン成功
			if( isSuccess )
			{
				// The data list is requested only after a successful sign-in.
				clMgr.GetDataList();
			}
			// ログイン失敗
			else
			{
				// A failed sign-in is only logged.
				Debug.Log( "CloudManager: ログインに失敗しました。" );
			}

			return;
		});
	}

	/// <summary>
	/// クラウド: 削除
	/// </summary>
	public void OnTestCloudRemove()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// クラウド
		CloudManager clMgr = CloudManager.Instance;

		// ログイン
		clMgr.SignIn( ( isSuccess, errStr ) =>
		{
			// ログイン成功
			if( isSuccess )
			{
				// Deletes the cloud file named savedata.dat, the same name used by load and save.
				clMgr.DeleteData( "savedata.dat", ( isSuccess2 ) =>
				{
					// 削除成功
					if( isSuccess2 )
					{
						OSManager.Instance.ShowMessage(
							string.Empty,
							"削除に成功しました。",
							Utils.Localize( "T_OK" )
						);

						// 日付を最小時間に更新
						dtMgr.Game.CloudDate.Value = System.DateTime.MinValue;
						// After a successful delete, CloudDate is reset to MinValue and the base
						// data saved, so the local record no longer shows a backup date.
						dtMgr.Save( DataType.BASE );
					}
					// 削除失敗
					else
					{
						// A failed delete shows a message and changes no local data.
						OSManager.Instance.ShowMessage(
							string.Empty,
							"削除に失敗しました。",
							Utils.Localize( "T_OK" )
						);
					}

					return;
				});
			}
			// ログイン失敗
			else
			{
				// A failed sign-in shows the localized login-failed message.
				OSManager.Instance.ShowMessage(
					string.Empty,
					Utils.Localize( "T_CLOUD_LOGIN_FAILED" ),
					Utils.Localize( "T_OK" )
				);
			}

			return;
		});
	}

	/// <summary>
	/// クラウド: ロード番兵
	/// </summary>
	public void OnCloudLoadConfirm()
	{
		// Goes straight to the load flow without any extra step.
		OnCloudLoad();
    }

	/// <summary>
	/// クラウド: ロード
	/// </summary>
	protected void OnCloudLoad()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// クラウド
		CloudManager clMgr = CloudManager.Instance;

		// 購入カバー表示
		GameReference.Instance.CloudDialog.ShowPurchaseCover();

		// ログイン
		clMgr.SignIn( ( isSuccess, errStr ) =>
		{
			// ログイン成功
			if( isSuccess )
			{
				// The purchase cover stays up from here until a failure, a NO answer or the app
				// quits.
				clMgr.LoadData( "savedata.dat", ( isSuccess2, dataStr, err2Str ) =>
				{
					// ロード成功
					if( isSuccess2 )
					{
						// A successful load with an empty payload counts as no cloud data.
						if( string.IsNullOrEmpty( dataStr ) )
                        {
							// 購入カバー非表示
							GameReference.Instance.CloudDialog.HidePurchaseCover();

							OSManager.Instance.ShowMessage(
								string.Empty,
								Utils.Localize( "T_CLOUD_NON_EXIST" ),
								Utils.Localize( "T_OK" )
							);

							return;
						}

						// 引き継ぎキーを設定
						dtMgr.SetCloudJson( dataStr );

						// 保存されてる日付
						string saveDate = string.Empty;

						try
                        {
							/// 前回の日付
							System.DateTime prevDate = System.DateTime.MinValue;
							// DataType is switched to CLOUD after SetCloudJson, so the date key
							// below is read from the downloaded data, not the local save.
							dtMgr.DataType = DataType.CLOUD;

							// 日付を取得
							string id = dtMgr.Game.CreateVarId( dtMgr.Game.CloudDate.Key );
							// If the key is missing, the default is the ticks of
							// DateTime.MinValue. If parsing fails, prevDate stays MinValue.
							string dateStr = EncPlayerPrefs.GetString( id, prevDate.Ticks.ToString() );

							// 日付キーが存在しない場合
							long dateNum = 0;

							// The stored ticks are read as UTC.
							if( long.TryParse( dateStr, out dateNum ) )
							{
								// DateTime形式をUTCで保存
								prevDate = new System.DateTime( dateNum, System.DateTimeKind.Utc );
							}

							// 現在参照しているタイムゾーン
							System.TimeZone tz = System.TimeZone.CurrentTimeZone;

							// グリニッジ標準時とのローカル時間
							System.TimeSpan localSpan = tz.GetUtcOffset( DateTime.Now );

							// ローカル時間に調整
							prevDate += localSpan;

							// 時間を取得
							saveDate = string.Format( "{0} {1} SAVED",
								prevDate.ToShortDateString(),
								prevDate.ToShortTimeString()
							);
						}
						catch( System.Exception ex )
						{
							// Any exception while reading the date is treated the same as missing
							// cloud data.
							Debug.LogFormat( "Exception: {0}", ex.ToString() );

							// 購入カバー非表示
							GameReference.Instance.CloudDialog.HidePurchaseCover();

							OSManager.Instance.ShowMessage(
								string.Empty,
								Utils.Localize( "T_CLOUD_NON_EXIST" ),
								Utils.Localize( "T_OK" )
							);

							return;
						}

						// 確認
						string confirmStr =
							Utils.Localize( "T_CLOUD_LOAD_CONFIRM" ) + "\n\n" +
							saveDate;

						// The confirmation text shows the saved date shifted by the current local
						// UTC offset: 12:00 UTC with a +9 h offset shows as 21:00.
						OSManager.Instance.ShowDialog(
							string.Empty,
							confirmStr,
							Utils.Localize( "T_CLOUD_LOAD_YES" ),
							Utils.Localize( "T_CLOUD_LOAD_NO" ),
							( result ) =>
							{
								// YES
								if( result == OSManager.DialogResult.YES )
								{
									// ロード
									dtMgr.Load( DataType.CLOUD );

									// 保存
									dtMgr.Save( DataType.BASE );
									// The cloud data is loaded and written to the base save, then
									// saving is disabled so nothing overwrites it before the app
									// quits after OK.
									dtMgr.SaveEnable = false;

									// 引き継ぎに成功したのを見せたあと
									DOVirtual.DelayedCall( 0.5f, () =>
									{
										OSManager.Instance.ShowMessage(
											string.Empty,
											Utils.Localize( "T_CLOUD_LOAD_SUCCESS" ),
											Utils.Localize( "T_OK" ),
											( result2 ) =>
											{
                                                // The app quits only after the success message is
                                                // dismissed.
                                                Application.runInBackground = false;
                                                WebMediator.Quit();
                                                return;
                                            }
										);

										return;
									} );
								}
								// NO
								else
								{
									// 購入カバー非表示
									GameReference.Instance.CloudDialog.HidePurchaseCover();
								}

								// A NO answer just removes the cover; DataType stays set as it was
								// during the date read.
								return;
							});
					}
					// ロード失敗
					else
					{
						// 購入カバー非表示
						GameReference.Instance.CloudDialog.HidePurchaseCover();

						OSManager.Instance.ShowMessage(
							string.Empty,
							Utils.Localize( "T_CLOUD_LOAD_FAILED" ) + "\n" + err2Str,
							Utils.Localize( "T_OK" )
						);
					}

					// Each branch removes the cover and shows a localized message with the error
					// text.
					return;
				});
			}
			// ログイン失敗
			else
			{
				// 購入カバー非表示
				GameReference.Instance.CloudDialog.HidePurchaseCover();

				OSManager.Instance.ShowMessage(
					string.Empty,
					Utils.Localize( "T_CLOUD_LOGIN_FAILED" ) + "\n" + errStr,
					Utils.Localize( "T_OK" )
				);
			}

			// A login failure removes the cover and appends errStr to the message.
			return;
		});
	}

	/// <summary>
	/// クラウド: セーブ
	/// </summary>
	public void OnCloudSave()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// クラウド
		CloudManager clMgr = CloudManager.Instance;

		// 購入カバー表示
		GameReference.Instance.CloudDialog.ShowPurchaseCover();

		// 以前の日付を保存
		System.DateTime lastDate = dtMgr.Game.CloudDate.Value;

		// 日付を現在の時間に更新
		dtMgr.Game.CloudDate.Value = System.DateTime.UtcNow;
		// The new date is stamped and saved into the cloud data before the JSON is taken, so the
		// upload carries it. Both failure paths restore the previous date and save base data.
		dtMgr.Save( DataType.CLOUD );

		// 現在のデータ
		string dataStr = dtMgr.GetCloudJson();

		// ログイン
		clMgr.SignIn( ( isSuccess, errStr ) =>
		{
			// ログイン成功
			if( isSuccess )
			{
				// Uploads the JSON captured before sign-in, under savedata.dat.
				clMgr.SaveData( "savedata.dat", dataStr, ( isSuccess2, err2Str ) =>
				{
					// 保存成功
					if( isSuccess2 )
					{
						// 保存
						dtMgr.Save( DataType.BASE );

						// 購入カバー非表示
						GameReference.Instance.CloudDialog.HidePurchaseCover();

						OSManager.Instance.ShowMessage(
							string.Empty,
							Utils.Localize( "T_CLOUD_BACKUP_SUCCESS" ),
							Utils.Localize( "T_OK" )
						);

						// ダイアログのアイコンを更新
						GameReference.Instance.CloudDialog.UpdateView();
					}
					// 保存失敗
					else
					{
						// 日付を元に戻す
						dtMgr.Game.CloudDate.Value = lastDate;
						// On a failed upload, the date is restored and the base save rewritten.
						dtMgr.Save( DataType.BASE );

						// 購入カバー非表示
						GameReference.Instance.CloudDialog.HidePurchaseCover();

						OSManager.Instance.ShowMessage(
							string.Empty,
							Utils.Localize( "T_CLOUD_BACKUP_FAILED" ) + "\n" + err2Str,
							Utils.Localize( "T_OK" )
						);
					}

					return;
				});
			}
			// ログイン失敗
			else
			{
				// 日付を元に戻す
				dtMgr.Game.CloudDate.Value = lastDate;
				// On a failed login, the date is restored the same way.
				dtMgr.Save( DataType.BASE );

				// 購入カバー非表示
				GameReference.Instance.CloudDialog.HidePurchaseCover();

				OSManager.Instance.ShowMessage(
					string.Empty,
					Utils.Localize( "T_CLOUD_LOGIN_FAILED" ) + "\n" + errStr,
					Utils.Localize( "T_OK" )
				);
			}

			return;
		});
	}

	/// <summary>
	/// 広告報酬チェック
	/// </summary>
	protected void CheckRewardAds()
	{
		// 変数
		DataManager dtMgr = DataManager.Instance;

		// 報酬時間を表示
		TimeData adsDt = dtMgr.RewardAdsTime;

		// Every second, the close-reward panel follows IsCloseReward. Both calls return early or
		// only re-hide, so repeating them does no harm to an unchanged state.
		if( dtMgr.Game.IsCloseReward )
		{
			ShowRewardClose( true );
		}
		// 掃除の閉館報酬を非表示
		else
		{
			HideRewardClose( true );
		}

		// 清掃している場合
		if( adsDt.Enable.Value )
		{
			// 報酬が期限切れな場合
			if( !adsDt.HasSecLeft() )
			{
				// 後は次の切断報酬までは回復しない
				adsDt.SecLeftLimit = GameRewardDialog.REWARD_VISITOR_REST_SEC;
				// The timer alternates between two windows. When an active window runs out it
				// switches to the rest limit, disables the reward and restarts the timer. When a
				// rest runs out it switches back to the run limit and enables the reward.
				adsDt.Enable.Value = false;
				adsDt.Clear();
			}
		}
		// 回復している場合
		else
		{
			// 報酬が期限切れな場合
			if( !adsDt.HasSecLeft() )
			{
				// 後は次の清掃で報酬がもらえる
				adsDt.SecLeftLimit = GameRewardDialog.REWARD_VISITOR_RUN_SEC;
				// The next active window starts here with the run length.
				adsDt.Enable.Value = true;
				adsDt.Clear();
			}
		}

		// 清掃中の場合
		if( dtMgr.RewardAdsTime.Enable.Value )
		{
			// 表示終了の場合
			if( !_isShowRewardContents )
			{
				// 報酬タイプを更新
				UpdateRewardType();
			}

			// 報酬を表示
			ShowRewardPerson( true );

			// Because of this flag, UpdateRewardType runs only on the first tick of each active
			// window. ShowRewardPerson, called every tick, returns while a panel is visible.
			_isShowRewardContents = true;
		}
		// 報酬表示を非表示
		else
		{
			// 報酬表示してない場合
			HideRewardPerson( true );
			// The flag clears when the window closes, so the next active window picks a fresh
			// reward type.
			_isShowRewardContents = false;
		}
	}

	//--------------------------------------------------
	// クラス変数
	//--------------------------------------------------
	/// <summary>
	/// ドラッグ種類
	/// </summary>
	protected enum DragType
	{
		/// <summary>
		/// NONE is a press that does nothing until release. MONEY collects coins on every frame of
		/// the press. MOVE scrolls the museum vertically.
		/// </summary>
		NONE,			/// なし
		MONEY,			/// お金
		MOVE,			/// 移動
	}
}
