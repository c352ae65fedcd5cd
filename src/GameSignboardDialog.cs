using UnityEngine;
using Mivera.PowerUI;
using DataModel;

/// <summary>
/// Has no behaviour beyond GameDialog.
/// </summary>
public class GameSignboardDialog : GameDialog
{
	
}
