/*
 * Shop item record built by CreateUse or CreateBuy. The constructor sets defaults, then ShopMaster
 * fills the fields for the ShopId. The public SetData fills every field in one call and returns
 * the instance, and the protected overload copies another item through it.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ShopData : Data, IRelationSave {
    protected string _amountStr = string.Empty;

    public string Explanation = string.Empty;

    //--------------------------------------------------
    // 初期化系
    //--------------------------------------------------

    protected ShopData( int id )
    {
      // Rate is not set here and stays 0 until SetData runs.
      InitRelationData( "shop", id );
      this.Id = id;
      this.ShopType = ShopType.USE;
      this.StoreId = string.Empty;
      this.Name = string.Empty;
      this.Amount = 0;
      this.TargetAmount = 0;
      this._amountStr = string.Empty;
    }

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public ShopId ShopId { get { return (ShopId)this.Id; } }
    public ShopType ShopType { get; protected set; }
    public string StoreId { get; protected set; }
    public string Name { get; protected set; }
    public int Rate { get; protected set; }
    public int Amount { get; protected set; }
    public string AmountString
    {
      get
      {
        // A non-empty override string wins; otherwise the number is shown, so Amount 100 with no
        // override gives "100".
        if ( 0 < this._amountStr.Length ) {
          return this._amountStr;
        }
        else {
          return this.Amount.ToString();
        }
      }
      set {
        this._amountStr = value;
      }
    }
    public int TargetAmount { get; protected set; }

    //--------------------------------------------------

    public static ShopData CreateUse( int id )
    {
      var dt = new ShopData( id );
      ShopMaster.SetUseData( dt, dt.ShopId );
      return dt;
    }

    public static ShopData CreateBuy( int id )
    {
      var dt = new ShopData( id );
      ShopMaster.SetBuyData( dt, dt.ShopId );
      return dt;
    }

    public ShopData SetData( string storeId, ShopType type, string name, int rate, int amount, int targetAmount, string amountStr = "" )
    {
      this.StoreId = storeId;
      this.ShopType = type;
      this.Name = name;
      this.Rate = rate;
      this.Amount = amount;
      this.TargetAmount = targetAmount;
      this._amountStr = amountStr;

      // Returning the instance lets the call be chained right after construction.
      return this;
    }

    protected virtual void SetData( ShopData dt )
    {
      // A null argument fails this check and leaves the item unchanged.
      var dtShop = dt as ShopData;
      if ( dtShop == null ) {
        return;
      }

      // The private override string is copied too, so AmountString matches the source.
      this.SetData( dtShop.StoreId, dtShop.ShopType, dtShop.Name, dtShop.Rate, dtShop.Amount, dtShop.TargetAmount, dtShop._amountStr );
    }

    public void RelationLoad( string fileName ) { }

    public void RelationLoad( ES2Reader reader ) { }

    public void RelationSave( string fileName ) { }
  }
