/*
 * Slides an optional frame object vertically as part of showing and hiding a dialog. Show raises
 * the frame from y -640 to _frameFadeinPosY, and Hide lowers it back to -640. Each move is either
 * tweened or set at once.
 */
using UnityEngine;
using DG.Tweening;

//============================================================
//フレームを持ったダイアログの基底クラス
//============================================================
public class GameFrameDialog: GameDialog
{
    [SerializeField]
    protected ObjectBase _frame;

    [SerializeField]
    protected float _frameFadeinPosY;

    public override void Show(bool isAnim)
    {
        base.Show(isAnim);
        
        if (isAnim)
        {
            //移動
            if (_frame != null)
            {
                // Starts from the same -640 position that Hide uses, so an animated show always
                // rises the full distance.
                _frame.transform.LocalPositionY(-640);
                _frame.transform.DOLocalMoveY(_frameFadeinPosY, ShowDuration);
            }
        }
        else
        {
            //移動
            if (_frame != null)
            {
                _frame.transform.LocalPositionY(_frameFadeinPosY);
            }
        }
    }
    
    public override void Hide(bool isAnim)
    {
        base.Hide(isAnim);
        
        if (isAnim)
        {
            //移動
            if (_frame != null)
            {
                // Uses HideDuration, so the slide ends together with the base hide animation
                // timing.
                _frame.transform.DOLocalMoveY(-640, HideDuration);
            }
        }
        else
        {
            //移動
            if (_frame != null)
            {
                _frame.transform.LocalPositionY(-640);
            }
        }
    }
}
