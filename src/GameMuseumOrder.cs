/*
 * Registers a renderer with the room above it in the hierarchy, so the room can assign sprite
 * sorting orders from vertical position. Awake finds the nearest GameMuseumRoom among its parents
 * and registers with its ObjectOrder, and OnDestroy unregisters from that same room.
 * DefaultExecutionOrder(1) makes its callbacks run after scripts of the default order 0. The room
 * calls SetOrder with the next free value and gets back the one after it.
 */
using UnityEngine;


/// <summary>
/// GameMuseumOrderクラス
/// </summary>
[DefaultExecutionOrder(1)]
public class GameMuseumOrder : ObjectRenderer, IMuseumOrder {
	//============================================================
	// SerializedField
	//============================================================
	[SerializeField]
	protected float	_orderOffsetY = 0.0f;
	
	//============================================================
	// Field
	//============================================================
	bool _orderEnable = true;

	/// <summary>
	/// 入っている部屋
	/// </summary>
	public GameMuseumRoom	JoinedRoom { get; protected set; }

#region Callback
	//============================================================
	// Callback
	//============================================================
	protected override void Awake(){
		base.Awake();
		// The room is looked up only once. Moving the object under another room later does not
		// change where it is registered.
		JoinedRoom = GetComponentInParent<GameMuseumRoom>();
		RegisterOrderList();
	}
	protected void OnDestroy()
	{
		UnregisterOrderList();
	}

#endregion

#region IMuseumOrder
	//============================================================
	// IMuseumOrder
	//============================================================
	/// <summary>
	/// IMuseumOrderのOrderValue
	/// </summary>
	public int OrderValue {
		// For example, y 2.4 with an offset of 0.3 gives 2.7, which rounds to 3.
		get { return Mathf.RoundToInt( transform.position.y + _orderOffsetY ); }
	}

	/// <summary>
	/// IMuseumOrderのインスタンスID
	/// </summary>
	public int InstanceId {
		// The GameObject's instance ID is used, not this component's.
		get { return gameObject.GetInstanceID(); }
	}

	/// <summary>
	/// IMuseumOrderの有効切り替え
	/// </summary>
	public bool OrderEnable {
		get { return _orderEnable; }
		set { _orderEnable = value; }
	}

	/// <summary>
	/// IMuseumOrderのソートオーダー
	/// </summary>
	public int SetOrder( int order ) {
		Renderer.sortingOrder = order;
		// The next free order is returned so the caller can chain calls: SetOrder(5) uses 5 and
		// returns 6.
		return order + 1;
	}
#endregion

	/// <summary>
	/// 入っている部屋に自身のオーダー情報を登録
	/// </summary>
	public void RegisterOrderList() {
		// An object with no room above it is never registered. Unregister below skips it for the
		// same reason.
		if( JoinedRoom != null ){
			JoinedRoom.ObjectOrder.Register( this );
		}
	}

	public void UnregisterOrderList()
	{
		if( JoinedRoom != null )
		{
			JoinedRoom.ObjectOrder.Unregister( this );
		}
	}
}
