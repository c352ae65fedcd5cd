using System;
using UnityEngine;

/// <summary>
/// GameResourceSound entry: the clip played as a BGM type.
/// </summary>
[Serializable]
public class BgmEntity
{
    public BgmType Type;
    public AudioClip Clip;
}
