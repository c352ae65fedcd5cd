/*
 * Spawns rock debris sprites that hop away from where they appear, fade out and then remove
 * themselves. Create instantiates the prefab under a parent. Show lazily fills a static sprite
 * cache and gives the piece a random sprite, offset, scale and spin. It then builds a DOTween jump
 * whose horizontal reach depends on BlockPieceDirection and is scaled by rate. The sprite cache is
 * shared by every piece until DestroyAllSprites empties it, after which the next Show reloads it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public enum BlockPieceDirection
{
    NONE,
    CENTER,
    RIGHT,
    LEFT,
}
public class GameBlockPiece : ObjectRenderer
{
    public BlockPieceDirection Direction;
    public static GameBlockPiece Create(Transform parent)
    {
        GameObject obj = UnityEngine.Object.Instantiate(GameResource.Instance.BlockPieceprefab, parent);

        GameBlockPiece comp = obj.GetComponent<GameBlockPiece>();
        return comp;
    }
    protected static List<Sprite> _sprList = new List<Sprite>();
    /// <summary>
    /// Loads the three piece sprites only once, because any non-empty cache makes later calls
    /// return at once.
    /// </summary>
    protected static void InitAllSprite()
    {
        if (0 < _sprList.Count)
        {
            return;
        }
        string sprName = "rock_{0}_piece_{1}";
        for (int i = 1; i <= 3; i++)
        {
            var result = GameResource.Instance.ResearchAtlas.GetSprite(string.Format(sprName, 11, i));
            _sprList.Add(result);
        }
    }
    public static void DestroyAllSprites()
    {
        for (int i = 0; i < _sprList.Count; i++)
        {
            Destroy(_sprList[i]);
        }
        // Clearing the list lets the next Show call InitAllSprite and fetch the sprites from the
        // atlas again.
        _sprList.Clear();
    }
    protected void OnDestroy()
    {
        Renderer.sprite = null;
    }
    public void Show(BlockPieceDirection direction, float rate = 1f)
    {
        InitAllSprite();
        Vector2 dstPos = Vector2.zero;
        // Takes a random entry from the shared cache, so pieces spawned together can show
        // different shapes.
        Renderer.sprite = _sprList[Utils.GetRandom(0, _sprList.Count - 1)];
        // Jitters the start point by GetRandom(0, 8) - 4 on each axis, so a draw of 6 moves it by
        // +2.
        transform.position = (Vector2)transform.position + new Vector2(Utils.GetRandom(0, 8) - 4, Utils.GetRandom(0, 8) - 4);

        // The scale is a random tenth-step value, so a draw of 15 gives 1.5.
        float size = Utils.GetRandom(10, 20) * 0.1f;
        transform.localScale = new Vector3(size, size, 1);

        switch (direction)
        {
            case BlockPieceDirection.RIGHT:
                dstPos = new Vector2(Utils.GetRandom(8, 24) * rate, Utils.GetRandom(0, 12) - 4);
                break;
            case BlockPieceDirection.LEFT:
                dstPos = new Vector2(-Utils.GetRandom(8, 24) * rate, Utils.GetRandom(0, 12) - 4);
                break;
            default:
                dstPos = new Vector2((Utils.GetRandom(0, 12) - 6) * rate, Utils.GetRandom(0, 12) - 4);
                break;
        }

        transform.DOLocalRotate(new Vector3(0, 0, (Utils.GetRandom(0, 180) - 90)), 1);
        float jumpHeight = Utils.GetRandom(8, 48) * rate;
        // The duration grows with both travel distance and arc height. A target of (12, 0) with a
        // jumpHeight of 20 gives (12 + 20) * 0.012 = 0.384 s.
        float jumpDur = Vector2.Distance(Vector2.zero, dstPos) + jumpHeight;
        jumpDur *= 0.012f;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalJump(dstPos, jumpHeight, 1, jumpDur).SetRelative().SetEase(Ease.Linear));
        // A draw of 8 or more adds a smaller second bounce with the fade joined to it, while lower
        // draws fade right after the first jump.
        if (8 <= Utils.GetRandom(0, 9))
        {
            seq.Append(transform.DOLocalJump(dstPos * 0.9f, jumpHeight * 0.4f, 1, jumpDur * 0.8f).SetRelative().SetEase(Ease.Linear));
            seq.Join(Renderer.DOFade(0, 0.3f));
        }
        else
        {
            seq.Append(Renderer.DOFade(0, 0.2f));
        }
        // Every sequence ends in Remove, so each piece cleans itself up without any caller action.
        seq.OnComplete(() =>
        {
            Remove();
        });
    }
}
