/*
 * Abstract ScriptableObject base class that adds no members of its own.
 */
using UnityEngine;

/* マスター基本情報 */
public abstract class MasterBase : ScriptableObject
{
    protected MasterBase() { }                  /* コンストラクタ */
}
