/*
 * Base for dig helper animators; RunStart does nothing here and subclasses override it.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class GameDigItem : ObjectAnimator {

    [SerializeField] protected SortingLayerControl _sorting;

    // refptr
    public SortingLayerControl Sorting { get { return _sorting; } }

    public virtual void RunStart(Action onComplete = null) {

    }
}
