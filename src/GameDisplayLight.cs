/*
 * Holds references to the area, right and left light parts and adds no behaviour of its own.
 */
using DG.Tweening;
using UnityEngine;

public class GameDisplayLight : ObjectBase {

    [SerializeField] protected GameDisplayLightPart AreaPart;

    [SerializeField] protected GameDisplayLightPart RightPart;
    [SerializeField] protected GameDisplayLightPart LeftPart;
}
