/*
 * Runs one fossil dig session inside a dialog. Show(dt, isAnim) stops the music, calls
 * InitResearch to fill the block group with fossil parts, at most one fossil piece and gold, then
 * slides the dig area, sky and footer into view. The block group reports each dig, the game start
 * and the game finish through the three events wired in Init. Each dig darkens the cover, moves
 * the sky animation forward, and may offer a stamina reward once few blocks are left. Hide gives
 * back the dig price if the game never started; if the game is running, it ends the game and
 * returns early.
 */
using System;
using System.Collections.Generic;

using com.norriria.gameworks;
using UnityEngine;
using DG.Tweening;

//====================================================================================
// タッチして、鉱脈を探す
// 
//====================================================================================
public class GameResearchDialog : GameDialog
{
		//**********************************************
		// Inspectorより設定するメンバ
		//**********************************************
		[SerializeField]
		protected Transform _mask;
		[SerializeField]
		protected Transform _researchGrpTf;
		[SerializeField]
		protected Transform _bgTf;
		[Space(10f)]
		[SerializeField]
		protected GameBlockGroup _blockGrp;
		[SerializeField]
		protected SpriteRenderer _coverRdr;
		[SerializeField]
		protected Animator _skyAnim;
		[SerializeField]
		protected Animator _labelAnim;
		[Space(5f)]
		[SerializeField]
		protected ObjectBase _footerContents;
		[SerializeField]
		protected ObjectBase _itemContents;
		[SerializeField]
		protected ObjectBase _rewardContents;
		[Space(5f)]
		[SerializeField]
		protected WorldButton _closeBtn;
		[SerializeField]
		protected WorldButton _rateBtn;
		[SerializeField]
		protected WorldButton _rewardBtn;
		[SerializeField]
		protected WorldAnchor _footerAnchor;

		//**********************************************
		// メンバ変数
		//**********************************************
		// state
		protected DisplayData _dt = null;
		/// <summary>
		/// Number of stamina rewards granted this session; once it is above zero, ShowReward stops
		/// offering the button until InitResearch resets it.
		/// </summary>
		protected int _rewardCnt = 0;

		// campus
		protected float _targetSkyRate = 0f;
		protected float _currentSkyRate = 0f;
		/// <summary>
		/// Looping tween that steps _currentSkyRate toward _targetSkyRate; null means no stepping
		/// is running, and OnBlockGroupSearch only starts a new one then.
		/// </summary>
		protected Tween _skyTw = null;

		// content
		protected Tween _footerTw = null;
		protected Tween _itemTw = null;
		protected Tween _rewardTw = null;

		// control
		protected bool _isControl = false;
		/// <summary>
		/// Set at the end of Show and cleared by OnGameFinish or Hide; while it is set, Hide either
		/// refunds the dig price or ends the running game.
		/// </summary>
		protected bool _isRepayment = false;

		//**********************************************
		// プロパティ
		//**********************************************
		// group
		public GameBlockGroup BlockGroup
		{
				get { return _blockGrp; }
		}

		// state
		public DisplayData Data
		{
				get { return _dt; }
		}
		public bool IsRewarded
		{
				get { return 0 < _rewardCnt; }
		}

		// part
		public List<GameResearchPartBase> PartList
		{
				get { return _blockGrp.PartList; }
		}

		//==========================================
		// Unity上の処理
		//==========================================
		public override bool Init()
		{
				if (!base.Init()) { return false; }
				// These subscriptions are removed again in OnDestroy.
				_blockGrp.OnResearch += OnBlockGroupSearch;
				_blockGrp.OnStart += OnGameStart;
				_blockGrp.OnFinish += OnGameFinish;
				// The mask starts collapsed; Show's animation opens it.
				_mask.ScaleY(0);
				return true;
		}

		//==========================================
		// private
		//==========================================
		protected void OnDestroy()
		{
				_blockGrp.OnResearch -= OnBlockGroupSearch;
				_blockGrp.OnStart -= OnGameStart;
				_blockGrp.OnFinish -= OnGameFinish;
		}

