/*
 * Shows the default tool's level row. After the base refresh, it shows that tool's pattern sprite
 * blinking once a second. It also shows up to three damage values from ImgPatternDamageList,
 * packed into the first free text fields. A unit sprite beside them is chosen by whether the
 * second and third damage entries are positive. Hide and OnDestroy stop the blink loop.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class GameLevelToolPart : GameLevelPart
{
	[Space(10.0f)]
	[SerializeField] protected ObjectRenderer _patternRdr;

	[Space(10.0f)]
	[SerializeField] protected ObjectRenderer _dmgRdr;
	[SerializeField] protected ScoreText _dmg1Txt;
	[SerializeField] protected ScoreText _dmg2Txt;
	[SerializeField] protected ScoreText _dmg3Txt;

	protected Tween _ptnTw	= null;
	/// <summary>
	/// This keeps its value across refreshes, so the blink phase carries over from the previous
	/// loop.
	/// </summary>
	protected bool	_togglePtn	= true;


	
	protected override void OnDestroy(){
		_patternRdr.Renderer.DestroySprite();
		_dmgRdr.Renderer.DestroySprite();
		_ptnTw.Clear(false);
		
		base.OnDestroy();
	}


	
	public override void Hide(bool isAnim){
		// The pattern loop is stopped so it no longer changes the alpha while the part is hidden.
		_ptnTw.Clear(false);
		
		base.Hide(isAnim);
	}
	
	public override void UpdateView(bool isAnim){
		// The base class may return early during a level-up, but the pattern and damage display
		// below are rebuilt on every call.
		base.UpdateView(isAnim);
		
		DataManager		dataMgr	= DataManager.Instance;
		OwnData<ToolData>	tlOwnDt	= dataMgr.Tool.Default;
		
		_ptnTw.Clear(false);
		_patternRdr.Renderer.DestroySprite();
		// The sprite name combines the tool's Id and ImgPattern, for example tool_pattern_3_2.
		string	patternName	= string.Format("tool_pattern_{0}_{1}", tlOwnDt.Target.Id, tlOwnDt.Target.ImgPattern);
		_patternRdr.Renderer.sprite	= GameResource.Instance.UIAtlas.GetSprite(patternName);
		// Every 1 s the pattern alternates between fully opaque and fully transparent, with no end
		// until the tween is cleared.
		_ptnTw	=
		DOVirtual.
			DelayedCall(1.0f, delegate{
				_togglePtn = !_togglePtn;
				_patternRdr.Renderer.Alpha(_togglePtn ? 1.0f : 0.0f);
			}, false).
			SetLoops(-1);
		
		List<int>	dmgList	= tlOwnDt.Target.ImgPatternDamageList;
		// All three fields are emptied first, so unused slots stay blank when fewer values are
		// positive or the list is short.
		_dmg1Txt.Text	= string.Empty;
		_dmg2Txt.Text	= string.Empty;
		_dmg3Txt.Text	= string.Empty;
		if(dmgList != null && 3 <= dmgList.Count){
			// The first digit is fixed at 1, and entries 1 and 2 are capped at 1 for non-negative
			// values. For example, damages [5,0,3] give tool_pattern_unit_101.
			string	unitName	= string.Format("tool_pattern_unit_{0}{1}{2}", 1, Mathf.Min(dmgList[1], 1), Mathf.Min(dmgList[2], 1));
			_dmgRdr.DestroySprites();
			_dmgRdr.Renderer.sprite	= GameResource.Instance.UIAtlas.GetSprite(unitName);
			{
				int	idx					= 0;
				List<WorldText>	txtList	= new List<WorldText>()
				{
					_dmg1Txt, _dmg2Txt, _dmg3Txt,
				};
				
				// Only positive values take a field, and idx advances only then. For example,
				// [5,0,3] fills _dmg1Txt with "5" and _dmg2Txt with "3", leaving _dmg3Txt empty.
				int	val	= dmgList[0];
				if(0 < val){ txtList[idx++].Text = NormarizeValue(val.ToString()); }

				val		= dmgList[1];
				if(0 < val){ txtList[idx++].Text = NormarizeValue(val.ToString()); }
				
				val		= dmgList[2];
				if(0 < val){ txtList[idx++].Text = NormarizeValue(val.ToString()); }
			}
		}
	}


	/// <summary>
	/// The string "0" is shown as "-", and any other string is returned unchanged.
	/// </summary>
	protected string NormarizeValue(string value){
		if(value == "0"){ return "-"; }
		return value;
	}
}
