/*
 * Holds the BGM and sound entity lists assigned in the inspector, found lazily through Instance.
 * The getters return the live lists, so callers can change their contents.
 */
using UnityEngine;
using System.Collections.Generic;

[DefaultExecutionOrder(-9)]
public class GameResourceSound : BaseReference<GameResourceSound>
{
	public static GameResourceSound Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<GameResourceSound>();
			}
			
			return _instance;
		}
	}
	
	// ----- public function -----
	
	public List<BgmEntity> BgmEtList { get{ return _bgmEtList; } }
	public List<SoundEntity> SoundEtList { get{ return _soundEtList; } }

	//----- params -----

	[SerializeField]
	protected List<BgmEntity> _bgmEtList = new List<BgmEntity>();
	
	[SerializeField]
	protected List<SoundEntity> _soundEtList = new List<SoundEntity>();
}
