/*
 * Applies one alpha to the SpriteRenderer on this object and to those on its children. Awake
 * reapplies the serialized value so the renderers match it at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteGroup : MonoBehaviour
{
    #region 変数　Variable

    public float _alpha = 1F;
    #endregion
    #region プロパティ　Propety
    public float Alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
            // The renderer list is gathered anew on each set, so children added later are
            // included.
            var list = GetRendererList();
            for (var i = 0; i < list.Count; i++)
            {
                list[i].Alpha(_alpha);
            }
        }
    }
    #endregion
    #region メソッド　Method
    protected void Awake()
    {
        Alpha = Alpha;
    }
    public List<SpriteRenderer> GetRendererList()
    {
        var list = new List<SpriteRenderer>();
        var self = GetComponent<SpriteRenderer>();
        if (self != null)
        {
            list.Add(self);
        }
        list.AddRange(GetComponentsInChildren<SpriteRenderer>());
        return list;
    }

    #endregion
}
