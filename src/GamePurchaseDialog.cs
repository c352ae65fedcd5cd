/*
 * Empty subclass of GameFrameDialog that adds no members of its own.
 */
using UnityEngine;

public class GamePurchaseDialog : GameFrameDialog
{
}