		//==========================================
		// Public - Menber
		//==========================================
		// 初期化
		public void InitResearch(DisplayData dt)
		{
				Init();
				DataManager db = DataManager.Instance;

				//====================================
				// Member
				_dt = dt;
				_targetSkyRate = 0f;
				_currentSkyRate = 0f;
				_rewardCnt = 0;

				//====================================
				// post
				if (_skyTw != null) { _skyTw.Kill(false); _skyTw = null; }

				//====================================
				// Asset
				FossilData fossil = _dt.Own.Target;

				//====================================
				// Control
				Mivera.Utils.Play(_labelAnim, "ResearchLabel_None", 1f);
				// Label sprites move to the ResearchDialog sorting layer and are clipped to the
				// mask, so the labels draw only inside the dig area.
				SpriteRenderer[] rdrArr = _labelAnim.GetComponentsInChildren<SpriteRenderer>(true);
				for (int i = 0; i < rdrArr.Length; i++)
				{
						SpriteRenderer rdr = rdrArr[i];
						rdr.sortingLayerName = "ResearchDialog";
						rdr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
				}

				// The player's current stamina goes to the block group; its completion callback
				// starts the game and switches to the research music.
				_blockGrp.Init(
						_dt.Own.Target.Id,
						fossil.StageEt,
						db.Player.Stamina.Value,
						true,
						()=>{
								_blockGrp.StartGame();
								SoundManager.Instance.PlayBgm(BgmType.Research);
						});

				//-------------------------------------
				// 化石用意
				int maxFossil = 2;
				int countFossil = 0;
				List<int> layerIdxList = new List<int>();
				switch (fossil.StageEt.Layer)
				{
				case 1: layerIdxList.AddRange(new int[] {0,0,0,0,0,0}); break;
				case 2: layerIdxList.AddRange(new int[] {0,0,1,1,1,1 }); break;
				case 3: layerIdxList.AddRange(new int[] {0,1,1,2,2,2 }); break;
				}
				layerIdxList.Shuffle();
				List<FossilPartData> notOwnList = new List<FossilPartData>();
				List<FossilPartData> ownList = new List<FossilPartData>();
				fossil.GetParts(maxFossil, ref notOwnList, ref ownList);
				bool isAvoid = false;
				// The loop runs while i < maxFossil or until one AddFossil succeeds; on passes
				// that reach the end, the break stops it once i reaches 10.
				for (int i = 0; i < maxFossil || isAvoid == false; i++)
				{
						List<FossilPartData> fpList = null;

						// 達成
						if (fossil.IsComplete)
						{
								// A completed fossil only draws from parts the player already
								// owns.
								fpList = ownList;
						}
						// #210922
						else if(fossil.OwnPercent.Value <= 30 && fossil.PartCnt.Value <= 6)
						{
								// At 30% ownership or less, with at most 6 parts, only unowned
								// parts are used.
								fpList = notOwnList;
						}
						else
						{
								// Otherwise the stage entity decides per pass: FirstNotOwn on the
								// first pass and SecondNotOwn on later ones. An empty unowned list
								// skips the pass, and an empty owned list falls back to the
								// unowned one.
								bool isAdjust = true;
								if (i == 0)
								{
										isAdjust = fossil.StageEt.FirstNotOwn();
								}
								else
								{
										isAdjust = fossil.StageEt.SecondNotOwn();
								}

								if (isAdjust)
								{
										fpList = notOwnList;
										if (fpList.Count <= 0) { continue; }
								}
								else
								{
										fpList = ownList;
										if (fpList.Count <= 0) { fpList = notOwnList; }
								}
						}

						// The head of the chosen list is only removed when AddFossil succeeds, so
						// a failed placement retries the same part on the next pass.
						FossilPartData fpData = fpList[0];
						// #211010
						if (_blockGrp.AddFossil(fpData, layerIdxList[i % layerIdxList.Count], false))
						{
								countFossil++;
								isAvoid = true;

								// remove
								fpList.RemoveAt(0);
						}

						if (10 <= i) { break; }
				}

				//-------------------------------------
				// フォッシルピース等級化石
				int left = dt.Own.Target.PartList.Count - dt.Own.Target.PartCntIdentity;
				// #210929
				bool isAppearFossilPiece = (0 < left && left <= 2);
				if (isAppearFossilPiece == false)
				{
						// The piece list is reordered at random, and the first piece whose
						// AppearNext is true is placed before the loop breaks, so at most one
						// piece per dig. Layer 1 stages always use layer index 0.
						dt.Own.Target.StagePieceEtList.Shuffle();
						for (int i = 0; i < dt.Own.Target.StagePieceEtList.Count; i++)
						{
								StagePieceEntity piece = dt.Own.Target.StagePieceEtList[i];
								if (piece.AppearNext())
								{
										CollectionData col = db.Collection.GetById(piece.PieceFossilId);
										// #210922
										int layerIdx = 0;
										switch (fossil.StageEt.Layer)
										{
										// 20% 80%
										case 2: layerIdx = Utils.GetRandomIdx(new int[]{ 20,80 }); break;
										// 10% 30% 60%
										case 3: layerIdx = Utils.GetRandomIdx(new int[]{ 10,30,60 }); break;
										}
										// A placed piece counts toward countFossil, which decides
										// the extra gold below.
										if (_blockGrp.AddFossilPiece(col.Target, col.PieceIdNext, layerIdx, true))
										{
												countFossil++;
										}
										break;
								}
						}
				}

				//-------------------------------------
				// 現金
				int gold = fossil.StageEt.Gold;
				int goldCnt = fossil.StageEt.GoldCnt;
				// Placing fewer than two items adds two gold drops. For example, GoldCnt 3 with
				// one fossil placed gives 5 drops, with layers cycling through the same shuffled
				// list.
				if (countFossil < maxFossil)
				{
						goldCnt += 2;
				}
				for (int i = 0; i < goldCnt; i++)
				{
						_blockGrp.AddMoney(gold, layerIdxList[i % layerIdxList.Count]);
				}
		}

