/*
 * Drives the settings dialog. It lays out the frame and groups once in Init, loads saved volume
 * and performance settings into the controls on Show, and writes control changes back to
 * DataManager's game settings. While the dialog is open, a looping tween refreshes the play-time
 * label. Hide stops that tween and, only if the dialog was under control, restores the tab bar and
 * contracts the money gauge. It also holds link handlers and a digit-sequence check that reveals a
 * debug object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Mivera;

public class GameConfigDialog : GameFrameDialog {
  [SerializeField] protected GameVolume _bgmVol;
  [SerializeField] protected GameVolume _seVol;
  [SerializeField] protected GameSwitch _performSw;
  [SerializeField] protected ObjectRenderer _langRdr;
  [SerializeField] protected GameStarter _starter;
  [SerializeField] protected WorldButton _gdprBtn;
  [Space(10.0f)]
  [SerializeField] protected WorldText _playTimeTxt;
  [SerializeField] protected WorldText _verTxt;
  [Space(10.0f)]
  [SerializeField] protected ObjectBase _transferGrpTf;
  [SerializeField] protected ObjectBase _footerGrpTf;
  [SerializeField] protected ObjectRenderer _frameRdr;

  [Space(10.0f)]
  [SerializeField] protected ObjectBase _globalGrp;
  [SerializeField] protected ObjectBase _chineseGrp;

  [Space(10.0f)]
  [SerializeField] protected GameObject _debugObj;

  protected Tween _playTimeTw;
  protected Tween _gaugeTw;
  /// <summary>
  /// True between Show and Hide; it gates the performance switch handler and the tab and
  /// money-gauge restore in Hide.
  /// </summary>
  protected bool _isControl;

  /// <summary>
  /// Position reached in the expected digit sequence; -1 means nothing has matched yet.
  /// </summary>
  private int _debugIdx = -1;
  private string _debugStr = "0001111111000010000011";
  ////////////////////////////////////////////////////////////////
  // init
  ////////////////////////////////////////////////////////////////
  public override bool Init() {
    if (base.Init() == false) { return false; }

    _bgmVol.OnUpdate += OnBgmUpdate;
    _seVol.OnUpdate += OnSEUpdate;
    _performSw.OnUpdate += OnPerformSwUpdate;

    // Layout ends with the transfer and global groups hidden, the Chinese group shown at x 0, and
    // the footer at y -97. The frame is shortened by 17 and then 100 units, and the fade-in height
    // ends at 140 - 16 = 124.
    _frameFadeinPosY = 140.0f;

    _transferGrpTf.Hide(false);
    _footerGrpTf.transform.LocalPositionY(-197.0f);
    SpriteRenderer frameSpr = _frame.GetComponent<SpriteRenderer>();
    Vector2 frameSize = frameSpr.size;
    frameSize.y -= 17;
    frameSpr.size = frameSize;
    _globalGrp.Hide(false);
    _chineseGrp.Show(false);
    _chineseGrp.transform.LocalPositionX(0.0f);
    _footerGrpTf.transform.LocalPositionY(-97.0f);
    frameSize.y -= 100;
    frameSpr.size = frameSize;
    _frameFadeinPosY -= 16;

    return true;
  }

  protected void OnDestroy() {
    _bgmVol.OnUpdate -= OnBgmUpdate;
    _seVol.OnUpdate -= OnSEUpdate;
    _performSw.OnUpdate -= OnPerformSwUpdate;
  }

  ////////////////////////////////////////////////////////////////
  // show / hide
  ////////////////////////////////////////////////////////////////
  public override void Show(bool isAnim) {
    base.Show(isAnim);
    DataManager dt = DataManager.Instance;
    _isControl = true;
    // Volumes are stored as whole percentages and shown as rates, for example a stored 80 sets the
    // slider to 0.8.
    _bgmVol.Rate = dt.Game.SoundVol.Value/100.0f;
    _seVol.Rate = dt.Game.SEVol.Value/100.0f;
    if (DataManager.Instance.Game.IsEEA == true) {
      _gdprBtn.Show(false);
    } else {
      _gdprBtn.Hide(false);
    }

    UpdateView();
    UpdatePlayTime();
    UpdateLanguageTxt();

    // Cancels a pending money-gauge contract from an earlier Hide, so it cannot shrink the gauge
    // that is expanded next.
    _gaugeTw.Clear();
    GameReference.Instance.UI.MoneyGauge.RunExpand(true);

    _verTxt.Text = string.Format("V{0}", Application.version);
  }

  public override void Hide(bool isAnim) {
    _playTimeTw.Clear();
    _playTimeTw = null;
    _gaugeTw.Clear();
    // Only a Hide that follows Show restores the tab and contracts the gauge, 0.3 s later, so a
    // repeated Hide does not trigger them again.
    if (_isControl) {
      GameReference.Instance.UI.ShowTab(isAnim);
      _gaugeTw =
        DOVirtual.DelayedCall(0.3f, () => {
          GameReference.Instance.UI.MoneyGauge.RunContract(true);
        }, false);
    }
    _isControl = false;
    base.Hide(isAnim);
  }

  ////////////////////////////////////////////////////////////////
  // game method
  ////////////////////////////////////////////////////////////////
  public void UpdateView() {
    DataManager dt = DataManager.Instance;
    _starter.UpdateView();
    _performSw.UpdateValue(dt.Game.IsPerformance.Value, false);
  }

  protected void UpdatePlayTime() {
    _playTimeTw.Clear();
    _playTimeTw = null;
    // Reads the play time on every call, so the label follows the live clock rather than a value
    // captured when the dialog opened.
    System.Action updateAct = () => {
        long playSec = DataManager.Instance.PlayTime.Sec();
        _playTimeTxt.Text = TimeData.GetHoursString(playSec);
    };

    // An endlessly looping 0.2 s delayed call refreshes the label, and the direct call below fills
    // it at once instead of after the first delay; Hide clears the loop.
    _playTimeTw = DOVirtual.DelayedCall(0.2f, () => {
      updateAct();
    }).SetLoops(-1);
    updateAct();
  }

  protected void OnBgmUpdate(GameVolume vol) {
    // Rounds the slider to a whole percentage, for example 0.456 becomes 46, and saves and applies
    // it every time.
    int per = Mathf.RoundToInt(_bgmVol.Rate*100.0f);
    bool isChanged = per != DataManager.Instance.Game.SoundVol.Value;
    DataManager.Instance.Game.SoundVol.Value = per;
    SoundManager.Instance.SetBgmVolume(per/100.0f);
    // The feedback sound plays only when the rounded percentage changes, so small drags within one
    // percent stay silent.
    if (isChanged == true) {
      SoundManager.Instance.PlaySound(SoundType.VolumeUpdate);
    }
  }

  protected void OnSEUpdate(GameVolume vol) {
    int per = Mathf.RoundToInt(_seVol.Rate*100.0f);
    bool isChanged = per != DataManager.Instance.Game.SEVol.Value;
    DataManager.Instance.Game.SEVol.Value = per;
    SoundManager.Instance.SetSEVolume(per/100.0f);
    if (isChanged == true) {
      SoundManager.Instance.PlaySound(SoundType.VolumeUpdate);
    }
  }

  protected void OnPerformSwUpdate(GameSwitch sw) {
    // Changes are not saved while the dialog is not under control.
    if (_isControl == false) { return; }
    DataManager dt = DataManager.Instance;
    dt.Game.IsPerformance.Value = sw.Value;
  }

  ////////////////////////////////////////////////////////////////
  // bind event
  ////////////////////////////////////////////////////////////////
  public void OnLinkOfficial() {
    Application.OpenURL("https://weibo.com/example-official");
    Debug.Log("OnLinkOfficial");
  }

  public void OnLinkApps() {
    Application.OpenURL("http://play.google.com/store/apps/developer?id=example-developer");
  }

  public void OnLinkAds() {
    WebMediator.SetConsentForm();
    Debug.Log("OnLinkAds");
  }

  public void OnLinkPolicy() {
    Application.OpenURL(WebMediator.GetPrivacyPolicy());
    Debug.Log("OnLinkPolicy");
  }

  public void OnShowLanguage() {
    GameReference gameRef = GameReference.Instance;

    gameRef.LanguageDialog.Show(true);
  }

  ////////////////////////////////////////////////////////////////
  // localize
  ////////////////////////////////////////////////////////////////
  public void UpdateLanguageTxt() {
    Sprite spr = _langRdr.Renderer.sprite;
    // Sprite width in world units is the texture width in pixels divided by pixels per unit, times
    // the x scale. For example, 200 px at 100 px per unit and scale 1 gives 2, and the label is
    // shifted right by half of that, 1.
    Vector2 size = spr.textureRect.size/spr.pixelsPerUnit * _langRdr.transform.localScale.x;
    _langRdr.transform.LocalPositionX(size.x*0.5f);
  }

  ////////////////////////////////////////////////////////////////
  // debug
  ////////////////////////////////////////////////////////////////
  public void OnClickDebug(int value) {
    // Each press advances one position and is compared with the digit stored there. Once past the
    // end of the sequence, the expected digit is 9. A mismatch restarts from -1, and the
    // mismatched press does not count as a new first digit.
    _debugIdx++;

    string tStr = (_debugIdx < _debugStr.Length)? _debugStr.Substring(_debugIdx, 1): "9";
    int t= int.Parse(tStr);

    if (t != value)
    {
      _debugIdx = -1;
    }

    // When the index reaches the last position, the debug object is activated, if one is assigned,
    // and the sequence starts over.
    if (_debugStr.Length - 1 <= _debugIdx) {
      if (_debugObj != null){
        _debugObj.SetActive(true);
      }
      _debugIdx = -1;
    }
  }


  public void OnLinkOfficialInChinese() {
    Debug.Log("OnLinkOfficialInChinese ()");
    Application.OpenURL("https://weibo.com/example-official");
  }

  public void OnLinkPolicyInChinese() {
    Debug.Log("OnLinkPolicyInChinese ()");
    Application.OpenURL("https://www.publisher.example/static/PrivacyPolicy.html");
  }
}
