/*
 * Holds scene-wide asset references assigned in the inspector: animator controllers for persons
 * and animals, prefabs, sprite atlases, materials, reward sprites and prefab lists. Other code
 * reads them through Instance, for example GameResearchGet fetches container sprites from UIAtlas.
 * There is no logic beyond the lookup in Instance; each field is a plain reference and is null
 * until assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.U2D;

/// <summary>
/// An order of -9 runs this component's Unity event methods before those of scripts at the default
/// order 0.
/// </summary>
[DefaultExecutionOrder(-9)]
public class GameResource : BaseReference<GameResource>
{
	public static GameResource Instance
	{
		get
		{
			// The first access searches the loaded scene with FindObjectOfType and caches the
			// result. If no such object exists, it returns null and searches again on the next
			// access.
			if(_instance == null)
			{
				_instance = FindObjectOfType<GameResource>();
			}
			
			return _instance;
		}
	}

	//----- params -----

	[Header("----- person -----")]
	public RuntimeAnimatorController PersonMain1Anim = null;
	public RuntimeAnimatorController PersonMain2Anim = null;

	/// <summary>
	/// Header and Space only group and pad the fields in the inspector and have no effect at
	/// runtime.
	/// </summary>
	[Space(10)]
	public RuntimeAnimatorController PersonMain3Anim = null;
	public RuntimeAnimatorController PersonMain4Anim = null;
	public RuntimeAnimatorController PersonMain5Anim = null;
	public RuntimeAnimatorController PersonMain6Anim = null;

	[Space(10)]
	public RuntimeAnimatorController PersonAdult1Anim = null;
	public RuntimeAnimatorController PersonAdult2Anim = null;
	public RuntimeAnimatorController PersonAdult3Anim = null;
	public RuntimeAnimatorController PersonAdult4Anim = null;
	public RuntimeAnimatorController PersonAdult5Anim = null;
	public RuntimeAnimatorController PersonAdult6Anim = null;
	public RuntimeAnimatorController PersonAdult7Anim = null;
	public RuntimeAnimatorController PersonAdult8Anim = null;
	public RuntimeAnimatorController PersonAdult9Anim = null;
	public RuntimeAnimatorController PersonAdult10Anim = null;
	public RuntimeAnimatorController PersonAdult11Anim = null;
	public RuntimeAnimatorController PersonAdult12Anim = null;
	public RuntimeAnimatorController PersonAdult13Anim = null;
	public RuntimeAnimatorController PersonAdult14Anim = null;

	[Space(10)]
	public RuntimeAnimatorController PersonChild1Anim = null;
	public RuntimeAnimatorController PersonChild2Anim = null;
	public RuntimeAnimatorController PersonChild3Anim = null;
	public RuntimeAnimatorController PersonChild4Anim = null;
	public RuntimeAnimatorController PersonChild5Anim = null;
	public RuntimeAnimatorController PersonChild6Anim = null;
	public RuntimeAnimatorController PersonChild7Anim = null;
	public RuntimeAnimatorController PersonChild8Anim = null;

	[Space(10)]
	public RuntimeAnimatorController PersonOld1Anim = null;
	public RuntimeAnimatorController PersonOld2Anim = null;
	public RuntimeAnimatorController PersonOld3Anim = null;
	public RuntimeAnimatorController PersonOld4Anim = null;
	public RuntimeAnimatorController PersonOld5Anim = null;
	public RuntimeAnimatorController PersonOld6Anim = null;

	[Space(10)]
	public RuntimeAnimatorController AnimalDog1Anim = null;
	public RuntimeAnimatorController AnimalDog2Anim = null;
	
	[Space(5)]
	public RuntimeAnimatorController AnimalCat1Anim = null;
	public RuntimeAnimatorController AnimalCat2Anim = null;
	public RuntimeAnimatorController AnimalCat3Anim = null;

	[Space(10)]
	public GameObject TextPartSpecialPrefab = null;
	
	[Space(10)]
	public GameObject EffectDustPrefab = null;
	public GameObject SelectGroundPrefab = null;
	public GameObject LightPrefab = null;
	
	[Space(5)]
	public GameObject DigItem202_1Prefab = null;
	public GameObject DigItem203Prefab = null;

	[Space(5)]
	public GameObject BlockPieceprefab = null;

	[Space(5)]
	public GameObject PersonPrefab = null;
	public GameObject AnimalPrefab = null;

	public GameObject CleanerPrefab = null;

	/// <summary>
	/// The atlases serve sprites by name through GetSprite, as GameResearchGet does with UIAtlas
	/// for its container sprites.
	/// </summary>
	[Space(10)]
	public SpriteAtlas UIAtlas = null;
	public SpriteAtlas MuseumAtlas = null;
	public SpriteAtlas MapAtlas = null;
	public SpriteAtlas ResearchAtlas = null;
	[Space(5)]
	public SpriteAtlas Fossil1Atlas = null;

	/// <summary>
	/// Four font sprite atlases, one for each language variant named in its field.
	/// </summary>
	[Space(5)]
	public SpriteAtlas StandardJaFontAtlas = null;
	public SpriteAtlas StandardZhCnFontAtlas = null;
	public SpriteAtlas StandardZhTwFontAtlas = null;
	public SpriteAtlas StandardKoFontAtlas = null;

	[Space(10)]
	public Material ResearchFossilMat = null;
	public Material DisplayMat = null;
	
	[Space(10)]
	public Sprite RewardUnitDigSpr = null;
	public Sprite RewardUnitCustomerSpr = null;
	public Sprite RewardUnitRouletteSpr = null;
	
	/// <summary>
	/// These lists start empty rather than null, so code can iterate them even when nothing is
	/// assigned in the inspector.
	/// </summary>
	[Space(10)]
	public List<GameObject> ResearchBgPrefabList = new List<GameObject>();
	public List<GameObject> ResearchFramePrefabList = new List<GameObject>();
	public List<GameObject> BlockSidePrefabList = new List<GameObject>();
}