		//==========================================
		// Virtual - Menber
		//==========================================
		public override void Show(bool isAnim)
		{
				// This dialog needs DisplayData, so the plain Show only logs an exception and
				// shows nothing.
				Debug.LogException(new System.Exception("GameUIResearchDialog: Show (DisplayData dt, bool isAnim)を利用してください。"));
		}
		public void Show(DisplayData dt, bool isAnim)
		{
				base.Show(isAnim);

				// Steps run in this order: stop the music, collapse the mask, rebuild the dig with
				// InitResearch, then reset the visuals.
				_isControl = true;

				SoundManager.Instance.StopBgm();

				_mask.ScaleY(0);

				InitResearch(dt);

				// Control
				_coverRdr.Alpha(0);
				// Background sprites are set to full alpha here, so the fade-in below returns them
				// to 1.
				SpriteRenderer[] rdrArr = _bgTf.GetComponentsInChildren<SpriteRenderer>(true);
				_skyAnim.enabled = true;
				for (int i = 0; i < rdrArr.Length; i++)
				{
						SpriteRenderer rdr = rdrArr[i];
						rdr.Alpha(1);
				}
				Mivera.Utils.Play(_skyAnim, "SkyAnim", 0f, 0f);

				// calc
				_footerAnchor.Init();
				// The resting height of the dig area is 212 units above the footer anchor; the
				// anchor is initialised first so its position is current.
				float researchGrpY = _footerAnchor.transform.localPosition.y + 212f;

				if (isAnim)
				{
						// After 0.4 s the mask opens to 6.4 over 0.2 s and the dig area rises from
						// -640 over 0.5 s. The background fades in while the sky animator is off,
						// and the animator is turned back on once the fade ends.
						_skyAnim.transform.LocalPositionY(-640f);
						DOVirtual.DelayedCall(0.4f, ()=>{
								float duration = 0.5f;
								_mask.DOScaleY(6.4f, 0.2f);
								_researchGrpTf.LocalPositionY(-640f);
								_researchGrpTf.DOLocalMoveY(researchGrpY, duration);

								_skyAnim.transform.LocalPositionY(5f);
								_skyAnim.enabled = false;
								for (int i = 0; i < rdrArr.Length; i++)
								{
										SpriteRenderer rdr = rdrArr[i];
										// Each sprite's current alpha is saved so the fade returns
										// to it.
										float a = rdr.color.a;
										rdr.Alpha(0);
										rdr.DOFade(a, duration);
								}

								DOVirtual.DelayedCall(duration, () => {
										_skyAnim.enabled = true;
								});
						});
				}
				else
				{
						_researchGrpTf.LocalPositionY(researchGrpY);
				}

				// Content
				ShowFooter(isAnim);
				HideReward(false);

				GameReference.Instance.Tutorial.ShowTutorial(6);

				// A video ad is loaded ahead of time for the reward button.
				AdsManager.Instance.Video.PreCache();
				// Set last, so any later Hide takes the refund or end-game path.
				_isRepayment = true;
		}
		public override void Hide(bool isAnim)
		{
				//============================
				// Check
				if (_isInit == false) { return; }
				SpriteRenderer[] rdrArr = _bgTf.GetComponentsInChildren<SpriteRenderer>(true);

				//============================
				// 返却処理
				// #211005
				if (_isRepayment)
				{
						_isRepayment = false;

						if (_blockGrp.IsStart == false)
						{
								DataManager db = DataManager.Instance;
								db.GoldAmount.Add(_dt.Own.Target.StageEt.DigPrice, false, true);
								Debug.LogFormat("返金しました。:{0}", _dt.Own.Target.StageEt.DigPrice);

								// #211012
								SoundManager.Instance.FadeoutBgm(0.5f, () => { SoundManager.Instance.PlayBgm(BgmType.Game); });
						}
						else
						{
								_blockGrp.EndGame(0f);
								HideFooter(isAnim);
								HideReward(isAnim);
								return;
						}
				}

				//============================
				if (isAnim)
				{
						// The dig area slides to -480 and the background fades out. After the same
						// duration, the sky animator is turned back on and the mask collapses,
						// ready for the next Show.
						float duration = HideDuration;
						_researchGrpTf.DOLocalMoveY(-480f, duration);
						_skyAnim.enabled = false;
						for (int i = 0; i < rdrArr.Length; i++)
						{
								SpriteRenderer rdr = rdrArr[i];
								rdr.DOFade(0f, duration);
						}
						DOVirtual.DelayedCall(duration, () => {
								_skyAnim.enabled = true;
								_mask.ScaleY(0);
						});
						base.Hide(true);
				}
				else
				{
						base.Hide(false);
				}

				HideFooter(isAnim);
				HideReward(isAnim);

				// Control
				if (_isControl)
				{
				}
				_isControl = false;
		}
		public void ShowFooter(bool isAnim = true)
		{
				DataManager db = DataManager.Instance;
				// Earlier footer and item tweens are cleared before new ones are stored in the
				// same fields.
				_footerTw.Clear();
				_itemTw.Clear();

				// control
				_footerContents.Show(false);
				_itemContents.Show(false);
				_closeBtn.BtnControllable = true;

				// The rate button shows only from player level 10 upward.
				if (10 <= db.Player.Level.Value)
				{
						_rateBtn.Show(false);
				}
				else
				{
						_rateBtn.Hide(false);
				}

				if (isAnim)
				{
						_footerContents.transform.LocalPositionY(-100f);
						_footerTw = _footerContents.transform.DOLocalMoveY(0f, 0.5f);
						_itemContents.transform.LocalPositionY(-100f);
						_itemTw = _itemContents.transform.DOLocalMoveY(0f, 0.5f);
				}
				else
				{
						_footerContents.Show(false);
						_itemContents.Show(false);
				}

				// ShowReward checks its own conditions, so this may show nothing.
				ShowReward(isAnim);
		}
		public void HideFooter(bool isAnim = true)
		{
				_footerTw.Clear();
				_closeBtn.BtnControllable = false;

				if (isAnim)
				{
						_footerTw = _footerContents.transform.DOLocalMoveY(-60f, 0.5f).OnComplete(()=>{
								_footerContents.Hide(false);
						});
						_itemTw = _itemContents.transform.DOLocalMoveY(-60f, 0.5f).OnComplete(()=>{
								_itemContents.Hide(false);
						});
				}
				else
				{
						_footerContents.Hide(false);
						_itemContents.Hide(false);
				}

				HideReward(isAnim);
		}
		public void ShowReward(bool isAnim)
		{
				// #211005
				if( BlockGroup.Status == ResearchStatus.RESULT)
				{
						return;
				}

				// progress is the percentage of blocks left. With 30 of 100 left it is 30 and the
				// offer can appear; with 31 left it is 31 and it returns.
				int progress = Mathf.RoundToInt((BlockGroup.CountLeft / (float)BlockGroup.CountTotal) * 100);
				if (0 < BlockGroup.CountLeft && progress <= 30 && _rewardContents.Visible == false)
				{
				}
				else
				{
						return;
				}

				DataManager db = DataManager.Instance;
				_rewardTw.Clear();

				// is reward
				if (IsRewarded) { return; }

				// #211007
				if (AdsManager.Instance.Video.Enable && SingletonMono<GameAdManager>.Instance.getRewardOK() || db.Game.IsUpgrade.Value) { }
				else { return; }

				// control
				_rewardBtn.BtnControllable = true;
				_rewardContents.Show(false);
				// The panel slides from -266, the x that HideReward uses, to -116.
				if (isAnim)
				{
						_rewardContents.transform.LocalPositionX(-266f);
						_rewardTw = _rewardContents.transform.DOLocalMoveX(-116f, 0.5f);
				}
				else
				{
						_rewardContents.Show(false);
				}
		}
		public void HideReward(bool isAnim = true)
		{
				_rewardTw.Clear();
				_rewardBtn.BtnControllable = false;

				if (isAnim)
				{
						_rewardTw = _rewardContents.transform.DOLocalMoveX(-266f, 0.5f).OnComplete(()=>{
								_rewardContents.Hide(false);
						});
				}
				else
				{
						_rewardContents.Hide(false);
				}
		}

