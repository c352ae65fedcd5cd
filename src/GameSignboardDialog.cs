/*
 * Declares a dialog type that adds nothing to GameDialog's behavior.
 */
using UnityEngine;

public class GameSignboardDialog : GameDialog
{
	
}
