/*
 * Moves an orthographic camera along local Y between a default and a raised resting height, each
 * shifted by OffsetPosY, and can play a short shake. A CameraState field records whether the
 * camera is resting or a tween is running. Each move kills the current tween before starting
 * another, then reports its target height and duration through OnUpdatePos so other objects can
 * follow.
 */
using UnityEngine;
using DG.Tweening;

public class CameraControl : MonoBehaviour
{
    #region 変数　Variable

    protected const float POS_Y_DEFAULT = 0f;
    protected const float POS_Y_UP = -2f;

    private float _offsetposY;
    protected Camera _camera;
    private Tween _tw;
    /// <summary>
    /// Starts as NONE, and AnimCritical treats NONE like UP when it picks the resting height.
    /// </summary>
    protected CameraState _state;
    
    #endregion
    #region 定数　Constante

    protected enum CameraState
    {
        NONE,
        DEFAULT,
        MOVING,
        UP,
    }
    #endregion
    #region プロパティ　Property

    public float OffsetPosY
    {
        get
        {
            return _offsetposY;
        }
        set
        {
            _offsetposY = value;
        }
    }

    #endregion
    #region デリゲート　Delegate

    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check. It receives the target
    /// Y and the duration, which is 0 for instant moves.
    /// </summary>
    public System.Action<float, float> OnUpdatePos = (y, duration) => { return; };

    #endregion
    #region メソッド　Method

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        // The orthographic size is half the view height, so height/width*5 makes the visible
        // half-width 5 units; a 1080x1920 screen gives about 8.89.
        var ratio = (float)Screen.height / (float)Screen.width * 5f;
        _camera.orthographicSize = ratio;
    }
    protected void OnDestroy()
    {
        ClearTween();
    }
    protected void ClearTween()
    {
        if (_tw != null)
        {
            _tw.Kill();
            _tw = null;
        }
    }
   
    public void RunUpPos(bool isAnim)
    {
        // A camera already resting UP is left alone, but a call while MOVING restarts the move.
        if(_state != CameraState.UP)
        {
            ClearTween();
            var duration = 0.2f;
            var y = POS_Y_UP + OffsetPosY;
            if (isAnim)
            {

                _tw = transform.DOLocalMoveY(y, duration).OnComplete(() =>
                 {
                     _state = CameraState.UP;
                 });
                // The state becomes MOVING at once and only switches to UP when the tween
                // completes.
                _state = CameraState.MOVING;
            }
            else
            {
                duration = 0f;
                var pos = transform.localPosition;
                pos.y = y;
                transform.localPosition = pos;
                _state = CameraState.UP;
            }
            OnUpdatePos(y, duration);
        }
    }
    public void RunDefPos(bool isAnim)
    {
        ClearTween();
        var duration = 0.2f;
        var y = POS_Y_DEFAULT + OffsetPosY;
        if (isAnim)
        {
            _tw = transform.DOLocalMoveY(y, duration).OnComplete(() =>
            {
                _state = CameraState.DEFAULT;
            });
            _state = CameraState.MOVING;
        }
        else
        {
            duration = 0f;
            var pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
            _state = CameraState.DEFAULT;
        }
        OnUpdatePos(y, duration);
    }
    public void AnimCritical()
    {
        if (_state != CameraState.MOVING)
        {
            ClearTween();
            var pos = transform.localPosition;
            // The shake starts from the resting height, so repeated calls do not drift. The
            // relative steps of +4, -6 and +2 dots sum to zero, so after 0.15 seconds the camera
            // is back where it started and the state is unchanged.
            pos.y = _state == CameraState.DEFAULT ? POS_Y_DEFAULT : POS_Y_UP;
            pos.y += OffsetPosY;
            transform.localPosition = pos;
            var seq = DOTween.Sequence();
            seq.Append(transform.DOLocalMoveY(Utils.DotToUnit(4f), 0.04f).SetRelative());
            seq.Append(transform.DOLocalMoveY(Utils.DotToUnit(-6f), 0.08f).SetRelative());
            seq.Append(transform.DOLocalMoveY(Utils.DotToUnit(2f), 0.03f).SetRelative());

            _tw = seq;
        }
    }
    #endregion
}