		//==========================================
		// Protected - GameEvent
		//==========================================
		protected void OnBlockGroupSearch(GameBlock ctl)
		{
				// rate is the clamped share of Count in CountTotal; unit is the share of a single
				// block.
				float rate = Mathf.Clamp(_blockGrp.Count / (float)_blockGrp.CountTotal, 0f, 1f);
				float unit = 1f / _blockGrp.CountTotal;

				// campus
				Color colorBegin = new Color(125 / 255f, 93 / 255f, 48 / 255f, 0f);
				Color colorMiddle = new Color(125 / 255f, 93 / 255f, 48 / 255f, 0.3f);
				Color colorEnd = new Color(28 / 255f, 32 / 255f, 48 / 255f, 0.3f);
				// Up to a rate of 0.8, the brown cover fades from alpha 0 to 0.3; above that it
				// shifts to dark blue. For example, 0.4 gives brown at alpha 0.15, and 0.9 gives
				// halfway to blue at alpha 0.3.
				Color color = (rate <= 0.8f) ? Color.Lerp(colorBegin, colorMiddle, rate / 0.8f) : Color.Lerp(colorMiddle, colorEnd, (rate - 0.8f) / 0.2f);
				_coverRdr.color = color;

				// The target is one block's share ahead of the current rate.
				_targetSkyRate = rate + unit;

				if (_skyTw == null)
				{
						Mivera.Utils.Play(_skyAnim, "SkyAnim", 1f, rate);
						// Every 0.1 s the loop adds one unit; when the rounded percentages meet,
						// the sky stops and the tween kills itself and clears the field. With
						// CountTotal 50 and rate 0.2, the target is 22 and each step adds 2.
						_skyTw = DOVirtual.DelayedCall(0.1f, ()=>{
								_currentSkyRate += unit;
								if (Mathf.RoundToInt(_targetSkyRate * 100) <= Mathf.RoundToInt(_currentSkyRate * 100))
								{
										_skyAnim.SetFloat("Speed", 0f);
										_skyTw.Kill(false);
										_skyTw = null;
								}
						}).SetLoops(-1);
				}

				// reward
				ShowReward(true);
		}
		protected void OnGameStart()
		{
				_labelAnim.gameObject.SetActive(true);
				Mivera.Utils.Play(_labelAnim, "ResearchLabel_Start", 1f);

				SoundManager.Instance.PlaySound(SoundType.ResearchStart,false);

				DOVirtual.DelayedCall(2.1f, ()=>{
						_labelAnim.gameObject.SetActive(false);
				});
		}
		protected void OnGameFinish()
		{
				// Clearing this keeps a later Hide from refunding or ending an already finished
				// game.
				_isRepayment = false;

				// After 2.1 s the result dialog opens and the label hides; the false makes this
				// delay follow the time scale.
				DOVirtual.DelayedCall(2.1f, ()=>{
						GameReference.Instance.ResultDialog.Show(true);

						_labelAnim.gameObject.SetActive(false);
				}, false);
				_labelAnim.gameObject.SetActive(true);
				Mivera.Utils.Play(_labelAnim, "ResearchLabel_Finish", 1f);

				SoundManager.Instance.PlaySound(SoundType.ResearchFinish,false);
		}

		//==========================================
		// Public - Event
		//==========================================
		public void OnShowDialogReward()
		{
				// The game pauses while the reward dialog is open and resumes in OnRewardClose.
				// The reward button hides so it cannot be pressed again.
				_blockGrp.PauseGame();
				GameReference.Instance.RewardDialog.ShowDig(_dt.Own.Target.StageEt.RewardStamina, false, true);
				HideReward(true);
		}
		public void OnRewardSuccess(int stamina)
		{
				_blockGrp.RewardStamina(stamina);
				// Counting the reward keeps ShowReward from offering another one this session.
				_rewardCnt++;

				OnRewardClose();
		}
		public void OnRewardClose()
		{
				_blockGrp.ResumeGame();
		}
		public void OnShowItem()
		{
				GameReference.Instance.UI.OnTapItemInDig();
		}
}
