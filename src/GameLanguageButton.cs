/*
 * A radio-style language button. Tapping stores its LangCode in game data, switches the I2
 * localization language and asks the language dialog to refresh. Selection adds a check mark and
 * selected overlays that mirror the button's up and down renderers after each status update.
 */
using UnityEngine;

/// <summary>
/// 言語切り替えラジオボタン
/// </summary>
public class GameLanguageButton : WorldButton
{
    [SerializeField] protected ObjectRenderer _checkRdr;
    [Space(5f)]
    [SerializeField] protected ObjectRenderer _selectedUp;
    [SerializeField] protected ObjectRenderer _selectedDown;

    protected bool _isSelected = false;


    // *各国用定義
    //================================================
    [Space(10f)]
    public string LangCode = string.Empty;

    /// <summary>
    /// タップしたとき
    /// </summary>
    public void OnTap()
    {
        DataManager.Instance.Game.LangCode.Value = LangCode;
        I2.Loc.LocalizationManager.CurrentLanguageCode = LangCode;
        GameReference.Instance.LanguageDialog.UpdateView();
    }

    /// <summary>
    /// 非選択時にする
    /// </summary>
    public void ShowNonSelected()
    {
        _isSelected = false;
        _checkRdr.Hide(false);
        // Reapplies the current status so the selected overlays follow the new state right away.
        UpdateStatus(_status);
    }

    /// <summary>
    /// 選択時にする
    /// </summary>
    public void ShowSelected()
    {
        _isSelected = true;
        _checkRdr.Show(false);
        UpdateStatus(_status);
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    /// <param name="status"></param>
    protected override void UpdateStatus(ButtonStatus status)
    {
        base.UpdateStatus(status);

        // When selected, each overlay shows only while its matching base renderer is visible;
        // missing overlays are skipped, and when not selected both are hidden.
        if(_isSelected) {
            if(_selectedUp != null) {
                if(_up != null
                    && _up.Visible) {
                        _selectedUp.Show(false);
                } else {
                    _selectedUp.Hide(false);
                }
            }

            if(_selectedDown != null) {
                if(_down != null
                    && _down.Visible) {
                        _selectedDown.Show(false);
                } else {
                    _selectedDown.Hide(false);
                }
            }
        } else {
            if(_selectedUp != null) {
                _selectedUp.Hide(false);
            }
            if(_selectedDown != null) {
                _selectedDown.Hide(false);
            }
        }
    }
}
