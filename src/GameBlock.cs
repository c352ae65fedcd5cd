/*
 * Represents one diggable block in a layered grid and holds its durability, sprite and tap
 * handling. A tap reaches OnPointerDown, which picks the nearest layer-0 block and calls the
 * public RunCrush. That walks the tool's BlockDirection tree through Parent.GetBlockIdx, damaging
 * each layer-0 block it reaches with a growing delay, and RunDamage sends any leftover damage to
 * the block at the same x, y in the next layer. Damage is split between LifeRaw, lowered at once
 * so later hits in the same pass see it, and Life, lowered when the delayed tween callback fires
 * and used for the sprite. CheckExsits, CheckCrush and SetPart walk the same direction tree
 * through the six neighbour references.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Init fetches this collider, and Pause and Resume toggle it; pointer raycasts need it to reach
/// OnPointerDown and GetNearestBlock.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class GameBlock: ObjectRenderer, IPointerDownHandler {

    /// <summary>
    /// Shared by every block: counts the RunDamage hits taken directly, not passed down, since the
    /// last public RunCrush reset it.
    /// </summary>
    protected static int _cnt;
    /// <summary>
    /// Shared by every block: the largest delay given to RunDamage since the last public RunCrush,
    /// used to time OnResearch.
    /// </summary>
    protected static float _delayMax = 0;

    protected BlockId _id;
    protected int _patternId;
    public int x;
    public int y;
    public int LayerIdx;
    protected sbyte _radarLv;

    public GameBlockGroup Parent;
    public GameResearchPartBase Part;

    /// <summary>
    /// Neighbour links followed by CheckExsits, CheckCrush, SetPart and ToString; each method
    /// treats a null link in its own way.
    /// </summary>
    public GameBlock T;
    public GameBlock B;
    public GameBlock TR;
    public GameBlock BR;
    public GameBlock TL;
    public GameBlock BL;

    BoxCollider2D _col;

    protected Tween _radarTw;

    /// <summary>
    /// Starts as an empty lambda so RunCrush can invoke it without a null check.
    /// </summary>
    public Action<GameBlock> OnResearch = ctl => { };

    public bool HasPart => Part != null;

    /// <summary>
    /// Lowered immediately in RunDamage, so later hits in the same pass and CheckCrush see the
    /// damage before it is shown.
    /// </summary>
    public int LifeRaw { get; protected set; }

    public bool IsCrushedRaw => LifeRaw <= 0;

    /// <summary>
    /// Lowered only when RunDamage's delayed callback fires; drives the sprite level and the
    /// fade-out.
    /// </summary>
    public int Life { get; protected set; }

    public bool IsCrushed => Life <= 0;

    public int LifeMax { get; protected set; }

    /// <summary>
    /// Parent, id and layer are set before Init because Init reads the id and UpdateTexture reads
    /// LayerIdx. The result of Init is ignored, so a NONE id still returns a block.
    /// </summary>
    static public GameBlock Create(BlockId id, int layerIdx, GameBlockGroup parent, Transform parentTf) {
        var obj = Instantiate(Resources.Load("Prefabs/World/GameBlockPrefab"), parentTf) as GameObject;
        var ctl = obj.GetComponent<GameBlock>();
        ctl.Parent = parent;
        ctl._id = id;
        ctl.LayerIdx = layerIdx;
        ctl.Init();
        return ctl;
    }

    /// <summary>
    /// Returns false for NONE without setting life. Otherwise LifeMax is 15, 10 or 20 for ID_2,
    /// ROCK_1 and ROCK_2 and 5 for any other id, and both life values start full.
    /// </summary>
    public override bool Init() {
        if (_id == BlockId.NONE) {
            return false;
        }

        if (!base.Init()) {
            return false;
        }

        _col = GetComponent<BoxCollider2D>();
        _patternId = Utils.GetRandom(0, 2);

        switch (_id) {
            case BlockId.ID_2:
                LifeMax = 15;
                break;
            case BlockId.ID_ROCK_1:
                LifeMax = 10;
                break;
            case BlockId.ID_ROCK_2:
                LifeMax = 20;
                break;
            default:
                LifeMax = 5;
                break;
        }
        LifeRaw = LifeMax;

        Life = LifeMax;
        UpdateTexture(Life);

        return true;
    }

    protected void OnDestroy() {
        Renderer.DestroySprite();
    }

    protected void UpdateTexture(int life) {
        // CheckLevel
        var rate = (float)life / (float)LifeMax;
        int lv = 0;
        if (rate <= 0.3f) {
            lv = 2;
        } else if (rate <= 0.7f) {
            lv = 1;
        }

        // Texture
        Renderer.DestroySprite();

        var patName = string.Empty;
        switch (_id) {
            case BlockId.ID_ROCK_1:
                if (LayerIdx == 0) {
                    patName = "_top";
                }
                break;
            // On layer 0, ROCK_2 replaces the three-step level with five steps of 0.2, so life 7
            // of 20 gives rate 0.35 and lv 3. Its pattern is drawn again on every texture update.
            case BlockId.ID_ROCK_2:
                if (LayerIdx == 0) {
                    patName = "_top";

                    if (rate <= 0.2f) {
                        lv = 4;
                    } else if (rate <= 0.4f) {
                        lv = 3;
                    } else if (rate <= 0.6f) {
                        lv = 2;
                    } else if (rate <= 0.8f) {
                        lv = 1;
                    } else {
                        lv = 0;
                    }
                }

                _patternId = Utils.GetRandom(0, 1);
                break;
        }

        // A missing sprite leaves the renderer without a sprite and only logs an error.
        var name = string.Format("rock_{0}_dig_{1}_{2}{3}", (int)_id, lv, _patternId, patName);
        var spr = GameResource.Instance.ResearchAtlas.GetSprite(name);
        Renderer.sprite = spr;
        if (spr == null) {
            Debug.LogErrorFormat("{0} が存在していません。", name);
        }
    }

    /// <summary>
    /// A positive delay defers the call through a DOTween delayed call; zero or a negative delay
    /// shows the block at once.
    /// </summary>
    public void Show(bool isAnim, float delay) {
        if (0 < delay) {
            DOVirtual.DelayedCall(delay, () => {
                Show(isAnim);
            });
        } else {
            Show(isAnim);
        }
    }

    public override void Show(bool isAnim) {
        if (isAnim) {
            // The animated path starts 36 units higher and drops back over 0.2 s while fading in
            // over 0.1 s, then calls base.Show(false).
            var tmpY = transform.localPosition.y;
            transform.LocalPositionY(tmpY + 36.0f);

            Renderer.DOFade(1.0f, 0.1f).OnComplete(() => {
                base.Show(false);
            });

            transform.DOLocalMoveY(tmpY, 0.2f);
        } else {
            base.Show(false);
        }
    }

    /// <summary>
    /// With the collider off, the block is left out of pointer raycasts, so it takes no taps and
    /// never appears in GetNearestBlock.
    /// </summary>
    public void Pause() {
        _col.enabled = false;
    }

    public void Resume() {
        _col.enabled = true;
    }

    /// <summary>
    /// Only a level higher than the current one has any effect. The previous tint tween is cleared
    /// before a new 0.2 s blue tint starts after delay.
    /// </summary>
    public void RunRadar(sbyte radarLv, float delay, bool isAnim) {
        if (radarLv <= _radarLv) {
            return;
        }

        _radarLv = radarLv;

        _radarTw.Clear();

        Color col = new Color(0.065f, 0.505f, 0.811f);
        _radarTw = Renderer.DOColor(col, 0.2f).SetDelay(delay);
    }

    /// <summary>
    /// Returns false, doing nothing, when Parent has no count left. The value returned covers the
    /// first pass only; a second pass can still run and trigger OnResearch.
    /// </summary>
    public bool RunCrush() {
        if (Parent.CountLeft <= 0) {
            return false;
        }

        // Reset here because the recursive RunDamage calls below raise _delayMax across all blocks
        // during this pass.
        _delayMax = 0;
        _cnt = 0;

        // The machine tool starts 0.05 s late and spaces each level of the direction tree by 0.075
        // s; other tools start at once with 0.02 s steps.
        var isMachine = Parent.ToolType == GameBlockGroup.OwnToolType.MACHINE_1;
        var sepDelay = isMachine ? 0.05f : 0f;
        var delayAdd = isMachine ? 0.075f : 0.02f;

        var ret = RunCrush(Parent.OwnToolData.Target.Direction, new Vector2Int(x, y), 1f, sepDelay, delayAdd);
        if (ret) {
            DOVirtual.DelayedCall(sepDelay, () => {
                SoundManager.Instance.PlaySound(SoundType.ResearchDig);
            });
        }

        var ret2 = false;
        if (!isMachine) {
            // With a doubled rate and at least two counts left, the same pattern runs again 0.18 s
            // later. LifeRaw already includes the first pass, so these hits can go on to deeper
            // layers.
            if (Parent.Rate == DamageRate.DOBULE) {
                if (2 <= Parent.CountLeft) {
                    var l_sepDelay = sepDelay + 0.18f;
                    ret2 = RunCrush(Parent.OwnToolData.Target.Direction, new Vector2Int(x, y), 1f, l_sepDelay, delayAdd);
                    if (ret2) {
                        DOVirtual.DelayedCall(l_sepDelay, () => {
                            SoundManager.Instance.PlaySound(SoundType.ResearchDig);
                        });
                    }
                }
            }
        }

        if (ret || ret2) {
            Parent.ShowPieces(this, 2, (ret2 ? 2f : 1f));

            var sepDelayAdd = 0.2f;
            // Waits 0.2 s beyond the latest recorded hit. With the default tool and a two-level
            // tree, hits at 0, 0.02 and 0.04 s put the callback at 0.24 s.
            DOVirtual.DelayedCall(_delayMax + sepDelayAdd, () => {
                OnResearch(this);
            });
        }

        return ret;
    }

    /// <summary>
    /// Depth first: length is the grid position of the current node, each child position comes from
    /// Parent.GetBlockIdx with the child's direction name, and each level adds delayAdd. The
    /// layer-0 block at the position then takes floor(Damage × dmgRate) at this node's delay.
    /// Returns true if any node reached a block.
    /// </summary>
    protected bool RunCrush(BlockDirection dr, Vector2Int length, float dmgRate, float delay, float delayAdd = 0.02f) {
        if (dr == null) {
            return false;
        }

        var act = new Func<string, Vector2Int, Vector2Int>((drStr, len) => {
            return Parent.GetBlockIdx(drStr, len);
        });

        var l_delay = delay + delayAdd;
        var ret = false;
        ret = RunCrush(dr.T, act("T", length), dmgRate, l_delay, delayAdd) || ret;
        ret = RunCrush(dr.B, act("B", length), dmgRate, l_delay, delayAdd) || ret;
        ret = RunCrush(dr.TR, act("TR", length), dmgRate, l_delay, delayAdd) || ret;
        ret = RunCrush(dr.BR, act("BR", length), dmgRate, l_delay, delayAdd) || ret;
        ret = RunCrush(dr.TL, act("TL", length), dmgRate, l_delay, delayAdd) || ret;
        ret = RunCrush(dr.BL, act("BL", length), dmgRate, l_delay, delayAdd) || ret;

        var bl = Parent.GetBlock(length.x, length.y, 0);
        if (bl != null) {
            var damage = Mathf.FloorToInt(dr.Damage * dmgRate);
            // RunDamage is evaluated before ret, so the damage is applied even when a child
            // already returned true.
            return bl.RunDamage(damage, delay) || ret;
        }
        return ret;
    }

    /// <summary>
    /// Returns false only when the hit is passed down and there is no deeper layer.
    /// </summary>
    protected bool RunDamage(int damage, float delay = 0f) {
        // 次の深さへ
        Func<int, float, bool> nextLayerAct = (damage2, delay2) => {
            // Damage passed down goes to the block with the same x and y in the layer below; a
            // null array means there is none.
            var blocks = Parent.GetBlockArr(LayerIdx + 1);
            if (blocks != null) {
                return blocks[x, y].RunDamage(damage2, delay2);
            }
            return false;
        };

        // A block whose LifeRaw is already used up passes the whole hit down with the same delay.
        if (IsCrushedRaw) {
            return nextLayerAct(damage, delay);
        }

        _delayMax = Mathf.Max(delay, _delayMax);
        _cnt++;

        // LifeRaw drops now and Life drops inside the sequence after delay, so several hits in one
        // pass add up before any of them is shown.
        LifeRaw -= damage;
        var seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        seq.AppendCallback(() => {
            var life = Life - damage;
            Life = Mathf.Max(life, 0);

            UpdateTexture(Life);

            // 粉々
            var cnt = DataManager.Instance.Game.IsPerformance.Value ? Utils.GetRandom(3, 4) : 1;
            Parent.ShowPieces(this, cnt);

            if (IsCrushed) {
                // Only the damage below zero goes down. Life 3 hit for 5 gives life -2, so Life
                // becomes 0 and the block below takes 2 with no extra delay.
                if (life < 0) {
                    nextLayerAct(Mathf.Abs(life), 0f);
                }
                Renderer.DOFade(0.0f, 0.2f).SetEase(Ease.Linear);
            }
        });
        // A shake of 3 units down and back up, 0.1 s each, relative to the current position.
        seq.Append(transform.DOMoveY(-3.0f, 0.1f).SetRelative().SetEase(Ease.OutCubic));
        seq.Append(transform.DOMoveY(3.0f, 0.1f).SetRelative().SetEase(Ease.OutCubic));

        return true;
    }

    /// <summary>
    /// Returns true when every branch of dr leads through existing neighbours. With hasPart set, it
    /// fails if any visited block, this one included, already has a Part. A null dr counts as
    /// success.
    /// </summary>
    public bool CheckExsits(BlockDirection dr, bool hasPart = false) {
        if (dr == null) {
            return true;
        }

        if (hasPart) {
            if (HasPart) {
                return false;
            }
        }

        var act = new Func<BlockDirection, GameBlock, bool>((dr1, bl1) => {
            if (dr1 != null) {
                // A direction that names a missing neighbour fails the whole check.
                if (bl1 == null) {
                    return false;
                }
                if (!bl1.CheckExsits(dr1, hasPart)) {
                    return false;
                }
            }
            return true;
        });

        if (!act(dr.T, T)) {
            return false;
        }
        if (!act(dr.B, B)) {
            return false;
        }
        if (!act(dr.TR, TR)) {
            return false;
        }
        if (!act(dr.BR, BR)) {
            return false;
        }
        if (!act(dr.TL, TL)) {
            return false;
        }
        if (!act(dr.BL, BL)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when this block and every block reached along dr have LifeRaw at or below zero.
    /// Unlike CheckExsits, a missing neighbour counts as crushed. Because LifeRaw is used, a block
    /// still playing its hit animation already counts.
    /// </summary>
    public bool CheckCrush(BlockDirection dr) {
        if (dr == null) {
            return true;
        }

        if (!IsCrushedRaw) {
            return false;
        }

        var act = new Func<BlockDirection, GameBlock, bool>((dr1, bl1) => {
            if (dr1 != null) {
                if (bl1 == null) {
                    return true;
                }
                if (!bl1.CheckCrush(dr1)) {
                    return false;
                }
            }
            return true;
        });

        if (!act(dr.T, T)) {
            return false;
        }
        if (!act(dr.B, B)) {
            return false;
        }
        if (!act(dr.TR, TR)) {
            return false;
        }
        if (!act(dr.BR, BR)) {
            return false;
        }
        if (!act(dr.TL, TL)) {
            return false;
        }
        if (!act(dr.BL, BL)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives partCtl to this block and to every block reached along dr, stopping at missing
    /// neighbours; a null dr assigns nothing.
    /// </summary>
    public void SetPart(BlockDirection dr, GameResearchPartBase partCtl) {
        if (dr == null) {
            return;
        }

        Part = partCtl;

        var act = new Action<BlockDirection, GameBlock>((dr1, bl1) => {
            if (dr1 != null) {
                if (bl1 == null) {
                    return;
                }
                bl1.SetPart(dr1, partCtl);
            }
        });

        act(dr.T, T);
        act(dr.B, B);
        act(dr.TR, TR);
        act(dr.BR, BR);
        act(dr.TL, TL);
        act(dr.BL, BL);
    }

    /// <summary>
    /// Debug text with this block's position and each neighbour's position or null.
    /// </summary>
    public override string ToString() {
        string ret = string.Format("({0}, {1}):", x, y);
        ret += (T != null) ? string.Format(" T:{0},{1}", T.x, T.y) : " T:null";
        ret += (B != null) ? string.Format(" B:{0},{1}", B.x, B.y) : " B:null";
        ret += (TR != null) ? string.Format(" TR:{0},{1}", TR.x, TR.y) : " TR:null";
        ret += (BR != null) ? string.Format(" BR:{0},{1}", BR.x, BR.y) : " BR:null";
        ret += (TL != null) ? string.Format(" TL:{0},{1}", TL.x, TL.y) : " TL:null";
        ret += (BL != null) ? string.Format(" BL:{0},{1}", BL.x, BL.y) : " BL:null";
        return ret;
    }

    /// <summary>
    /// Raycasts everything under the screen point. Among the layer-0 blocks hit, returns the one
    /// whose position, moved 2 units up in Parent's local space, lies closest to the tap in that
    /// same space.
    /// </summary>
    protected GameBlock GetNearestBlock(Vector2 tapPos) {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = tapPos;
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, result);

        Vector2 targetPos = (Vector2)Camera.main.ScreenToWorldPoint(tapPos);
        targetPos = (Vector2)Parent.transform.InverseTransformPoint(targetPos);
        string logValue = string.Empty;
        logValue += "mouse: " + targetPos.ToString() + "\n";

        float near = 0f;
        GameBlock ret = null;
        foreach (RaycastResult hit in result) {
            var ctl = hit.gameObject.GetComponent<GameBlock>();
            if (ctl == null) {
                continue;
            }

            if (ctl.LayerIdx != 0) {
                continue;
            }

            var pos = (Vector2)Parent.transform.InverseTransformPoint(ctl.transform.position);
            pos.y += 2.0f;

            var tmpnear = Vector2.Distance(targetPos, pos);
            // The first candidate is always taken and only a strictly closer one replaces it, so
            // ties keep the earlier hit.
            if (ret == null || tmpnear < near) {
                near = tmpnear;
                ret = ctl;
            }

            logValue += string.Format("{0}: {1}/{2}, ", hit.gameObject.name, pos, tmpnear);
        }

        logValue += string.Format("◆{0}", ret.gameObject.name);
        return ret;
    }

    /// <summary>
    /// Ignored unless Parent is PLAYING and no item is running. The target is found again from
    /// pressPosition, so the nearest layer-0 block under the point is dug, which need not be this
    /// one.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (Parent.Status != ResearchStatus.PLAYING) {
            return;
        }

        if (Parent.IsItemRuning) {
            return;
        }

        var isMachine = Parent.ToolType == GameBlockGroup.OwnToolType.MACHINE_1;

        var ctl = GetNearestBlock(eventData.pressPosition);

        var isRun = true;
        if (isMachine) {
            // The machine tool always digs from column 0 of the tapped row, on layer 0.
            ctl = Parent.GetBlock(0, ctl.y, 0);
            isRun = ctl.RunCrush();
        } else {
            isRun = ctl.RunCrush();
        }

        // Parent.RunDig runs only when the first crush pass reached a block.
        if (isRun) {
            Parent.RunDig(ctl);
        }
    }
}
