/*
 * Debug panel that hides itself by deactivating its GameObject when OnClose is called.
 */
using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder( -999 )]
public class DebugUI : MonoBehaviour {

    private void Awake()
    {
    }

    public void OnClose()
    {
      this.gameObject.SetActive( false );
    }
  }
