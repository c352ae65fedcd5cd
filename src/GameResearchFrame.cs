/*
 * Holds the inspector references to a research frame's ground, top border group with its three
 * pieces, and bottom border with its cover.
 */
using UnityEngine;

public class GameResearchFrame : ObjectRenderer
{
    public SpriteRenderer GroundRdr;

    [Space(5)]
    public Transform BorderTopGroupTf;
    public SpriteRenderer BorderTop0Rdr;
    public SpriteRenderer BorderTop1Rdr;
    public SpriteRenderer BorderTop2Rdr;

    [Space(5)]
    public SpriteRenderer BorderBottomRdr;
    public SpriteRenderer BorderBottomCoverRdr;
}
