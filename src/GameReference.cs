/*
 * Holds inspector-assigned links to the main game systems, the scene grid and root transform,
 * every dialog and an overlay transform, and exposes them through one shared object. Other code
 * reaches these objects through GameReference.Instance. That property finds the scene object the
 * first time it is read and caches it in the static field inherited from BaseReference.
 */
using UnityEngine;

/// <summary>
/// An order of -9 makes this component's Awake, OnEnable and Update run before those of scripts
/// left at the default order of 0.
/// </summary>
[DefaultExecutionOrder(-9)]
public class GameReference : BaseReference<GameReference>
{
  // 共通
  public GameUI UI;
  public GameControl Game;
  public GameTutorial Tutorial;
  public GameMuseum Museum;
  [Space(10)] public Grid Grid;
  public Transform RootTf;

  // Dialog
  [Space(10), Header("----- Dialog -----")] public GameConfigDialog ConfigDialog;
  public GameCloudDialog CloudDialog;
  public GameSignboardDialog SignboardDialog;
  public GameSelectDialog SelectDialog;
  public GameMuseumStatusDialog MuseumStatusDialog;
  public GameDisplayStatusDialog DisplayStatusDialog;
  public GameMakeDialog MakeDialog;
  public GameMapDialog MapDialog;
  public GameDigDialog DigDialog;
  public GameResearchDialog ResearchDialog;
  public GameResultDialog ResultDialog;
  public GameStudyDialog StudyDialog;
  public GameSellDialog SellDialog;
  public GameCollectionDialog CollectionDialog;
  public GameRewardDialog RewardDialog;
  public GameReviewDialog ReviewDialog;
  public GameAdDialog AdDialog;
  public GameDialog TitleDialog;
  public GamePurchaseDialog PurchaseDialog;
  public GameRouletteDialog RouletteDialog;
  public GameShopDialog ShopDialog;
  public GameEndingDialog EndingDialog;
  public GameLanguageDialog LanguageDialog;
  public GamePauseDialog PauseDialog;
  [Space(5)] public GameInfoDialog InfoDialog;
  public GameInfoDialog PresentFirstDialog;

  public Transform OverlayTf;

  /// <summary>
  /// Hides the base property. BaseReference&lt;GameReference&gt;.Instance reads the same static
  /// field but never searches, so it returns null until this getter has run once.
  /// </summary>
  public static new GameReference Instance
  {
    get
    {
      // Unity's overloaded equality also treats a destroyed object as null, so a destroyed
      // instance is looked up again. If no GameReference is loaded, the result stays null and the
      // search repeats on every read.
      if (_instance == null)
      {
        _instance = FindObjectOfType<GameReference>();
      }
      return _instance;
    }
  }
}
