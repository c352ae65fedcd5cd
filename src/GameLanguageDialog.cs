/*
 * Shows the language choices in a framed dialog and marks the current language's button as
 * selected. On hide, it refreshes the language text in the config dialog first.
 */
using System.Collections.Generic;
using UnityEngine;

//============================================================
//言語を選択するダイアログ
//============================================================
public class GameLanguageDialog: GameFrameDialog
{
    [SerializeField]
    protected GameLanguageButton _btnDef;

    [SerializeField, Space(10f)]
    protected List<GameLanguageButton> _btnList = new();
    

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);
        UpdateView();
    }
    
    public override void Hide(bool isAnim)
    {
        GameReference.Instance.ConfigDialog.UpdateLanguageTxt();
        base.Hide(isAnim);
    }

    public void UpdateView()
    {
        var langCode = DataManager.Instance.Game.LangCode.Value;
        // If no button's code matches the stored code, every button shows as not selected.
        for (int i = 0; i < _btnList.Count; i++)
        {
            if (_btnList[i].LangCode == langCode)
            {
                _btnList[i].ShowSelected();
            }
            else
            {
                _btnList[i].ShowNonSelected();
            }
        }
    }
}
