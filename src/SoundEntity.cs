using System;
using UnityEngine;

/// <summary>
/// GameResourceSound entry: the clip played as a sound effect type.
/// </summary>
[Serializable]
public class SoundEntity
{
    public SoundType Type;
    public AudioClip Clip;
}
